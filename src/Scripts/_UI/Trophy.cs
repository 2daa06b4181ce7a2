/*
 * Shows a trophy as a button with one frame per sprite pack, set before base.Awake reads it. SetId
 * selects pack 1 and Open selects pack 0, with an optional elastic pop from scale 0. Lock only
 * toggles interactivity.
 */
using UnityEngine;

/// <summary>
/// кубок в офисе: закрыт, пока не выполнено условие; счётчик прогресса
/// </summary>
public class Trophy : SpriteButton
{
	[SerializeField]
	TextMesh count;

	int id;

	protected override void Awake()
	{
		frames_in_pack=1;
		index_over=index_down=0;
		base.Awake();
	}

	public void SetId(int _id)
	{
		id=_id;
		NumPack=1;
	}

	public void SetCount(string _count)
	{
		count.text=_count;
	}

	public void Open(bool _fx)
	{
		NumPack=0;
		if(_fx)
		{
			transform.localScale=Vector3.zero;
			Tween.scale(gameObject,Vector3.one,1.2f,0f,LeanTweenType.easeOutElastic);
		}
	}

	public void Lock(bool _lock)
	{
		SetInteractive(!_lock);
	}
}
