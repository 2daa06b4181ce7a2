using UnityEngine;

/// <summary>
/// кнопка улучшения в магазине: иконка улучшения и значок (галка, плюс)
/// </summary>
public class SpriteButtonUpgrade : SpriteButtonNew
{
	protected override void Awake()
	{
		base.Awake();
		indexBase=1;
	}

	public void SetIcon(ExtraIcon.Type _type)
	{
		GetComponentInChildren<ExtraIcon>(true).SetSprite(_type);
	}
}
