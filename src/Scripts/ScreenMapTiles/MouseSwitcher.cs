using UnityEngine;

/// <summary>
/// switching between a static image and an animated mouse pointer
/// </summary>
public class MouseSwitcher : SpriteButton
{
	public static MouseSwitcher Self;
	// Use this for initialization
	void Start()
	{
		Self=this;

		frames_in_pack=1;
		index_over=0;
		index_down=0;
		// Runs the base setup again after switching to one-frame packs.
		base.Awake();
	}

	public override void OnMouseUp()
	{
		// The pack is toggled before the base release, so the released frame already shows the new
		// state.
		num_pack=num_pack==0?1:0;
		ScreenMosaics.Self.MouseSwitch();
		base.OnMouseUp();
	}
}
