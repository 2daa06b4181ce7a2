/*
 * Runs an in-scene shop of buff upgrades, decor items and trophies. Init finds the panels, buttons
 * and decor objects in the scene by name. UpdateAll then redraws the coin counter, both button
 * sets, the current decor group and the trophies from the shared Reg.Upgrades and Reg.Trophies
 * arrays. A button press reaches UpgradeBonus or UpgradeDecor by method name, and each opens a
 * popup. BuyBonus and BuyDecor apply a purchase, charge Reg.Bank and call UpdateAll again.
 * Reg.Upgrades holds the buff levels first, at indices 0 to NumBuffs-1, and one owned flag for
 * each decor item after them.
 */
using UnityEngine;

public class InSceneShop : MonoBehaviour
{
    [SerializeField]
    private TextMesh Bank;

    [SerializeField]
    private GameObject Award;

    [SerializeField]
    private SpriteButtonMulti[] SwitchButtons;

    public Sprite[] IconsBonuses;
    /// <summary>
    /// Buff buttons found under the buffs panel. Their count sets NumBuffs, which is the offset
    /// where decor entries begin in Reg.Upgrades and Config.Upgrades.
    /// </summary>
    private SpriteButtonUpgrade[] BonusBuffs;
    /// <summary>
    /// Decor buttons form one visible group of NumInQuad slots. SetQuad rebinds these slots to
    /// whichever group of decor upgrades is current.
    /// </summary>
    private SpriteButtonUpgrade[] DecorBuffs;
    private Trophy[] Trophies;
    private GameObject PanelBuffs;
    private GameObject PanelDecors;
    /// <summary>
    /// True while the decor panel is raised. Both Show methods check it, so pressing the same
    /// switch twice does not restart the slide.
    /// </summary>
    private bool DecorsShow;
    private int NumInQuad;
    private int NumBuffs;
    private const int NumSprites = 1;
    /// <summary>
    /// Highest buff level. Levels run from 0 to 2, so each buff has three icons in IconsBonuses and
    /// paid levels at price indices 1 and 2.
    /// </summary>
    private const int NumBuffUpgrades = 2;
    /// <summary>
    /// Assigned in Start, so it stays null until this object's Start has run.
    /// </summary>
    public static InSceneShop Self;
    private System.Collections.Generic.List<GameObject> Decors = new System.Collections.Generic.List<GameObject>();
    private static System.Action ct;
    /// <summary>
    /// Per-frame hook called from Update. It does nothing unless Init replaces it with OnCheater.
    /// </summary>
    private System.Action OnUpdate = ()=>{};
    void Awake()
    {
       
    }

    void Start()
    {
        Self = this;
        Init();

        // Runs after Init has collected the trophies, so every trophy exists before it is made
        // non-interactive.
        if (ScreenOffice.IsFree) foreach (Trophy tr in Trophies) tr.SetInteractive(false, false);
    }

    public void Init()
    {
        Reg.PreCaching("ShopOffice");

        PanelBuffs = GameObject.Find("buttons_panel_buffs");
        PanelDecors = GameObject.Find("buttons_panel_decor");

        BonusBuffs = PanelBuffs.GetComponentsInChildren<SpriteButtonUpgrade>();
        DecorBuffs = PanelDecors.GetComponentsInChildren<SpriteButtonUpgrade>();

        NumInQuad = DecorBuffs.Length;
        NumBuffs = BonusBuffs.Length;
        Trophies = GameObject.Find("Trophy").GetComponentsInChildren<Trophy>();

        // GetComponentsInChildren includes the Decor object itself as well as all of its
        // descendants.
        Transform[] _allDecor = GameObject.Find("Decor").GetComponentsInChildren<Transform>();

        for (int i = 0; i < Trophies.Length; i++) Trophies[i].SetId(i);
        // Only transforms without a SpriteRenderer count as decor items. Each item is therefore a
        // container, and BuyDecor animates its sprite children.
        foreach (Transform _tr in _allDecor) if (_tr.GetComponent<SpriteRenderer>() == null) Decors.Add(_tr.gameObject);
        // Drops the first collected entry. This is the Decor object itself whenever it has no
        // SpriteRenderer, because GetComponentsInChildren lists an object before its children.
        Decors.RemoveAt(0);

        // Decor i is shown only when its owned flag equals 1. The flag sits after the buff levels,
        // so with 5 buffs Decors[0] reads Reg.Upgrades[5].
        for (int i = 0; i < Decors.Count; i++) Decors[i].SetActive(Reg.Upgrades[i + NumBuffs] == 1);

        DecorsShow = true;
        // The decor panel starts raised. The two icons mark which switch is active, and
        // ShowDecorIcons mirrors this state.
        SwitchButtons[0].SetIcon(0);
        SwitchButtons[1].SetIcon(1);

        Achievement.GetGlobalData();
        UpdateAll(_on_start: true);
        
        // Enables the keyboard coin shortcuts only when the player name is exactly "Cheater".
        if(Reg.PlayerName == "Cheater") OnUpdate = OnCheater;
    }

