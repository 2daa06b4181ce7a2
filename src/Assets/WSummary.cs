/*
 * End-of-level summary window, driven by Init with the earned star count instead of Start. With
 * zero stars it plays the try sound, hides most panels and the mosaic picture, and shows a "try
 * again" layout at once. On a win it records the level time and shows the finished picture. It
 * fires fireworks every 1.7 seconds from alternating sides and reveals the window after 2.1
 * seconds. Once the window has faded in, the stars open one by one through tween callbacks. Close
 * fades and shrinks the window, then calls GoToMap by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class WSummary : WBase
{
	[SerializeField] private Image[] Stars;
	[SerializeField] private Image Award;
    [SerializeField] private WSummaryPicture Picture;

	int StarsCount;
	bool FireLeft;

	ParticleSystem PSFire;

	/// <summary>
	/// Start is left empty, so setup waits for Init, which calls base.Start or base.Init itself.
	/// </summary>
	protected override void Start ()
	{ }

	public void Init (int _stars_count)
	{
		StarsCount = _stars_count;
		// Picks the side for the first burst; FireW flips it before each burst.
		FireLeft = Reg.Rand (2) == 0;
		
		foreach (Image im in Stars)
			im.gameObject.SetActive (false);

		Picture = GetComponentInChildren<WSummaryPicture> ();
		FadeParentScene (true);

		if (StarsCount == 0) {
			Reg.PlaySound ("snd_try");
            Reg.AudioMusic.GetComponent<AudioManager>().VolumeDown(3.5f);

			labels = new string[] { "LEVEL", string.Empty, string.Empty, "TRY_AGAIN", string.Empty };
            
			var bg_panels = this.GetComponentsInChildren<Image>();

			// Hides every Image child except the first and the last two. For example, with 6
			// images, indices 1 to 3 are hidden.
			for (int i = 1; i < bg_panels.Length - 2; i++)
				bg_panels [i].gameObject.SetActive (false);

            Picture.gameObject.SetActive(false);
            base.Start();
			// The level number is appended to the first label.
			texts [0].text += " " + Reg.LevelCurrent;
            texts[3].transform.localPosition += new Vector3(0f, 10f);
            texts[3].fontSize = 50;
            window.transform.position = new Vector2(window.transform.position.x, window.transform.position.y + 1f);
            

            return;
		}
         
		Reg.PlaySound ("snd_win");
        Reg.AudioMusic.GetComponent<AudioManager>().VolumeDown(6.5f);

        labels = new string[] { "RESULT_" + Reg.LevelCurrent, string.Empty, "TASK_0", "TASK_1", "TASK_2" };
        base.Init ();

        int newTime = GameTimer.GetTime(true);

        // Times is indexed from LevelCurrent - 1, and 0 means no time stored yet. A stored 90 and
        // a new 75 store 75 and show the record text, while a new 100 keeps 90 and shows the level
        // time.
        if (Reg.Times[Reg.LevelCurrent - 1] == 0) {
            Reg.Times[Reg.LevelCurrent - 1] = newTime;
            texts[1].text = Loc.GetString("TIME_RECORD") + " " + GameTimer.GetTimeString();
        } else if (Reg.Times[Reg.LevelCurrent - 1] > newTime) {
            Reg.Times[Reg.LevelCurrent - 1] = newTime;
            texts[1].text = Loc.GetString("TIME_RECORD") + " " + GameTimer.GetTimeString();
        } else
            texts[1].text = Loc.GetString("TIME_LEVEL") + " " + GameTimer.GetTimeString();

        // The window is reset to full scale and hidden until ShowWindow activates it.
        window.transform.localScale = new Vector2(1, 1);
		window.gameObject.SetActive (false);

		Picture.Show ();
		Tween.value (0f, 1f, 0.5f, LeanTweenType.easeInOutSine, SetAlpha);
		Invoke ("ShowWindow", 2.1f);
		InvokeRepeating ("FireW", 0f, 1.7f);
    }

    void FireW()
	{
		FireLeft = !FireLeft;

		// Integer Random.Range excludes its maximum, so x is -5 or -4 on the left or 3 or 4 on the
		// right, and y is from -2 to 1.
		Vector2 pos = FireLeft ? new Vector2 (Random.Range (-5, -3), Random.Range (-2, 2)) : 
                                 new Vector2 (Random.Range (3, 5), Random.Range (-2, 2));
        var fire = Instantiate(Resources.Load<ParticleSystem>("PSalut"), pos, new Quaternion());
        fire.GetComponent<Renderer>().sortingOrder = 1100;
        // Each firework is destroyed shortly after its particle duration ends.
        Destroy(fire.gameObject, fire.main.duration * 1.1f);
    }

    void ShowWindow()
    {
        cg.alpha = 0f;
        window.gameObject.SetActive(true);
        // Star opening starts only after the window has fully faded in.
        Tween.value(0f, 1f, 1f, LeanTweenType.easeInOutSine, SetAlphaWindow, ()=> OpenStar(StarsCount));
    }

	void SetAlphaWindow(float _alpha)
	{ cg.alpha = _alpha; }

	void OpenStar (int _star)
	{
		// The countdown ends at zero, which also makes a zero-star call do nothing.
		if (_star <= 0)
			return;

		// _star counts down while the index counts up. With 3 stars, OpenStar(3) opens Stars[0],
		// its tween calls OpenStar(2) for Stars[1], then Stars[2], and OpenStar(0) stops. Only the
		// first star waits 0.25 seconds.
		GameObject star = Stars [StarsCount - _star].gameObject;
		star.SetActive (true);
		star.transform.localScale = new Vector2 (0f, 0f);
		Tween.scale (star, new Vector3 (1f, 1f), 1.1f, _star == StarsCount ? 0.25f : 0f, 
			              LeanTweenType.easeOutElastic, LeanTweenType.once, 
						  null, ()=> OpenStar (_star - 1));

        var fire = (Instantiate(Resources.Load<ParticleSystem>("ParticlesRing"), star.transform.position, 
                                new Quaternion(), star.transform));
        fire.GetComponent<Renderer>().sortingOrder = 1100;
        Destroy(fire.gameObject, fire.main.duration * 10f);

        // The single Award image is moved onto each star, turned half a turn, faded in over 0.5
        // seconds and then out after a 0.5 second delay.
        Award.transform.position = star.transform.position;
		Tween.rotate (Award.gameObject, Vector3.forward, -180f, 1f, 0f, LeanTweenType.linear, LeanTweenType.once, null, null);
		TweenAlpha (Award, 0f, 0.8f, 0.5f, 0f,LeanTweenType.linear, LeanTweenType.once);
		TweenAlpha (Award, 0.8f, 0f, 0.5f, 0.5f, LeanTweenType.linear, LeanTweenType.once);

		Reg.PlaySound ("snd_token");
	}

	void CloseSummary (string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f)
	{
		Reg.PlaySound ("snd_click");

		// The method named by _onClose is invoked only once the fade-out completes.
		Tween.value (1f, 0f, _time_blend, LeanTweenType.easeInOutSine, 
			SetAlpha, ()=> Invoke (_onClose, 0f));
		Tween.scale (window.gameObject, new Vector3 (0.75f, 0.75f), _time_scale, 0f, 
			LeanTweenType.easeInOutSine, LeanTweenType.once, null, null);
		Tween.move(window.gameObject, 
            new Vector3(window.transform.position.x, StarsCount == 0 ? 0f : 0.9f), _time_scale, 0f,
            LeanTweenType.easeInSine, null, null);

		Picture.Hide ();
	}

	public override void Close()
	{ CloseSummary ("GoToMap", 0.25f, 0.2f); }

	public void GoToMap ()
	{
		// Running tweens are cancelled before the window is destroyed.
		Tween.cancel (gameObject);
		Tween.cancel (window.gameObject);

		if (ScreenMosaics.Self != null)
			ScreenMosaics.Self.Close ();

		Destroy ();
	}

	public static void SetImageAlpha (Image _im, float _alpha)
	{
		Color c = _im.color;
		_im.color = new Color (c.r, c.g, c.b, _alpha);
	}

	/// <summary>
	/// Tweens only the image's alpha, keeping its colour, and ties the tween to the image's
	/// GameObject.
	/// </summary>
	public static void TweenAlpha (Image _im, float _from, float _to, float _time, 
		float _delay = 0f, LeanTweenType _ease = LeanTweenType.linear,
		LeanTweenType _loop = LeanTweenType.once)
	{
		LeanTween.value (
			_im.gameObject, 
			_from,
			_to, 
			_time
		).setDelay (_delay
		).setLoopType (_loop
		).setOnUpdate ((float alpha) => {
			SetImageAlpha (_im, alpha);
		}).setEase (_ease);
	}
}
