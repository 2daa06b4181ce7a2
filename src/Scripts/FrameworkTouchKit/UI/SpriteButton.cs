/*
 * A button that swaps sprites and scales itself with the pointer. sprites holds packs of frames,
 * and the frame shown is sprites[num_pack * frames_in_pack + offset], where offset is 0 for
 * normal, index_over for hover and index_down for pressed. Every scale change first cancels any
 * tween on the object. On release, RunOnUp sends the onUp message with onUpParameter to parent,
 * which falls back to the root object when unset, if NumPack is 0 or less; otherwise it calls
 * onLockedUp. Input is ignored while IsActive is false or Reg.MouseOut() is true.
 */
using UnityEngine;

public class SpriteButton : MonoBehaviour
{
	public Sprite[] sprites;
	public GameObject parent;
	public string onUp;
	public string onUpParameter;
	[Tooltip("Если true, то кнопку желательно 'возвращать' в нормальное состояние после нажатия, т.к. она будет перекрыта окном и потеряет фокус.")]
	public bool OverlayedOnClick;
	
	protected SpriteRenderer sprite;
	protected int num_pack=0;
	protected bool MouseLeave;
	
	protected System.Action onLockedUp;
	
	protected int frames_in_pack=3; //over, down, inactive
	protected int index_over=1;
	protected int index_down=2;
	protected int index_nact=3;
	
	protected float ScaleDurUp = 0.75f;
	protected float ScaleDurDown = 1.1f;
	public float ScaleNorm = 1f;
	public float ScaleMax=1.05f;
	public float ScaleMin=0.98f;
	
	protected bool IsActive = true; //if not unconscious work.

	protected int num_pack_locked = -1;

	protected virtual void Awake()
	{
		// index_nact becomes the last sprite index, which SetActive(false) adds to the pack base;
		// for example, with 6 sprites and pack 0 the inactive look is sprites[5].
		index_nact = sprites.Length - 1;
		// Clamps index_down into the pack: with the default 3 frames it stays 2, and if
		// frames_in_pack were 2 it would become 1.
		index_down=index_down<frames_in_pack?index_down:frames_in_pack-1;

		sprite=GetComponent<SpriteRenderer>();

		if(sprites.Length!=0)
			sprite.sprite=sprites[num_pack*frames_in_pack];
		else
		{
			// When no sprites are assigned, the renderer's current sprite becomes a one-frame
			// pack, so every state shows it and all frame offsets are 0.
			sprites=new Sprite[1];
			sprites[0]=sprite.sprite;
			frames_in_pack=1;
			index_over=index_down=index_nact=0;
		}
	}

	public void SetActive(bool _active)
	{
		IsActive = _active;
		if (sprites.Length != 0)
			sprite.sprite = sprites[num_pack * frames_in_pack + index_nact * (IsActive ? 0 : 1)];
	}

	/// <summary>
	/// Unlike SetActive, this only toggles input and leaves the sprite as it is; with
	/// _call_mouse_enter set, a pointer that has not left gets the hover look again.
	/// </summary>
	public void SetInteractive(bool _active, bool _call_mouse_enter = false)
	{
		IsActive = _active;

		if (IsActive && ! MouseLeave && _call_mouse_enter)
		{
			OnMouseEnter();
		}
	}

	public void SetFramesInPack(int _frames_in_pack, int _index_nact)
	{
		frames_in_pack=_frames_in_pack;
		index_nact=_index_nact;
	}

    public SpriteRenderer GetSprite
    {
        get { return sprite; }
    }

    public float Width
    {
        get { return sprite.bounds.size.x; }
    }

    public float Height
    {
        get { return sprite.bounds.size.y; }
    }

	public int NumPack 
	{
		get
		{
			return num_pack;
		}
		set
		{
			// Setting a pack shows that pack's first frame; with 3 frames per pack, pack 2 shows
			// sprites[6].
			num_pack=value;
			sprite.sprite=sprites[num_pack*frames_in_pack];
		}
	}

	public void SetLocked(int _num_pack, System.Action _on_up)
	{
		NumPack = _num_pack;
		onLockedUp = _on_up;
	}

	public virtual void OnMouseOver()
	{
		// Restores hover when the pointer is over the button but a leave was recorded, for example
		// after input is enabled again under the pointer.
		if(!MouseOut && MouseLeave)
			OnMouseEnter();

	}

	public virtual void OnMouseEnter()
	{
		if (MouseOut) return;
		MouseLeave = false;
		if (ScaleNorm != ScaleMax)
		{
			LeanTween.cancel(gameObject);
			LeanTween.scale(gameObject, new Vector3(ScaleMax, ScaleMax), ScaleDurUp).setEaseOutElastic();
		}

		if (sprites.Length != 0)
			sprite.sprite = sprites[num_pack * frames_in_pack+index_over];
	}

	public virtual void OnMouseExit()
	{
		if(MouseOut) return;
		MouseLeave=true;

		if (ScaleNorm != ScaleMax)
		{
			LeanTween.cancel(gameObject);
			LeanTween.scale(gameObject, new Vector3(ScaleNorm, ScaleNorm), ScaleDurDown).setEaseOutElastic();
		}

		if(sprites.Length!=0)
            sprite.sprite=sprites[num_pack*frames_in_pack];
	}

	public void OnMouseDown()
	{
		if(MouseOut || MouseLeave) return;
		Reg.PlayButtonClick();

		if (ScaleMin != ScaleMax)
		{
			LeanTween.cancel(gameObject);
			LeanTween.scale(gameObject, new Vector3(ScaleMin, ScaleMin), ScaleDurDown).setEaseOutElastic();
		}
		
		if(sprites.Length!=0)
			sprite.sprite=sprites[num_pack*frames_in_pack+index_down];
	}

	public virtual void OnMouseUp()
	{
		if(MouseOut || MouseLeave) return;

        // With OverlayedOnClick the button goes back to normal scale and frame 0, because a window
        // will cover it; otherwise it keeps the hover scale and frame.
        float _scale_target = OverlayedOnClick ? ScaleNorm : ScaleMax;
        int _index_over = OverlayedOnClick ? 0 : index_over;

        if (_scale_target != ScaleMin)
        {
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, new Vector3(_scale_target, _scale_target), ScaleDurUp).setEaseOutElastic();
        }

        if (sprites.Length != 0)
        {
            sprite.sprite = sprites[num_pack * frames_in_pack + _index_over];
        }

		if(onUp!=null)
			RunOnUp();
	}
	
	protected virtual void RunOnUp()
	{
		if(parent==null)
			parent=transform.root.gameObject;
		
		if(onUp!=null && onUp!="")
			try
			{
				// Pack 0 or below counts as unlocked and sends the message; any higher pack runs
				// onLockedUp instead.
				if( NumPack <= 0 )
					parent.SendMessage(onUp, onUpParameter);
				else 
					if(onLockedUp!=null)
						onLockedUp();
			}
			catch (System.Exception exc)
			{
				// An exception from the message or the callback is printed and goes no further, so
				// the release handling still ends normally.
				print(exc);
			}
	}

	protected bool MouseOut
	{
		get { return !IsActive || Reg.MouseOut(); }
	}
}
