/*
 * On click, switches the painter to decal mode with this sprite, with no purchase check and no
 * texture save.
 */
using UnityEngine;

public class SetDecal : MonoBehaviour {

    public Sprite sprite;

    private void OnClick()
    {
        GameController.Instance.texturePainter.SetBrushMode(Painter_BrushMode.DECAL);
        GameController.Instance.texturePainter.SetBrushSprite(sprite);
    }
}