    private void ShowDecorIcons()
    {
        if (DecorsShow) return;
        DecorsShow = true;
        SwitchButtons[0].SetIcon(0);
        SwitchButtons[1].SetIcon(1);

        // Drops the buffs panel to y -4.5 over 0.35 s. After 0.25 s it raises the decor panel to
        // -3, so the two slides overlap by 0.1 s.
        Tween.value(-3f, -4.5f, 0.35f, LeanTweenType.easeInBack, _value => { SetPosY(PanelBuffs, _value); });
        Tween.value(-4.5f, -3f, 0.35f, LeanTweenType.easeOutBack, _value => { SetPosY(PanelDecors, _value); }).setDelay(.25f);
    }

    private void ShowBuffsIcons()
    {
        if (!DecorsShow) return;
        DecorsShow = false;
        SwitchButtons[0].SetIcon(1);
        SwitchButtons[1].SetIcon(0);

        Tween.value(-3f, -4.5f, 0.35f, LeanTweenType.easeInBack, _value => { SetPosY(PanelDecors, _value); });
        Tween.value(-4.5f, -3f, 0.35f, LeanTweenType.easeOutBack, _value => { SetPosY(PanelBuffs, _value); }).setDelay(.25f);
    }

    /// <summary>
    /// x is kept and z becomes 0, because the two-argument Vector3 constructor is used.
    /// </summary>
    private void SetPosY(GameObject _go, float _value)
    {
        _go.transform.position = new Vector3(_go.transform.position.x, _value);
    }

    private void UpdateAll(bool _on_start = false, bool _need_scroll = false)
    {
        
        // The decor group is chosen before any redraw. It is the group holding the first unowned
        // decor item.
        int _num_quad = GetUpdatingQuad();


        UpdateBank();
        // Each Set step binds sprites and button callbacks. The matching Update step then picks a
        // tick, plus or hidden badge from ownership and Reg.Bank, so the order Set then Update is
        // kept for each part.
        SetBuffs();
        UpdateBuffs();
        SetQuad(_num_quad);
        UpdateQuad(_num_quad);
        SetTrophies();
        UpdateTrophies();

        // The switch buttons get an attention marker when some buff or decor is still buyable
        // within Reg.Coins.x.
        SwitchButtons[0].SetAttn(IsUpgradeBuffs());
        SwitchButtons[1].SetAttn(IsUpgradeDecor());
    }

    private void UpdateBank()
    {
        // Reg.Coins.y holds the last shown amount and x holds the current one. The counter rolls
        // from y to x over one second, then y catches up, so the next call animates only new
        // changes. For example, y=100 and x=250 plays the coin sound and rolls 100 to 250.
        if (Reg.Coins.y != Reg.Coins.x) Reg.PlaySound("snd_coins");
        Tween.value(Reg.Coins.y, Reg.Coins.x, 1f, LeanTweenType.easeInOutSine, SetBank);
        Reg.Coins.y = Reg.Coins.x;
    }

    private void SetBank(float _value)
    {
        // The tweened value is truncated to a whole number for display.
        Bank.text = ((int)_value).ToString();
    }


    private void SetBuffs()
    {
        for (int i = 0; i < NumBuffs; i++)
        {
            // Each buff has three icons, one per level, so buff 2 at level 1 uses IconsBonuses[7].
            BonusBuffs[i].SetSprite(IconsBonuses[i * 3 + Reg.Upgrades[i]]);
            BonusBuffs[i].parent = gameObject;
            // Buttons call back by method name and pass the buff index as a string, which
            // UpgradeBonus parses.
            BonusBuffs[i].onUp = "UpgradeBonus";
            BonusBuffs[i].onUpParameter = i.ToString();
        }
    }

