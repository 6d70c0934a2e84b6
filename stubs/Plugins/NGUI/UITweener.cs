// Stand-in for the NGUI widget kit's UITweener: plays a value over its duration, then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    private float factor;
    private float direction = 1f;

    public void PlayForward()
    {
        direction = 1f;
        enabled = true;
    }

    public void PlayReverse()
    {
        direction = -1f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        factor = direction > 0f ? 0f : 1f;
        OnUpdate(factor);
    }

    // Protected, not private, so that reflection on the derived type finds it.
    protected void Update()
    {
        factor = Mathf.Clamp01(factor + direction * Time.deltaTime / duration);
        OnUpdate(factor);
        if (factor == (direction > 0f ? 1f : 0f))
        {
            enabled = false;
        }
    }

    protected abstract void OnUpdate(float factor);
}
