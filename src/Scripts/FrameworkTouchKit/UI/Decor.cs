/*
 * Scales a decorative object with elastic tweens as the pointer moves over it and presses it: up
 * to 1.1 on enter and on release, down to 0.95 on exit, and 1.0 on press, with a click sound on
 * press. Each new tween first cancels the one whose id is kept in ScaleId, so only one scale tween
 * runs at a time.
 */
using UnityEngine;

/// <summary>
/// Control of element decorative nature. It has no action to press, kits into windows.
/// </summary>
public class Decor : MonoBehaviour
{
	/// <summary>
	/// Set on exit and cleared on enter; while it is set, press and release do nothing, so a press
	/// that began elsewhere is not animated.
	/// </summary>
	bool MouseLeave;

	int ScaleId;
	float ScaleMax = 1.1f;
	float ScaleMin = 1f;
	float ScaleNorm = 0.95f;
	float ScaleDurUp = 1f;
	float ScaleDurDown = 1.1f;

	public virtual void OnMouseEnter()
	{
		if (MouseOut) return;

		MouseLeave = false;
		LeanTween.cancel(ScaleId);
		ScaleId = LeanTween.scale(gameObject, new Vector3(ScaleMax, ScaleMax), ScaleDurUp).setEaseOutElastic().id;
	}
	public virtual void OnMouseExit()
	{
		MouseLeave = true;
		LeanTween.cancel(ScaleId);
		ScaleId = LeanTween.scale(gameObject, new Vector3(ScaleNorm, ScaleNorm), ScaleDurDown).setEaseOutElastic().id;
	}

	public void OnMouseDown()
	{
		if (MouseOut || MouseLeave) return;
		Reg.PlayButtonClick();
		LeanTween.cancel(ScaleId);
		ScaleId = LeanTween.scale(gameObject, new Vector3(ScaleMin, ScaleMin), ScaleDurDown).setEaseOutElastic().id;
	}

	public virtual void OnMouseUp()
	{
		if (MouseOut || MouseLeave) return;
		LeanTween.cancel(ScaleId);
		ScaleId = LeanTween.scale(gameObject, new Vector3(ScaleMax, ScaleMax), ScaleDurUp).setEaseOutElastic().id;
	}

	protected bool MouseOut
	{
		get { return Reg.MouseOut(); }
	}
}