    private void UpdateBuffs()
    {
        for (int i = 0; i < NumBuffs; i++)
        {
            // Gets the price of the next level, or -1 once the buff is at its maximum level. The
            // maxed check below runs first, so -1 is never compared with the bank.
            int price = (Reg.Upgrades[i] < NumBuffUpgrades) ? Config.Upgrades[i].price[Reg.Upgrades[i] + 1] : -1;

            if (Reg.Upgrades[i] >= NumBuffUpgrades) BonusBuffs[i].SetIcon(ExtraIcon.Type.Tick);
            else if (price <= Reg.Bank) BonusBuffs[i].SetIcon(ExtraIcon.Type.Plus);
            else BonusBuffs[i].SetIcon(ExtraIcon.Type.Hidden);
        }
    }

    private void SetQuad(int _num_quad)
    {
        for (int i = 0; i < NumInQuad; i++)
        {
            // Slot i shows decor icon _num_quad*NumInQuad+i, and stays blank past the end of the
            // cached icons. With 4 slots, group 2 slot 1 shows icon 9.
            Sprite _sprite = (_num_quad * NumInQuad + i < Reg.CachedDecorIcons.Length) ? Reg.CachedDecorIcons[_num_quad * NumInQuad + i] : null;

            DecorBuffs[i].SetSprite(_sprite);
            DecorBuffs[i].parent = gameObject;
            DecorBuffs[i].onUp = "UpgradeDecor";
            // The parameter is the index into Reg.Upgrades and Config.Upgrades, so decor numbers
            // carry the NumBuffs offset.
            DecorBuffs[i].onUpParameter = (_num_quad * NumInQuad + i + NumBuffs).ToString();
        }
    }

    private void UpdateQuad(int _num_quad)
    {
        for (int i = 0; i < NumInQuad; i++)
        {
            // A decor item has a single purchase price, stored at index 1 of its price list.
            int _price = Config.Upgrades[_num_quad * NumInQuad + i + NumBuffs].price[1];

            if (Reg.Upgrades[_num_quad * NumInQuad + i + NumBuffs] == 1) DecorBuffs[i].SetIcon(ExtraIcon.Type.Tick);
            else if (_price <= Reg.Bank) DecorBuffs[i].SetIcon(ExtraIcon.Type.Plus);
            else DecorBuffs[i].SetIcon(ExtraIcon.Type.Hidden);
        }
    }

    private int GetUpdatingQuad()
    {
        // Returns the group of the first unowned decor. With NumBuffs 5 and NumInQuad 4, a first
        // zero at index 14 gives (14-5)/4 = 2. If every decor is owned, it returns the group of
        // the last decor.
        for (int i = NumBuffs; i < Reg.Upgrades.Length; i++)
        {
            if (Reg.Upgrades[i] == 0) return (i - NumBuffs) / NumInQuad;
        }
        return (Reg.Upgrades.Length - NumBuffs - 1) / NumInQuad;
    }

    private void BuyBonus(int _num_buff)
    {
        // The level is raised before the price lookup, so the charge is the price of the level
        // just reached. This matches the price UpgradeBonus passes to the popup.
        Reg.Upgrades[_num_buff]++;
        int _price = Config.Upgrades[_num_buff].price[Reg.Upgrades[_num_buff]];
        Reg.Bank -= _price;
        ParticlesFire(BonusBuffs[_num_buff].GetComponent<Renderer>());
        UpdateAll();
    }

    private void BuyDecor(int _num_decor)
    {
        int _price = Config.Upgrades[_num_decor].price[1];
        // The bounds start inverted so that the first sprite sets both. After the loop they span
        // the sprites' local y range.
        float _min = 10f, _max = -10f;

        Reg.Bank -= _price;
        Reg.Upgrades[_num_decor] = 1;

        // The Decors list has no buff section, so the NumBuffs offset is removed here.
        GameObject _decor = Decors[_num_decor - NumBuffs];

        foreach (SpriteRenderer _ren in _decor.GetComponentsInChildren<SpriteRenderer>(true))
        {
            // Each sprite starts at half size and transparent. It fades in over 0.5 s and springs
            // to full size over 1.2 s.
            _ren.transform.localScale = new Vector2(0.5f, 0.5f);
            Tween.alphaBrute(_ren.gameObject, 0f, 1f, 0.5f, 0f, LeanTweenType.easeInOutSine, LeanTweenType.once);
            Tween.scale(_ren.gameObject, new Vector3(1f, 1f), 1.2f, 0f, LeanTweenType.easeOutElastic, LeanTweenType.once);
            ParticlesFire(_ren);

            if (_min > _ren.transform.localPosition.y) _min = _ren.transform.localPosition.y;
            if (_max < _ren.transform.localPosition.y) _max = _ren.transform.localPosition.y;
        }

        _decor.SetActive(Reg.Upgrades[_num_decor] == 1);

        // Asks for a scroll when all of the item's sprites lie on the same side of y=0 as the sign
        // of Reg.ScrollPosition.
        bool _down_top = (Reg.ScrollPosition < 0f && _min < 0f && _max < 0f);
        bool _top_down = (Reg.ScrollPosition > 0f && (_min > 0f && _max > 0f));
        UpdateAll(_need_scroll: (_down_top || _top_down));
    }

