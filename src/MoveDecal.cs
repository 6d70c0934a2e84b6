/*
 * While the widget is held down, moves the painter's ramka to the mouse every frame.
 */
using UnityEngine;

public class MoveDecal : MonoBehaviour {
	public TexturePainter texturePainter;
	public float x, y;

	bool isMoving;

	void OnPress (bool isPressed) {
		isMoving = isPressed;
	}

	void Update () {
		if (isMoving)
			texturePainter.ramka.MoveTo(Input.mousePosition);
	}
}
