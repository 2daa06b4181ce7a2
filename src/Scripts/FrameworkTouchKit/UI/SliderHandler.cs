/*
 * Plays a click sound through Reg.PlaySound when a pointer presses the slider, and a different
 * sound when it is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Слайдер для настроек.
/// </summary>
public class SliderHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public void OnPointerDown(PointerEventData ed)
	{
		Reg.PlaySound("snd_click");
	}
	

	public void OnPointerUp (PointerEventData ed)
	{
		Reg.PlaySound("snd_bonus_1");
	}
}
