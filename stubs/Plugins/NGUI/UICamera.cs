// Stand-in for the NGUI widget kit's UICamera: only the id of the touch being handled is used.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static int currentTouchID;
}
