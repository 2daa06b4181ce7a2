/*
 * Runs the office scene in the mode chosen by the static IsFree, which ScreenMain sets true and
 * ScreenMapTiles sets false before switching here. Free mode dims the office sprites, shop mode
 * shows help, and a silhouette animates in a loop until Close cancels it. OpenLevel fades out the
 * office UI before the level scene opens, and AfterLevel fades the same renderers back in.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenOffice : ScreenBase {
	[SerializeField] private GameObject StuffFree, StuffShop;

    public static ScreenOffice Self = null;
	private SpriteRenderer sr;
	private TextMesh tm;
	protected List<Renderer> FadeGroup, UIGroup;

    public static bool IsFree;
	private GameObject siluet;

    protected override void Start(){
        Self = this;
        // Only one of the two object groups is shown.
        StuffFree.SetActive(IsFree);
        StuffShop.SetActive(!IsFree);
        base.Start();
        if (IsFree) {
            FadeOffice();
        } else {
            StartCoroutine(ShowHelp(4, 0.5f));
        }
        siluet = GameObject.Find("siluet");
		Animate();
    }

	private void Animate(){
		// Cancelling the previous cycle's tweens, then hiding and repositioning, lets every cycle
		// start from the same state.
		Tween.cancel(siluet);
		siluet.SetActive(false);
		siluet.transform.position = new Vector3(-6f, 1.5f);
		Tween.alphaBrute(siluet, 0f, 1f, 1f, 3f, LeanTweenType.linear, LeanTweenType.once).setOnStart(() => {
			siluet.SetActive(true);
		}).setOnComplete(() => {
			Tween.alphaBrute(siluet, 1f, 0f, 1f, 6f, LeanTweenType.linear, LeanTweenType.once);
		});
		// Completing the move calls Animate again, which repeats the cycle.
		Tween.move(siluet, new Vector3(-7.5f, 1.5f), 5f, 3f, LeanTweenType.linear).setOnComplete(Animate);
		LeanTween.moveLocalY(siluet, 1.55f, 0.4f).setLoopPingPong();
	}

    public void Close(){
	    // Stops the loop so Animate is not called again after leaving.
	    Tween.cancel(siluet);
        if (IsFree) {
            BackToScene("ScreenMain");
        } else {
            BackToScene("ScreenMap");
        }
    }

    public void OpenLevel(){
        UIGroup = new List<Renderer>();
        // Renderers are collected when the level opens; AfterLevel reuses this list, so OpenLevel
        // must run first.
        UIGroup.AddRange(GameObject.Find("UIOffice").GetComponentsInChildren<Renderer>());
        Tween.value(1f, 0f, BlendDuration, LeanTweenType.easeInOutSine, FadeUIIteration);
        ForwardToScene("ScreenMosaics");
    }

    public void AfterLevel() {
        Activate(false);
        Tween.value(0f, 1f, BlendDuration, LeanTweenType.easeInOutSine, FadeUIIteration);
        // Passes LevelCurrent minus one to InSceneFree.SetTick.
        InSceneFree.Self.SetTick(Reg.LevelCurrent - 1);
    }

	public void FadeOffice(){
		float _from = 1f;     // яркий офис
        float _to = 0.5f;     // затемнённый тон
        FadeGroup = new List<Renderer>();
        FadeGroup.AddRange(GetComponentsInChildren<Renderer>());
		// Tints the office renderers from full brightness down to half, keeping their alpha.
		Tween.value(_from, _to, BlendDuration, LeanTweenType.easeInOutSine, FadeOfficeIteration);
	}

	protected void FadeOfficeIteration(float _koeff){
        foreach (Renderer r in FadeGroup) {
            // Skips renderers destroyed since the list was built.
            if (r == null) {
                continue;
            }
			sr = r.GetComponent<SpriteRenderer>();
			tm = r.GetComponent<TextMesh>();
			if (sr != null) {
				sr.color = new Color(_koeff, _koeff, _koeff, sr.color.a);
			} else 
			if (tm != null) {
				tm.color = new Color(_koeff, _koeff, _koeff, tm.color.a);
			}
		}
	}

	protected void FadeUIIteration(float _alpha){
        foreach (Renderer r in UIGroup) {
            if (r == null) {
                continue;
            }
			sr = r.GetComponent<SpriteRenderer>();
			tm = r.GetComponent<TextMesh>();
			if (sr != null) {
				Tween.SetAlpha(sr.gameObject, _alpha);
			} else 
			if (tm != null) {
				Tween.SetAlphaText(tm.gameObject, _alpha);
			}
		}
	}
}
