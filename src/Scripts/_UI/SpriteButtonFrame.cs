using UnityEngine;

public class SpriteButtonFrame : SpriteButton
{
	bool locked = true;
	[SerializeField]
	string onUpLocked;
	[SerializeField]
	SpriteRenderer icon;
	[SerializeField]
	TextMesh label;
	[SerializeField]
	SpriteRenderer tick;
	[SerializeField]
	TextMesh time;

	int levelNum;
	WInfo wInfo;
	Vector3 scaleTick;

	// Use this for initialization
	protected new void Start ()
	{
		// Two frames per pack: normal and pressed.
		index_down=1;
		frames_in_pack=2;

		if(sprites.Length!=0)
			sprite.sprite=sprites[num_pack*frames_in_pack];

		scaleTick=tick.transform.localScale;
	}

	public bool Locked 
	{
		get
		{
			return locked;
		}
		set
		{
			locked=value;
		}
	}

	/// <summary>
	/// устанавливается спрайт для окна с уровнями.
	/// </summary>
	/// <param name="_num">_num.</param>
	/// <param name="_sprite">_sprite.</param>
	public void SetIcon(int _num,Sprite _sprite)
	{
		// _num is the 0-based index into CachedIcons and Times; levelNum is 1-based.
		levelNum=_num+1;
		if(!Locked)
			icon.sprite=Reg.CachedIcons[_num];
		
		// A locked level shows only its number, for example "3. ".
		label.text=levelNum+". "+(Locked?"":Loc.GetString("RESULT_"+levelNum));

		// A time of 0 means no record, shown as empty.
		time.text=Reg.Times[levelNum-1]==0?"":GameTimer.TimeToString(Reg.Times[levelNum-1]);
	}

	/// <summary>
	/// Если в этом уровне достигнут новый рекорд (очки или время)
	/// </summary>
	public void SetTime()
	{
		time.text=Reg.Times[levelNum-1]==0?"":GameTimer.TimeToString(Reg.Times[levelNum-1]);
	}

	/// <summary>
	/// Если в этом уровне достигнут новый рекорд (очки)
	/// </summary>
	public void SetTick(bool _active,bool _fx)
	{
		tick.enabled=_active;
			if(_active&&_fx)
			{
				// The tick grows from zero to its saved scale, and particles fire 0.25 s later.
				tick.transform.localScale=new Vector2(0,0);
				LeanTween.scale(tick.gameObject,scaleTick,1.25f).setEaseOutElastic();
				Invoke("Fire",0.25f);
			}
	}

	/// <summary>
	/// если игрок "наткнулся" на окно с выбранным уровнем или его блокировкой
	/// </summary>
	public void SetLock(bool _lock)
	{
		if(_lock)
		{
			Locked=true;
		}
		else
		{
			Locked=false;
		}
	}

	public override void OnMouseUp()
	{
		if(MouseOut || MouseLeave) return;
		
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject,new Vector2(ScaleNorm,ScaleNorm),ScaleDurUp).setEaseOutElastic();
		// Restores the first frame, because the opened window takes focus.
		sprite.sprite=sprites[num_pack*frames_in_pack];
		
		if(parent==null)
			parent=transform.root.gameObject;

		// Locked sends onUpLocked. Otherwise LevelCurrent is set to the 1-based level before onUp
		// is sent.
		if(Locked)
			parent.SendMessage(onUpLocked);
		else
			if(onUp!=null)
			{
				Reg.LevelCurrent=levelNum;
				parent.SendMessage(onUp);
			}
	}

	void Fire()
	{
		ParticleSystem _ps;
		_ps=Instantiate(Resources.Load<ParticleSystem>("ParticlesRing"),tick.transform.position,new Quaternion(),transform);
		_ps.GetComponent<Renderer>().sortingOrder=tick.sortingOrder+1;
		Destroy(_ps.gameObject,_ps.main.duration*10);
	}
}
