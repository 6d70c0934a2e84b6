/*
 * Pushes the same slider value to one of four targets: brush size, solver finger size, squish size
 * or camera size. Which one runs depends on how the slider is wired.
 */
using UnityEngine;

public class SetBrushSize : MonoBehaviour {

    public UISlider sizeSlider;
    public TexturePainter painter;
	public PsoftExampleScript solver;

    public void UpdateSizeSlider()
    {
        painter.SetBrushSize(sizeSlider.value);
    }
	public void UpdateFingerSize()
	{
		solver.SetFingerSize(sizeSlider.value);
	}
	public void UpdateSquishSize()
	{
		solver.SetSquishSize(sizeSlider.value);
	}

    public void UpdateCameraSize()
    {
        GameController.Instance.SetCameraSize(sizeSlider.value);
    }
}
