/*
 * Rotates the editor object around z while this handle is dragged, and flags the painter busy
 * while it is pressed. On mouse or touch down the current z angle is taken from the editor. Each
 * Moved frame turns that angle by the drag offset from the touch's starting point. Because the
 * offset is measured from the start and not from the previous frame, a finger held away from the
 * start keeps the editor turning.
 */
using UnityEngine;

public class EditorRotator : MonoBehaviour
{
    private Touch initTouch = new Touch();
    public GameObject editor;
    private bool isMoving;

    public float deltaX, deltaY;
    private float rotZ;
    public float xx, yy;
    private GameController gameController;

    private void OnPress(bool isPressed)
    {
        isMoving = isPressed;
        gameController.texturePainter.isActivity = isPressed;
    }

    void Start()
    {
        gameController = GameController.Instance;
    }

    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            rotZ = editor.transform.localEulerAngles.z;
        }

        if (isMoving && Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                initTouch = touch;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                deltaX = initTouch.position.x - touch.position.x;
                deltaY = initTouch.position.y - touch.position.y;
                // Worked example: at rotZ 0, cos is 1 and sin is 0, so rotZ += 3.5 * dt *
                // (-deltaY). Dragging up 100 px gives deltaY -100, which adds 350 degrees per
                // second.
                rotZ += 1.75f * 2f * Time.deltaTime * 
                    (-deltaY * Mathf.Cos(rotZ * Mathf.Deg2Rad) +
                                 deltaX * Mathf.Sin(rotZ * Mathf.Deg2Rad));

                editor.transform.localRotation = 
                    Quaternion.Euler(0f, 0f, rotZ);

                xx = transform.position.x;
                yy = transform.position.y;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                initTouch = new Touch();
            }
        }
    }
}
