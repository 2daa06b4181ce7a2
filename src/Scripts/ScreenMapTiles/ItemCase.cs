using UnityEngine;

/// <summary>
/// показ полученного предмета над кнопкой чемодана
/// </summary>
public class ItemCase : MonoBehaviour
{
	[SerializeField]
	Sprite[] items;
	[SerializeField]
	SpriteRenderer icon;
	[SerializeField]
	TextMesh label;

	public void StartEx(int _item)
	{
		gameObject.SetActive(true);
		// Items are numbered from 1, so item n uses sprite n-1.
		icon.sprite=items[_item-1];
		label.text=Loc.GetString("ITEM_"+_item);
		// Earlier tweens are cancelled so a new item restarts the pop-in. It grows over 0.5 s,
		// shrinks after a 2.5 s delay, then hides.
		Tween.cancel(gameObject);
		transform.localScale=Vector3.zero;
		Tween.scale(gameObject,Vector3.one,0.5f,0f,LeanTweenType.easeOutBack);
		Tween.scale(gameObject,Vector3.zero,0.5f,2.5f,LeanTweenType.easeInBack,LeanTweenType.once,null,()=>gameObject.SetActive(false));
	}
}
