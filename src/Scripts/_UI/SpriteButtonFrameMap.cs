/*
 * A level frame on the map. Set takes a zero-based index and shows the one-based number. It picks
 * one of three looks: locked, meaning no stars and not Reg.LevelMax; the current highest level,
 * with a rotating glow; or a finished level, with its cached icon, stars, title and best time.
 * Release opens the level, or a locked-level warning when locked, unless
 * ScreenMapTiles.Self.Cheater is set. SetStars lays out the first n star children around the
 * centre, and ShowStars animates the visible ones one after another.
 */
using UnityEngine;
using System;

public class SpriteButtonFrameMap : SpriteButton
{
    [SerializeField]
    TextMesh labelNum;

    [SerializeField]
    SpriteRenderer icon;

    [SerializeField]
    GameObject stars;

    [SerializeField]
    GameObject desc;

    [SerializeField]
    TextMesh title;

    [SerializeField]
    TextMesh time;

    [SerializeField]
    Sprite[] icons;

    [SerializeField]
    GameObject glow;

	bool locked = true;

    int levelNum;

    public Action AfterStars;

	// Use this for initialization
	protected new void Start ()
	{
		// Two frames per pack, with the pressed frame at index 1.
		index_down=1;
		frames_in_pack=2;
	}

	public void Set(int _level_num)
	{
        levelNum = _level_num + 1;

        labelNum.text= levelNum.ToString();

        name = "frame_level_" + labelNum.text;

        // A level with no stars is locked unless it equals Reg.LevelMax; index 4 gives level 5,
        // which is locked if it has 0 stars and LevelMax is not 5.
        Locked = Achievement.GetLevelData(_level_num).stars == 0 && levelNum != Reg.LevelMax;

        if (Locked)
        {
            icon.transform.localPosition = new Vector3(0, 0);
            icon.sprite = icons[0];

            stars.SetActive(false);

            glow.SetActive(false);
            Tween.cancel(glow);
        }
        else
        {
            if (levelNum == Reg.LevelMax)
            {
                icon.transform.localPosition = Vector3.zero;
                icon.sprite = icons[1];

                stars.SetActive(false);

                glow.SetActive(true);
                Tween.rotate(glow, Vector3.forward, 360, 20, 0, LeanTweenType.linear, LeanTweenType.punch);
            }
            else
            {
                icon.transform.localPosition = new Vector3(0, 0.1f);
                icon.sprite = Reg.CachedIcons[_level_num];

                stars.SetActive(true);

                glow.SetActive(false);
                Tween.cancel(glow);

                SetStars(Achievement.GetLevelData(_level_num).stars);

                title.text = Loc.GetString("RESULT_" + levelNum);

                // Reg.Times is zero-based, so level 5 reads Times[4]; a stored 0 shows no time.
                time.text = Reg.Times[levelNum - 1] == 0 ? "" : GameTimer.TimeToString(Reg.Times[levelNum - 1]);
            }
        }
	}

    public bool Locked 
    {
        get { return locked; }
        set { locked = value; }
    }


    public void SetStars(int _num)
    {
        System.Collections.Generic.List<Transform> _transforms = new System.Collections.Generic.List<Transform>();

        // Includes inactive children so that hidden stars can be switched on; the first entry is
        // the stars object's own transform.
        stars.GetComponentsInChildren<Transform>(true, _transforms);

        // главный объект остается - он просто родителя звезд
        _transforms.RemoveAt(0);

        float _offset;
        Vector3 _pos;

        // Stars are spaced 0.5 apart when there are two and 0.37 apart otherwise.
        _offset = _num == 2 ? 0.5f : 0.37f;
        for (int p = 0; p < _transforms.Count; ++p)
            if (_num > p)
            {
                _pos = _transforms[p].localPosition;
                _transforms[p].gameObject.SetActive(true);
                // Centres the stars on x = 0: with 3 stars the factor p − 1 gives −0.37, 0 and
                // 0.37; with 2 stars p − 0.5 gives −0.25 and 0.25; a single star sits at 0.
                _transforms[p].localPosition = new Vector3(_offset * (p - _num / 2 + (_num + 1) % 2 * 0.5f), _pos.y, _pos.z);
            }
            else
                _transforms[p].gameObject.SetActive(false);
    }