    public void UpgradeBonus(string _num_bonus)
    {
        int _num_buff = int.Parse(_num_bonus);
        int _price = (Reg.Upgrades[_num_buff] < NumBuffUpgrades) ? Config.Upgrades[_num_buff].price[Reg.Upgrades[_num_buff] + 1] : -1;

        // A new popup is created for each press. It receives this object, a flag saying whether
        // the item is a buff, the index and the price.
        WUpgradePopup _popup = Instantiate(Resources.Load<WUpgradePopup>("WindowUpgradePopup"));
        _popup.ParentScene = ScreenOffice.Self;
        _popup.Setup(gameObject, true, _num_buff, _price);
    }

    public void UpgradeDecor(string _num_decor)
    {
        int _num = int.Parse(_num_decor);
        int _price = Config.Upgrades[_num].price[1];

        WUpgradePopup _popup = Instantiate(Resources.Load<WUpgradePopup>("WindowUpgradePopup"));
        _popup.ParentScene = ScreenOffice.Self;
        _popup.Setup(gameObject, false, _num, _price);
    }


    private void UpdateTrophies()
    {
        // Each trophy tests one achievement. TakeTrophy acts only the first time its condition
        // holds.
        TakeTrophy(0, Achievement.IsLevelsWithoutHint(5));
        TakeTrophy(1, Achievement.IsSkipLevels(45));
        TakeTrophy(2, Achievement.IsSkipLevels(90));
        TakeTrophy(3, Achievement.IsPerfectLevels(10));
        TakeTrophy(4, Achievement.IsLevelsWithoutHint(30));
        TakeTrophy(5, Achievement.IsCoins());
        TakeTrophy(6, Achievement.IsStars());
        TakeTrophy(7, Achievement.IsPerfectLevels(40));
        TakeTrophy(8, Achievement.IsLevelsWithoutHint(55));
        TakeTrophy(9, Achievement.IsUpBuffs());
        TakeTrophy(10, Achievement.IsUpDecor());
        TakeTrophy(11, Achievement.IsPerfectLevels(70));

        // Progress text is set for trophies with a counter. Trophies 9 and 10 get none.
        Trophies[0].SetCount(Achievement.GetHintsString(5));
        Trophies[1].SetCount(Achievement.GetSkipString(45));
        Trophies[2].SetCount(Achievement.GetSkipString(90));
        Trophies[3].SetCount(Achievement.GetPerfectString(10));
        Trophies[4].SetCount(Achievement.GetHintsString(30));
        Trophies[5].SetCount(Achievement.GetCoinsString());
        Trophies[6].SetCount(Achievement.GetStarsString());
        Trophies[7].SetCount(Achievement.GetPerfectString(40));
        Trophies[8].SetCount(Achievement.GetHintsString(55));
        Trophies[11].SetCount(Achievement.GetPerfectString(70));
    }

    private int TakeTrophy(int _id, bool _condition)
    {
        // Returns 0 when the condition fails or the trophy is already taken, so the opening and
        // its effects happen once per trophy.
        if (!_condition || Reg.Trophies[_id] != 0) return 0;

        Reg.Trophies[_id] = 1;
        Trophies[_id].Open(true);

        ParticlesFire(Trophies[_id].GetComponent<Renderer>());

        // Returns 1 when the trophy lies on the same side of y=0 as the sign of
        // Reg.ScrollPosition. && binds tighter than || here.
        if (Reg.ScrollPosition < 0f && Trophies[_id].transform.localPosition.y < 0f || Reg.ScrollPosition > 0f && Trophies[_id].transform.localPosition.y > 0f) return 1;
        else return 0;
    }

