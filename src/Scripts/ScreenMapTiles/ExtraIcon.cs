using UnityEngine;

/// <summary>
/// work with ticks, plus, and exclamation points near map points
/// </summary>
public class ExtraIcon : MonoBehaviour
{
	[SerializeField]
	Sprite[] sprites;

	/// <summary>
	/// Values are indices into sprites. Hidden is -1 and is never used as an index.
	/// </summary>
	public enum Type
	{
		Tick,
		Plus,
		Attention,
		Hidden=-1,
	}

	public void SetVisible(bool _vis)
	{
		gameObject.SetActive(_vis);
	}

	public void SetSprite(Type _type)
	{
		gameObject.SetActive(true);
		// Hidden deactivates the object instead of indexing sprites.
		if(_type==Type.Hidden) { gameObject.SetActive(false); return;}
		GetComponent<SpriteRenderer>().sprite=sprites[(int)_type];
	}
}
