// Stand-in for the NGUI widget kit's UI2DSprite: a widget showing a Unity sprite.
using UnityEngine;

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
    public float fillAmount = 1f;
}
