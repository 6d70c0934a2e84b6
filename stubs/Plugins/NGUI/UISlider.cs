// Stand-in for the NGUI widget kit's UISlider: a value that notifies onChange when it changes.
using UnityEngine;
using UnityEngine.Events;

public class UISlider : MonoBehaviour
{
    public UnityEvent onChange = new UnityEvent();

    [SerializeField]
    private float mValue;

    public float value
    {
        get { return mValue; }
        set
        {
            // NGUI keeps a slider's value within 0..1.
            value = Mathf.Clamp01(value);
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            onChange.Invoke();
        }
    }
}
