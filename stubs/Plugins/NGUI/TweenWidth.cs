// Stand-in for the NGUI widget kit's TweenWidth: tweens the width of the object's widget.
using UnityEngine;

public class TweenWidth : UITweener
{
    public int from;
    public int to;

    protected override void OnUpdate(float factor)
    {
        GetComponent<UIWidget>().width = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
    }
}
