// Stand-in for the NGUI widget kit's TweenHeight: tweens the height of the object's widget.
using UnityEngine;

public class TweenHeight : UITweener
{
    public int from;
    public int to;

    protected override void OnUpdate(float factor)
    {
        GetComponent<UIWidget>().height = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
    }
}
