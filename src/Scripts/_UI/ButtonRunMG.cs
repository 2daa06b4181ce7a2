/*
 * Opens the Mini1010 minigame from a clickable object. Release fades the ScreenMosaics screen,
 * activates its Mini1010 child and opens it at this object's position with close and complete
 * callbacks. Completion runs onComplete first and then the same fade-out used on close. Hover,
 * press and release play elastic scale tweens, and all of them are ignored while Reg.MouseOut() is
 * true.
 */
using UnityEngine;
using System;

public class ButtonRunMG : MonoBehaviour 
{
    public Action onComplete;

    // only for onMouse animation on bottles
    float ScaleMax = 1.1f;
    float ScaleMin = 1f;

	// Use this for initialization
	void Start ()
    {
		// A collider with radius 0.32 is added only when neither this object nor any child has a
		// CircleCollider2D, because mouse events need a collider.
		if(GetComponentInChildren<CircleCollider2D>()==null)
        {
			CircleCollider2D _collider2d=gameObject.AddComponent<CircleCollider2D>();
            _collider2d.radius = 0.32f;
        }
		BeforeSolvingMG();
	}

    void OnDestroy()
    {
        Destroy(GetComponentInChildren<CircleCollider2D>());
    }

    void BeforeSolvingMG()
    {
    }

    void OnCloseMG()
    {
         ScreenMosaics.Self.Fade(false);

     }

     void OnCompleteMG()
    {
        if(onComplete != null)
            onComplete();

        OnCloseMG();
    }

	void RunOnUp()
	{
		ScreenMosaics.Self.Fade(true);
		// Inactive children are searched too (true), because the minigame object is only activated
		// on the next line.
		Mini1010.Self= ScreenMosaics.Self.GetComponentInChildren<Mini1010>(true);
		Mini1010.Self.gameObject.SetActive(true);
        Mini1010.Self.Open(transform.position,OnCloseMG,OnCompleteMG);
	 }

    // animation on point on
    public void OnMouseEnter()
    {
        if (MouseOut) return;

        Tween.cancel(gameObject);
        Tween.scale(gameObject,new Vector3(ScaleMax,ScaleMax), 0.75f,0,LeanTweenType.linear, LeanTweenType.once).setEaseOutElastic();
	}
    // animation on point off
    public void OnMouseExit()
    {
        if (MouseOut) return;
        Tween.cancel(gameObject);
        Tween.scale(gameObject, new Vector3(ScaleMin,ScaleMin), 0.75f,0,LeanTweenType.linear, LeanTweenType.once).setEaseOutElastic();

	}
    // animation on point click
    public void OnMouseDown()
    {
        if (MouseOut) return;

        Reg.PlayButtonClick();
        Tween.cancel(gameObject);
        Tween.scale(gameObject,new Vector3(ScaleMin,ScaleMin), 0.75f,0,LeanTweenType.linear, LeanTweenType.once).setEaseOutElastic();
	}
    // animation on point on
    void OnMouseUp()
    {
        if (MouseOut) return;
        Tween.cancel(gameObject);
        Tween.scale(gameObject, new Vector3(1, 1), 1, 0, LeanTweenType.linear, LeanTweenType.once).setEaseOutElastic();
        RunOnUp();
    }
    
    bool MouseOut
    {
        get { return Reg.MouseOut(); }
    }
}
