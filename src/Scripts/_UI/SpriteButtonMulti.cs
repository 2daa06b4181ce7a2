using UnityEngine;

/// <summary>
/// кнопка-переключатель со сменной иконкой и значком внимания
/// </summary>
public class SpriteButtonMulti : SpriteButton
{
	[SerializeField]
	Sprite[] icons;
	[SerializeField]
	SpriteRenderer icon;
	[SerializeField]
	ExtraIcon attn;

	public void SetAttn(bool _attn)
	{
		attn.SetSprite(_attn?ExtraIcon.Type.Attention:ExtraIcon.Type.Hidden);
	}

	public void SetIcon(int _num)
	{
		icon.sprite=icons[_num];
	}
}
