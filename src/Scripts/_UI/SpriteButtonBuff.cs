/*
 * A buff button with a cooldown bar. Go reads the child renderers, chooses the icon from the buff
 * type and its upgrade level, and names the buff message. Recharge marks the button as charged,
 * shows the dark, bar and lock sprites, and tweens a value from 0 to 1 over the type's cooldown.
 * Each step crops the bar texture, and when progress plus ChargeAdd reaches 1, Ready hides those
 * sprites and plays a ring of particles. While charged, release does nothing; hover, press and
 * release scale only the base child sprite.
 */
using UnityEngine;

public class SpriteButtonBuff : SpriteButtonNew
{
	string[] BNames = new string[]{"BuffDog","BuffLightSelect","BuffRocket","BuffHammerSelect"};
	enum BType
	{
		Dog,
		Lamp,
		Rocket,
		Lightning
	}
	[SerializeField]
	BType BuffType;

	int ProgressDark=4;	//tile for dark
	int ProgressBar=5;	//tile for stretching with darkness
	int ProgressLock=6;	//mask for the lock
	int CropValue;
	bool charged;

	SpriteRenderer[] Sprites;
	Texture2D Texture;
	Rect TRect;
	
	int active_height=78;

	int[] BuffsCooldowns=new int[]{60,180,180,120};

	float ChargeAdd;

	// Use this for initialization
	protected new void Start ()
	{
		indexBase=1;
		indexLight=2;
		indexDark=3;

		onUp="BuffBuy";

		AwakeEx();
	}

	public void Go()
	{
		indexBase=1;
		indexLight=2;
		indexDark=3;
		
		Sprites=GetComponentsInChildren<SpriteRenderer>(true);
		// Icons are stored three per buff type, one for each upgrade level; Lamp (1) at upgrade 2
		// uses IconsBonuses[5].
		SetSprite(ScreenMosaics.Self.IconsBonuses[(int)BuffType*3+Reg.Upgrades[(int)BuffType]]);
		Texture=Sprites[ProgressBar].sprite.texture;
		TRect=Sprites[ProgressBar].sprite.textureRect;

		Sprites[ProgressBar].transform.localPosition=new Vector3(0,-TRect.height*0.005f);

		onUp=BNames[(int)BuffType];
		// In expert mode the button starts as charged, which blocks RunOnUp until Ready is
		// reached.
		Charged=Reg.ExpertMode;
		ChargeAdd=0;
		AwakeEx();
	}

	public void Buy()
	{
	}

	public bool Charged
	{
		get{return charged;}
		set
		{
			charged=value;
			// Child indexes 4 to 6 are the dark tile, the bar and the lock mask, and they are
			// visible only while charging.
			for(int i=ProgressDark;i<=ProgressLock;i++)
			{
				Sprites[i].gameObject.SetActive(charged);
			}
		}
	}
	public void Recharge()
	{
		Charged=true;
		ChargeAdd=CropValue=0;
		LeanTween.cancel(Sprites[ProgressBar].gameObject);
		LeanTween.value(Sprites[ProgressBar].gameObject,0,1,BuffsCooldowns[(int)BuffType]).setOnUpdate(CropTexture).setOnComplete(Ready);
	}

	public void Ready()
	{
		LeanTween.cancel(Sprites[ProgressBar].gameObject);
		Charged=false;
		ChargeAdd=0;
		Fire();
	}

	void CropTexture(float _value)
	{
		if(_value+ChargeAdd>=1)
		{
			Reg.PlaySound("snd_bonus_charged");
			Ready();
			return;
		}

		// The bar height in pixels shrinks as progress grows: with active_height 78, progress 0.5
		// gives 39, and progress 0.25 gives 58 because the cast truncates 58.5.
		int _crop=(int)(active_height-active_height*(_value+ChargeAdd));

		// A new sprite is made only when the pixel height changes, so most updates skip
		// Sprite.Create; the pivot (0.5, 0) keeps the bottom edge fixed.
		if(_crop!=CropValue)
		{
			CropValue=_crop;
			Sprites[ProgressBar].sprite=Sprite.Create(Texture,new Rect(TRect.x,TRect.y,TRect.width,CropValue),new Vector2(0.5f,0));
		}
	}

	protected override void RunOnUp ()
	{
		if(Charged) return;
		base.RunOnUp();
	}

	public void ChargeBoost()
	{
		// Each boost raises ChargeAdd by 0.1 over 0.1 s, and CropTexture adds it to the timer
		// value, so enough boosts can finish the charge early.
		Tween.value(ChargeAdd,ChargeAdd+0.1f,0.1f,LeanTweenType.linear,null,null).setOnUpdate(BoostValueSet);
		Tween.scale(Sprites[indexBase].gameObject,new Vector3(1.2f,1.2f),0.1f,0,LeanTweenType.linear,LeanTweenType.once).setOnComplete(
			()=>
			{
				Tween.scale(Sprites[indexBase].gameObject,new Vector3(ScaleNorm,ScaleNorm),ScaleDurDown,0,LeanTweenType.linear,LeanTweenType.once).setEaseOutElastic();
			});
	}

	void BoostValueSet(float _value)
	{
		ChargeAdd=_value;
	}

	void Fire()
	{
		ParticleSystem _ps;
		_ps=Instantiate(Resources.Load<ParticleSystem>("ParticlesRing"),transform.position,new Quaternion(),transform);
		_ps.GetComponent<Renderer>().sortingOrder=Sprites[0].sortingOrder+5;
		Destroy(_ps.gameObject,_ps.main.duration*10);
	}

	public override void OnMouseEnter()
	{
		if(MouseOut) return;
		MouseLeave=false;

		LeanTween.cancel(Sprites[indexBase].gameObject);
		LeanTween.scale(Sprites[indexBase].gameObject,new Vector3(ScaleMax,ScaleMax),ScaleDurUp).setEaseOutElastic();

		SetLight(true);
		SetDark(false);
	}

	public override void OnMouseExit()
	{
		if(MouseOut) return;
		MouseLeave=true;

		LeanTween.cancel(Sprites[indexBase].gameObject);
		LeanTween.scale(Sprites[indexBase].gameObject,new Vector3(ScaleNorm,ScaleNorm),ScaleDurDown).setEaseOutElastic();

		SetLight(false);
		SetDark(false);
	}

	public override void OnMouseDown()
	{
		if(MouseOut || MouseLeave) return;
		Reg.PlayButtonClick();
		LeanTween.cancel(Sprites[indexBase].gameObject);
		LeanTween.scale(Sprites[indexBase].gameObject,new Vector3(ScaleMin,ScaleMin),ScaleDurDown).setEaseOutElastic();

		SetLight(false);
		SetDark(true);
	}

	public override void OnMouseUp()
	{
		if(MouseOut || MouseLeave) return;

		// As in SpriteButton, an overlaid button goes back to normal scale and drops the light
		// highlight.
		float _scale = OverlayedOnClick ? ScaleNorm : ScaleMax;
		LeanTween.cancel(Sprites[indexBase].gameObject);
		LeanTween.scale(Sprites[indexBase].gameObject,new Vector3(_scale,_scale),ScaleDurUp).setEaseOutElastic();

		SetLight(! OverlayedOnClick);
		SetDark(false);

		if(onUp!=null)
			RunOnUp();
	}
}
