/*
 * Drags one corner handle of a rectangle in GUI space. The two neighbour handles follow, so one
 * shares its y and the other its x, keeping the rectangle axis-aligned. OnPress records which
 * finger grabbed the handle and marks the painter busy while it is held. Update converts that
 * finger's screen position into GUI units centred on the screen.
 */
using UnityEngine;

public class CornerDragger : MonoBehaviour
{
    private TexturePainter painter;
    private Touch initTouch = new Touch();
    public GameObject xNeigh;
    public GameObject yNeigh;
    private bool isMoving;
    private int touchID;
    private float guiWidth;
    private float guiHeight;

    private Touch touch;

    private void OnPress(bool isPressed)
    {
        isMoving = isPressed;

        if (isPressed)
        {
            painter.isActivity = true;
            // Releasing resets touchID to 0, which is also a valid fingerId for the next grab.
            touchID = UICamera.currentTouchID;
        }
        else
        {
            painter.isActivity = false;
            touchID = 0;
        }
    }

    void Start()
    {
        guiWidth = UIManager.Instance.guiWidth;
        guiHeight = UIManager.Instance.guiHeight;
        painter = GameController.Instance.texturePainter;
    }

    void Update()
    {
        if (isMoving && Input.touchCount > 0)
        {
            // The touch is found by its finger id. A finger no longer on screen keeps the touch
            // from the previous frame.
            for (int i = 0; i < Input.touchCount; i++)
                if (Input.GetTouch(i).fingerId == touchID)
                    touch = Input.GetTouch(i);

            if (touch.phase == TouchPhase.Moved ||
                touch.phase == TouchPhase.Began)
            {
                painter.isActivity = true;
                float xComponent = touch.position.x / Screen.width;
                // Worked example: on a 1080-wide screen, touch x 810 gives 0.75, and with guiWidth
                // 720 that maps to (0.75 - 0.5) * 720 = 180.
                xComponent = (xComponent - 0.5f) * guiWidth;
                float yComponent = touch.position.y / Screen.height;
                yComponent = (yComponent - 0.5f) * guiHeight;

                transform.localPosition = new Vector3(xComponent,
                    yComponent, 0f);

                // The x neighbour keeps its x and takes the new y.
                xNeigh.transform.localPosition = new Vector3(xNeigh.transform.localPosition.x,
                    yComponent, 0f);

                // The y neighbour keeps its y and takes the new x.
                yNeigh.transform.localPosition = new Vector3(xComponent,
                    yNeigh.transform.localPosition.y, 0f);
            }
        }
    }
}