    private void SetTrophies()
    {
        // Reopens trophies taken earlier with false passed to Open. Reg.Trophies must be at least
        // as long as Trophies.
        for (int i = 0; i < Trophies.Length; i++)
            if (Reg.Trophies[i] == 1) Trophies[i].Open(false);
    }

    public int GetUpDecorsCount()
    {
        int _count = 0;

        // Adds up the owned flags after the buff section, which gives the number of owned decor
        // items.
        for (int i = NumBuffs; i < Reg.Upgrades.Length; i++) _count += Reg.Upgrades[i];
        return _count;
    }

    public int GetUpBuffsCount()
    {
        int _count = 0;

        // Adds up levels, not buffs, so two buffs at level 2 give 4.
        for (int j = 0; j < NumBuffs; j++) _count += Reg.Upgrades[j];
        return _count;
    }

    public void SetTrophiesInteractive()
    {
        foreach (Trophy _tr in Trophies) _tr.Lock(Reg.ScrollUp);
    }

    private void ParticlesFire(Renderer _obj)
    {
        // A ring effect is parented to the target and drawn two sorting orders above it. It is
        // destroyed after ten times its duration.
        ParticleSystem _particles = Instantiate(Resources.Load<ParticleSystem>("ParticlesRing"), _obj.transform.position, new Quaternion(), _obj.transform);
        _particles.GetComponent<Renderer>().sortingOrder = _obj.sortingOrder + 2;
        Destroy(_particles.gameObject, _particles.main.duration * 10);

        // A copy of the Award template is placed in the template's parent. It spins half a turn,
        // fades up to 0.4 and back down, and is destroyed after 1 s.
        GameObject _award = Instantiate(Award, Award.transform.parent);

        Tween.SetAlpha(_award, 0f);
        Tween.rotate(_award, Vector3.forward, -180f, 1f, 0f, LeanTweenType.linear, LeanTweenType.once);
        Tween.alphaBrute(_award, 0f, 0.4f, 0.5f, 0f, LeanTweenType.linear, LeanTweenType.once);
        Tween.alphaBrute(_award, 0.4f, 0f, 0.5f, 0.5f, LeanTweenType.linear, LeanTweenType.once);

        _award.transform.position = _obj.transform.position;
        Destroy(_award, 1f);
    }

    private void OnCheater()
    {
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.KeypadPlus))
                {
                    // Shift+Ctrl+keypad plus adds 10000 coins, and any amount of 89000 or more
                    // becomes 99000. Keypad minus removes 10000, with a floor of 0.
                    Reg.Coins.x = (Reg.Coins.x < 89000f) ? Reg.Coins.x + 10000f : 99000f;
                    UpdateAll();
                }
                else if (Input.GetKeyDown(KeyCode.KeypadMinus))
                {
                    Reg.Coins.x = (Reg.Coins.x > 10000f) ? Reg.Coins.x - 10000f : 0f;
                    UpdateAll();
                }
            }
        }
    }

    public void Update()
    {
        OnUpdate();
    }
    

    public static bool IsUpgradeBuffs()
    {
        bool _result = false;

        // Being static, this method treats the first five upgrades as buffs regardless of
        // NumBuffs. A price of zero counts as not for sale.
        for (int i = 0; i < 5; i++)
        {
            // For a maxed buff the index stays at its current level, which keeps the lookup in
            // range. The level check below still rejects it.
            int _n = (Reg.Upgrades[i] < NumBuffUpgrades) ? Reg.Upgrades[i] + 1 : Reg.Upgrades[i];
            int _price = Config.Upgrades[i].price[_n];
            if (_price != 0 && _price <= Reg.Coins.x && Reg.Upgrades[i] < NumBuffUpgrades) _result = true;
        }

        return _result;
    }

    public static bool IsUpgradeDecor()
    {
        bool _result = false;

        // Decor entries begin at index 5 here. The result is true if any unowned decor with a
        // nonzero price fits within Reg.Coins.x.
        for (int i = 5; i < Config.Upgrades.Length; i++)
        {
            int _price = Config.Upgrades[i].price[1];
            if (_price != 0 && _price <= Reg.Coins.x && Reg.Upgrades[i] == 0) _result = true;
        }

        return _result;
    }
}
