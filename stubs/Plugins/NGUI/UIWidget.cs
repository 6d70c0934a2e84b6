// Stand-in for the NGUI widget kit's UIWidget: a sized, coloured UI element.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width;
    public int height;
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}
