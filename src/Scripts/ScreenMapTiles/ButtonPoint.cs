/*
 * A map point button that shows one frame per pack. SetLock(true) shows pack 1 and sets onLockedUp
 * to open locked chapter 1. SetLock(false) shows pack 0 and names OpenChapter as the message,
 * which StartEx sends to this object so that the camera moves to its Id.
 */
using UnityEngine;

/// <summary>
/// point on the card enlarged chapter
/// </summary>
public class ButtonPoint : SpriteButton
{
	int Id;
	bool Locked;
	// Use this for initialization
	void Start ()
	{
		index_over=index_down=index_nact=0;
		frames_in_pack=1;
	}

	public void StartEx(int _id,bool _locked)
	{
		Id=_id;
		Start();
		SetLock(_locked);
        parent = gameObject;
	}

	public bool IsLocked()
	{
		return Locked;
	}
	public void SetLock(bool _locked)
	{
		Locked=_locked;
		if(_locked)
		{
			NumPack=1;
			onLockedUp=OpenLockedChapter;
		}
		else
		{
			NumPack=0;
			onUp="OpenChapter";
		}
	}

	void OpenChapter()
	{
		ScreenMapTiles.Self.MoveCamera(Id);
	}

	void OpenLockedChapter()
	{
		ScreenMapTiles.Self.OpenLockedChapter(1);
	}
}
