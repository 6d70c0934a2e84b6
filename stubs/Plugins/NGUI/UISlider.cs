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
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            onChange.Invoke();
        }
    }
}