    // в Completion вызывается
    public void ShowStars(Action _after_stars = null)
    {
        System.Collections.Generic.List<Transform> _transforms = new System.Collections.Generic.List<Transform>();

        // Unlike SetStars, inactive children are left out, so only the stars that SetStars turned
        // on are collected.
        stars.GetComponentsInChildren<Transform>(_transforms);

        // главный объект остается - он просто родителя звезд
        _transforms.RemoveAt(0);

        LTDescr _descr;

        Tween.SetAlpha(stars, 0);

        // The group starts invisible at double size; after a 1 s delay it shrinks to normal size
        // and fades in over 1 s.
        stars.transform.localScale = new Vector3(2, 2, 1);
        Tween.scale(stars, Vector3.one, 1f, 1, LeanTweenType.easeOutElastic, LeanTweenType.once);

        Tween.alphaBrute(stars, 0, 1, 1, 1, LeanTweenType.linear, LeanTweenType.once).setOnComplete(delegate { ScreenMapTiles.Self.ChangeColorInShowGroup(stars.GetComponent<Renderer>(), new Color(1, 1, 1, 1)); });

        for (int p = 0; p < _transforms.Count; ++p)
        {
            Transform _star = _transforms[p];

            if (!_star.gameObject.activeSelf)
                continue;

            _star.gameObject.SetActive(false);
            _star.localScale = new Vector3(1, 1, 1);

            // Each star is hidden and reappears when its tween starts, at 1.5 s plus 0.5 s per
            // index, so the stars pop in one by one; the third appears at 2.5 s.
            _descr = Tween.scale(_star.gameObject, new Vector3(0.5f, 0.5f, 1), 1f, 1.5f + 0.5f * p, LeanTweenType.easeOutElastic, LeanTweenType.once).setOnStart(delegate { _star.gameObject.SetActive(true); }).setOnComplete(delegate { ScreenMapTiles.Self.ChangeColorInShowGroup(_star.GetComponent<Renderer>(), new Color(1, 1, 1, 1)); });

            // The last collected star's completion handler also calls _after_stars, so the
            // callback runs after the final star.
            if (_after_stars != null && p == _transforms.Count - 1)
                _descr.setOnComplete(delegate { ScreenMapTiles.Self.ChangeColorInShowGroup(_star.GetComponent<Renderer>(), new Color(1, 1, 1, 1)); _after_stars(); });
        }
    }

    public void OpenLock()
    {
        print("OpenLock " + levelNum);
    }

    public override void OnMouseEnter()
    {
        base.OnMouseEnter();

        // The description is shown only for finished levels, the only case in which Set turns the
        // stars on.
        if (stars.activeSelf)
        {
            desc.SetActive(true);
            Tween.cancel(desc);
            Tween.alphaBruteText(desc, 0, 1, 0.25f, 0, LeanTweenType.linear, LeanTweenType.once);
        }
    }

    public override void OnMouseExit()
    {
        base.OnMouseExit();

        if (stars.activeSelf)
            Tween.alphaBruteText(desc, 1, 0, 0.25f, 0, LeanTweenType.linear, LeanTweenType.once).setOnComplete(delegate { desc.SetActive(false); });
    }

    public override void OnMouseUp()
	{
		if(MouseOut || MouseLeave) return;

        Tween.cancel(gameObject);
        Tween.scale(gameObject, new Vector2(ScaleNorm, ScaleNorm), ScaleDurUp, 0, LeanTweenType.easeOutElastic, LeanTweenType.once);
        sprite.sprite = sprites[num_pack * frames_in_pack];

        // In cheater mode any level opens, whether locked or not.
        if (ScreenMapTiles.Self.Cheater)
            OpenLevel();
        else if (Locked)
            OpenLockedWarning();
        else
            OpenLevel();
	}
	
	public int GetLevelNum()
	{
		// Returns the zero-based index that was passed to Set.
		return levelNum-1;
	}
	
	public void OpenLevel()
	{
		// Reg.LevelCurrent gets the one-based number before the map screen is asked to open the
		// level.
		Reg.LevelCurrent=levelNum;
		ScreenMapTiles.Self.OpenLevel();
	}

	public void OpenLockedWarning()
	{
		ScreenMapTiles.Self.OpenLockedLevel();
	}
	
	void Fire()
	{
		
	}
}
