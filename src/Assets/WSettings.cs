/*
 * Settings window that reads its controls from Reg on start and writes each change straight back
 * into Reg. Reg.SaveGame runs when the window continues. Turning expert mode on or off does not
 * apply at once. The toggle is reverted, the wanted value is kept in IsExpert, and a confirm
 * dialog calls SetExpert by name on OK. Update keeps the fullscreen toggle in step with
 * Reg.Fullscreen every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

public class WSettings : WBase
{
    [SerializeField] private Slider SliderSound;
    [SerializeField] private Slider SliderMusic;
    [SerializeField] private Toggle ToggleCursor;
    [SerializeField] private Toggle ToggleFullscreen;
    [SerializeField] private Toggle ToggleExpert;

    ToggleGroup[] tg;
    bool IsExpert;

    #region init

    protected override void Start()
    {
        SliderSound.value = Reg.VSound;
        SliderMusic.value = Reg.VMusic;

        ToggleCursor.isOn = Reg.SystemCursor;
        ToggleFullscreen.isOn = Screen.fullScreen;
        ToggleExpert.isOn = Reg.ExpertMode;
        ToggleExpert.onValueChanged.AddListener(OpenExpert);

        // Reg.Tileset stores 1-based values while the toggles are indexed from 0. For example, a
        // Tileset of (2, 3) turns on the second toggle of the first group and the third of the
        // second.
        int tileX = (int)Reg.Tileset.x - 1;
        int tileY = (int)Reg.Tileset.y - 1;

        // The first two ToggleGroups found in children are taken as the X and Y tileset groups, in
        // that order.
        tg = GetComponentsInChildren<ToggleGroup>();

        tg[0].GetComponentsInChildren<Toggle>()[tileX].isOn = true;
        tg[1].GetComponentsInChildren<Toggle>()[tileY].isOn = true;

        labels = new string[] { "SETTINGS", "SOUND_VOLUME", "MUSIC_VOLUME", "SYSTEM_CURSORS"
            , "FULLSCREEN", "EXPERT_MODE", "CREDITS" };

        base.Start();
    }

    #endregion

    #region buttons inst

    public void SetSoundVolume(float _volume)
    { Reg.VSound = _volume; }

    public void SetMusicVolume(float _volume)
    { Reg.VMusic = _volume; }

    public void SetTile(bool _value)
    {
        // Each group's active toggle name is parsed as an int, so those toggles must be named with
        // numbers.
        Reg.Tileset = new Vector2(int.Parse(tg[0].ActiveToggles().FirstOrDefault().name),
            int.Parse(tg[1].ActiveToggles().FirstOrDefault().name));

        // Tiles are refreshed only while a game screen exists.
        if (ScreenGame.Self != null)
            ScreenGame.Self.SetTiles();
    }

    public void SetBack(bool _value)
    { }

    public void SetFullscreen(bool _fs)
    {
        // StartCoroutine runs DelayFullScreen up to its first yield at once, so ChangingFullscreen
        // is already true when Reg.SetFullscreen is called.
        StartCoroutine(DelayFullScreen());
        Reg.SetFullscreen(_fs);
    }

    IEnumerator DelayFullScreen()
    {
        // The flag stays set for two end-of-frame waits after the switch.
        Reg.ChangingFullscreen = true;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Reg.ChangingFullscreen = false;
    }

    public void SetCursor(bool _hardware)
    {
        Reg.SetCursor(_hardware, 0);
    }

    public void SetExpert()
    {
        // Listeners are removed so that setting isOn from code does not call OpenExpert again.
        ToggleExpert.onValueChanged.RemoveAllListeners();
        ToggleExpert.isOn = Reg.ExpertMode = IsExpert;
        ToggleExpert.onValueChanged.AddListener(OpenExpert);
    }

    public void OpenExpert(bool _expert)
    {
        // Remembers the requested mode; it is applied only if the dialog's OK calls SetExpert.
        IsExpert = _expert;

        ToggleExpert.onValueChanged.RemoveAllListeners();
        // Puts the toggle back to the current mode until the change is confirmed.
        ToggleExpert.isOn = Reg.ExpertMode;
        ToggleExpert.onValueChanged.AddListener(OpenExpert);

        // The prefab is loaded as a GameObject and the WConfirm found among its children.
        WConfirm window = (Instantiate(Resources.Load("WindowConfirm")) as GameObject).GetComponentInChildren<WConfirm>();
        // The dialog text describes the mode being switched to.
        window.Text = _expert ? Loc.GetString("DIFF_DESC_EXPERT") : Loc.GetString("DIFF_DESC_NORMAL");
        window.TargetScene = gameObject;
        window.OnOK = "SetExpert";
        window.ParentWindow = gameObject;
    }

    public void OpenCredits()
    {
        WCredits window = Instantiate(Resources.Load<WCredits>("WindowCredits"));
        window.ParentWindow = gameObject;
    }

    #endregion

    private void Update()
    {
        // Fullscreen can change outside this window, so the toggle is resynced whenever it differs
        // from Reg.Fullscreen.
        if (ToggleFullscreen.isOn != Reg.Fullscreen)
            ToggleFullscreen.isOn = Reg.Fullscreen;
    }

    public override void Continue()
    {
        Reg.SaveGame();
        base.Continue();
    }
}
