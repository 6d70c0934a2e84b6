// Stand-in for the NGUI widget kit's UIButton: its enabled state, and the onClick list the scene wires.
using UnityEngine;
using UnityEngine.Events;

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public UnityEvent onClick = new UnityEvent();

    private void OnClick()
    {
        if (isEnabled)
        {
            onClick.Invoke();
        }
    }
}
