/*
 * Stores the camera and native resolution in Reg and sizes the orthographic view to fit a 1366x768
 * area. Windows wider than that keep size 3.84 and narrower ones grow it: at 4:3, 3.84 × 1.7786 /
 * 1.3333 gives about 5.12.
 */
using UnityEngine;

public class CameraUI : MonoBehaviour {

	void Awake() {
		Reg.Camera = GetComponent<Camera>();
		Reg.Native_W = Screen.currentResolution.width;
		Reg.Native_H = Screen.currentResolution.height;
		FixAspect(false);
	}

	public void FixAspect(bool _animate) { //вписать экран 1366x768 в окно
		Camera cam = GetComponent<Camera>();
		float aspect = (float)Screen.width / Screen.height;
		float size = aspect >= 1366f / 768f ? 3.84f : 3.84f * (1366f / 768f) / aspect;
		if (_animate)
			LeanTween.value(gameObject, cam.orthographicSize, size, Reg.BlendDuration).setOnUpdate((float s) => cam.orthographicSize = s);
		else
			cam.orthographicSize = size;
	}
}
