using UnityEngine;

/// <summary>
/// The sticker's frame in the decal editor. Its four corners (ordered round the frame, so 0 and 2
/// are opposite) sit in GUI units as CornerDragger moves them; each frame the painter gets the
/// frame's centre in screen pixels, its scale and its rotation, so the sticker follows it.
/// </summary>
public class Ramka : MonoBehaviour
{
    public TexturePainter texturePainter;
    public Transform[] corners;
    //the object EditorRotator turns
    public Transform editor;
    public float halfSize = 100f;

    private void OnEnable()
    {
        texturePainter.isEditor = true;
    }

    private void OnDisable()
    {
        texturePainter.isEditor = false;
    }

    private Vector3 Centre()
    {
        return (corners[0].localPosition + corners[1].localPosition + corners[2].localPosition
            + corners[3].localPosition) / 4f;
    }

    /// <summary>
    /// Opens the frame at its starting size and no rotation, centred at the screen point.
    /// </summary>
    public void ResetPos(Vector3 screenPos)
    {
        corners[0].localPosition = new Vector3(-halfSize, -halfSize, 0f);
        corners[1].localPosition = new Vector3(halfSize, -halfSize, 0f);
        corners[2].localPosition = new Vector3(halfSize, halfSize, 0f);
        corners[3].localPosition = new Vector3(-halfSize, halfSize, 0f);
        editor.localRotation = Quaternion.identity;
        MoveTo(screenPos);
        // The new sticker takes the frame at once, whichever script updates first.
        Update();
    }

    /// <summary>
    /// Moves the whole frame so that its centre is at the screen point.
    /// </summary>
    public void MoveTo(Vector3 screenPos)
    {
        Vector3 gui = new Vector3((screenPos.x / Screen.width - 0.5f) * UIManager.Instance.guiWidth,
            (screenPos.y / Screen.height - 0.5f) * UIManager.Instance.guiHeight, 0f);
        Vector3 shift = gui - Centre();
        foreach (Transform corner in corners)
        {
            corner.localPosition += shift;
        }
    }

    private void Update()
    {
        Vector3 centre = Centre();
        Vector3 pos = new Vector3((centre.x / UIManager.Instance.guiWidth + 0.5f) * Screen.width,
            (centre.y / UIManager.Instance.guiHeight + 0.5f) * Screen.height, 0f);
        Vector3 span = corners[2].localPosition - corners[0].localPosition;
        Vector3 scale = new Vector3(span.x / (2f * halfSize), span.y / (2f * halfSize), 1f);
        texturePainter.RamkaDragger(pos, scale, editor.localEulerAngles.z);
    }
}
