/*
 * Builds a button from child sprite renderers. AwakeEx collects them, including inactive ones, and
 * switches the light and dark parts off. Subclasses choose the part indices, where -1 means no
 * such part. SetSprite collects the parts itself if AwakeEx has not run.
 */
using UnityEngine;

/// <summary>
/// спрайт-кнопка из нескольких дочерних спрайтов: основа, подсветка, затемнение
/// </summary>
public class SpriteButtonNew : SpriteButton
{
	protected int indexBase=0;
	protected int indexLight=-1;
	protected int indexDark=-1;

	SpriteRenderer[] Parts;

	protected void AwakeEx()
	{
		Parts=GetComponentsInChildren<SpriteRenderer>(true);
		SetLight(false);
		SetDark(false);
	}

	public void SetSprite(Sprite _sprite)
	{
		if(Parts==null)
			AwakeEx();
		Parts[indexBase].sprite=_sprite;
	}

	public void SetLight(bool _light)
	{
		if(indexLight>=0)
			Parts[indexLight].gameObject.SetActive(_light);
	}

	public void SetDark(bool _dark)
	{
		if(indexDark>=0)
			Parts[indexDark].gameObject.SetActive(_dark);
	}

	public new virtual void OnMouseDown()
	{
		base.OnMouseDown();
	}
}
