/*
 * Each time this object is enabled, it puts its own sprite and tint on the shared background and
 * invokes its event. Start sets only the sprite.
 */
using UnityEngine;
using UnityEngine.Events;

public class SetBG : MonoBehaviour
{
    public UI2DSprite bg;
    public Sprite image;
    public UnityEvent myUnityEvent;
    public Color color;

	void Start ()
    {
        bg.sprite2D = image;
	}

    private void OnEnable()
    {
        bg.sprite2D = image;
        bg.color = color;

        if (myUnityEvent != null)
            myUnityEvent.Invoke();
    }
}
