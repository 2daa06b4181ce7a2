/*
 * Builds the chapter map from Config's TMX data by cloning Dummy sprites for ground tiles, road
 * tiles and map objects, and keeps the typed objects as one camera focus per chapter. Each chapter
 * holds ChapterFrames levels, so the chapter index is (LevelMax - 1) / ChapterFrames. The level
 * frames, slider points and mission panels are built once and refilled by ShiftCamera. Moving
 * between chapters tweens the camera, guarded by IsShift. Opening a level zooms in and tints the
 * map; returning zooms out, reveals new stars and may open a mission dialog, an item reward or the
 * next chapter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScreenMapTiles : ScreenBase {
    [SerializeField] private Camera CameraZoom;
    [SerializeField] private GameObject PanelTop, PanelBottom, PanelLeft;
    [SerializeField] private SpriteButtonFrameMap FrameLevel;
    [SerializeField] private PanelMission Mission;
    [SerializeField] private SpriteButton ArrowLeft, ArrowRight;
    [SerializeField] private TextMesh Bank, Title;
    [SerializeField] private GameObject SliderLine;
    [SerializeField] private ButtonPoint SliderPoint;
    [SerializeField] private GameObject SliderCurr;
    [SerializeField] private SpriteRenderer Dummy;
    [SerializeField] private SpriteButtonMulti[] SwitchButtons;
    [SerializeField] private ItemCase Item;

    /// <summary>
    /// Levels per chapter; with 6, LevelMax 7 falls into chapter index 1.
    /// </summary>
    private static int ChapterFrames = 6;
    /// <summary>
    /// Mission panels available per chapter.
    /// </summary>
    private static int ChapterMissions = 4;
    
    /// <summary>
    /// Index of the shown chapter into ChapterObj and Points; Config chapter numbers are this plus
    /// one.
    /// </summary>
    private int ChapterObjIndex;
    /// <summary>
    /// Chapter focus objects, sorted by type, one per chapter.
    /// </summary>
    private List<ImportedObject> ChapterObj = new List<ImportedObject>(); 
    private List<ButtonPoint> Points = new List<ButtonPoint>();
    private List<SpriteButtonFrameMap> Frames = new List<SpriteButtonFrameMap>();
    private List<PanelMission> Missions = new List<PanelMission>();
    /// <summary>
    /// True while a camera shift tween runs; further shifts are ignored until it clears.
    /// </summary>
    private bool IsShift;
    /// <summary>
    /// Star counts per frame, taken on ZoomIn and compared on ZoomOut to find the level just
    /// improved.
    /// </summary>
    private int[] Stars = new int[ChapterFrames];
    /// <summary>
    /// Per-frame hook run by Update; starts empty.
    /// </summary>
    private System.Action OnUpdate = () => {};
    [HideInInspector] public static ScreenMapTiles Self;
    [HideInInspector] public bool Cheater;

    protected override void Start(){
        Self = this;
        Reg.PreCaching("ScreenMapTiles");
        Reg.IsFree = false;

        // Order matters: CreateMap fills ChapterObj, which InitLevelFrames needs for the slider
        // points, and ShiftCamera uses the frames, points and missions.
        LoadChapters();
        CreateMap();
        InitLevelFrames();
        InitMissions();
        // The index starts at 0, so this offset lands on the chapter of the highest reached level
        // without tweening.
        ShiftCamera((Reg.LevelMax - 1) / ChapterFrames, true);
        SetBank(Reg.Coins.x);
        SetAttn();
        base.Start();
        IsDialog(true);
        // A player named "Cheater" gets the key check that lets the arrows enter locked chapters.
        if (Reg.PlayerName == "Cheater") {
            OnUpdate += OnCheater;
        }
    }

    private void LoadChapters(){
        Config.ReadChapter();
    }

    private void CreateMap(){
        Config.ReadMapTmx();
        // Tile size comes from the first image; ground and road positions are in tile units scaled
        // by it.
        float width = Config.MapImages[0].width;       // ширина тайла
        float height = Config.MapImages[0].height;     // высота тайла
        float x = 0;
        float y = 0;

        // посадить землю
        string folder = Config.MapImages[0].path.Split('/')[1]; 
        foreach (ImportedObject g in Config.Grounds) {
            SpriteRenderer d = Instantiate(Dummy, Dummy.transform.parent);
            // Ground and roads use different offsets into the same grid before scaling by tile
            // size.
            y = (g.y - 1) / 2;
            x = g.x + 1.5f + g.y % 2 / 2;
            d.transform.position = Reg.UnityPos(x * width, y * height);
            d.sprite = GetMapSprite(folder + g.type);
            d.name = "ground " + g.x + "." + g.y;
        }
        // посадить дорогу
        folder = Config.MapImages[1].path.Split('/')[1]; 
        foreach (ImportedObject r in Config.Roads) {
            SpriteRenderer d = Instantiate(Dummy, Dummy.transform.parent);
            y = (r.y + 1) / 2;
            x = r.x + 0.5f + r.y % 2 / 2;
            d.transform.position = Reg.UnityPos(x * width, y * height);
            d.sprite = GetMapSprite(folder + "_" + r.type);
            d.name = "road " + r.x + "." + r.y;
            // Roads draw one sorting order above the ground.
            d.sortingOrder = Dummy.sortingOrder + 1;
        }
        
        // посадить объекты
        for (int i = 0; i < Config.MapObjects.Count; i++) {
            ImportedObject o = Config.MapObjects[i];
            SpriteRenderer d = Instantiate(Dummy, Dummy.transform.parent);
            // Half the object size is added on x and subtracted on y to place the sprite centre.
            d.transform.position = Reg.UnityPos(o.x + o.width/2, o.y - o.height/2);
            // Sorting grows with y in steps of 40: y 400 gives order 10.
            d.sortingOrder = (int)(o.y/40);
            // The image is picked by the object id minus 9.
            d.sprite = GetMapSprite(Config.MapImages[o.id - 9].path.Split('/')[1]);
            d.name = "object " + o.x + "." + o.y;
            // Only objects with a non-zero type become chapter focus points, renamed to their TMX
            // name.
            if (o.type != 0) {
                d.name = o.name;
                o.obj = d.gameObject;
                ChapterObj.Add(o);
            }
        }

        // сортировать по типу
        ChapterObj.Sort((o1, o2) => o1.type.CompareTo(o2.type));
        // вычислить целевые координаты сфокусированных объектов
        for (int i = 0; i < ChapterObj.Count; i++) {
            int num;
            if (int.TryParse(ChapterObj[i].name, out num) && num > 0) {
                for (int j = 0; j < ChapterObj.Count; j++) {
                    if (ChapterObj[j].type == num) {
                        ImportedObject o = ChapterObj[i];
                        o.obj.SetActive(false);
                        o.obj = ChapterObj[j].obj;
                        // The changed copy is written back into the list.
                        ChapterObj[i] = o;
                        break;
                    }
                }
            }
        }
    }

    private Sprite GetMapSprite(string _name){
        // Returns null when the name is not among the cached map sprites.
        int num = Reg.CachedMapNames.IndexOf(_name);
        if (num == -1) {
            return null;
        }
        return Reg.CachedMap[num];
    }
    
    private void InitLevelFrames(){
        for (int i = 0; i < ChapterFrames; i++) {
            // The serialized frame is reused as the first frame; the rest are clones under the
            // same parent.
            SpriteButtonFrameMap fm = (i == 0) ? FrameLevel : Instantiate(FrameLevel, FrameLevel.transform.parent);
            Vector3 v = fm.transform.localPosition;
            // Frames sit 1.5 apart, from -3.75 to 3.75.
            fm.transform.localPosition = new Vector3(-3.75f + i*1.5f, v.y, v.z);
            Frames.Add(fm);
        }
        SliderLine.transform.localScale = new Vector3(26, 1, 1);
        // Points are spread over 8.32 units centred on zero; with 5 chapters dx is 2.08, giving
        // positions from -4.16 to 4.16.
        float dx = 8.32f/(ChapterObj.Count - 1);
        for (int i = 0; i < ChapterObj.Count; i++) {
            ButtonPoint bp = (i == 0) ? SliderPoint : Instantiate(SliderPoint, SliderPoint.transform.parent);
            bp.transform.localPosition = new Vector3(-4.16f + i*dx, SliderPoint.transform.localPosition.y);
            // A point is locked when its chapter lies past the highest reached one: LevelMax 7
            // leaves points 0 and 1 open.
            bp.StartEx(i, (Reg.LevelMax - 1) / ChapterFrames < i);
            Points.Add(bp);
        }
        SliderCurr.transform.localPosition = Points[0].transform.localPosition;
    }

    private void ShowLevelFrames(int _chapter){
        for (int i = 0; i < Frames.Count; i++) {
            // Chapter 2 with six frames shows level indices 12 to 17.
            Frames[i].Set(_chapter * Frames.Count + i);
        }
        int l = _chapter - 1;
        int r = _chapter + 1;
        // Neighbour indices wrap, so the left arrow on the first chapter checks the last point.
        if (l < 0) {
            l = Points.Count - 1;
        }
        if (r >= Points.Count) {
            r = 0;
        }
        // Each arrow's lock state mirrors the neighbouring point, and its callback runs
        // OpenLockedChapter in that direction.
        ArrowLeft.SetLocked(Points[l].IsLocked() ? 1 : 0, () => {
            OpenLockedChapter(-1);
        });
        ArrowRight.SetLocked(Points[r].IsLocked() ? 1 : 0, () => {
            OpenLockedChapter(1);
        });
    }

    private void InitMissions(){
        for (int i = 0; i < ChapterMissions; i++) {
            PanelMission m = (i == 0) ? Mission : Instantiate(Mission, Mission.transform.parent);
            Vector3 v = m.transform.localPosition;
            // Panels stack 0.75 apart, from y 2 down to -0.25.
            m.transform.localPosition = new Vector3(v.x, 2f - i*0.75f, v.z);
            Missions.Add(m);
        }
    }

    private void ShowMissions(int _chapter){
        int count = 0;
        foreach (ImportedChapter c in Config.Chapters) {
            // Config chapter numbers are 1-based. Matching entries fill panels in Config order,
            // and the unused panels are hidden.
            if (c.chapter == _chapter + 1) {
                Missions[count].gameObject.SetActive(true);
                Missions[count].StartEx(c);
                count++;
            }
        }
        for (int i = count; i < ChapterMissions; i++) {
            Missions[i].gameObject.SetActive(false);
        }
    }

    private void ShiftLeft(){
        ShiftCamera(-1);
    }

    private void ShiftRight(){
        ShiftCamera(1);
    }

    private void ShiftCamera(int _offset, bool _instant = false){
        // Drops the request while a previous shift is still tweening.
        if (IsShift) {
            return;
        }
        IsShift = true;
        ChapterObjIndex += _offset;
        // Clamped by Reg.SetBetween against the ChapterObj range.
        ChapterObjIndex = Reg.SetBetween(ChapterObjIndex, 0, ChapterObj.Count);
        // The title reads CHAPTER_0, then the 1-based number, then that chapter's own string.
        Title.text = Loc.GetString("CHAPTER_0") + " " + (ChapterObjIndex + 1).ToString() + ": " + Loc.GetString("CHAPTER_" + (ChapterObjIndex + 1).ToString());
        ShowLevelFrames(ChapterObjIndex);
        ShowMissions(ChapterObjIndex);
        if (_instant) {
            // The camera rests 0.75 below the focus object.
            CameraZoom.transform.position = ChapterObj[ChapterObjIndex].obj.transform.position + new Vector3(0, -0.75f, CameraZoom.transform.position.z);
            SliderCurr.transform.position = Points[ChapterObjIndex].transform.position;
            IsShift = false;
        } else {
            CamSrc = CameraZoom.transform.position;
            CamDst = ChapterObj[ChapterObjIndex].obj.transform.position + new Vector3(0, -0.75f, CameraZoom.transform.position.z);
            // ShiftActions moves the camera on each tween step, and ShiftComplete clears IsShift.
            Tween.value(0f, 1f, Reg.ScrollDuration, LeanTweenType.easeInOutSine, ShiftActions, ShiftComplete);
        }
    }

    private Vector3 CamPos, CamSrc, CamDst;

    private void ShiftActions(float _value) {
        CamPos = CamSrc + (CamDst - CamSrc)*_value;
        CamPos.z = CameraZoom.transform.position.z;
        CameraZoom.transform.position = CamPos;
        // The slider closes half the remaining gap, scaled by the tween value, on each step rather
        // than interpolating from a fixed start.
        SliderCurr.transform.position += (Points[ChapterObjIndex].transform.position - SliderCurr.transform.position)*_value*0.5f;
    }

    private void ShiftComplete() {
        IsShift = false;
    }

    protected void Close(){
        BackToScene("ScreenMain");
    }

    private void SetCameraZoom(float _value){
        CameraZoom.orthographicSize = _value;
    }

    private void PanelsHide(){
        // Slides the panels out, then counts the bank up to the new coin total.
        Tween.value(0f, 1f, 1f, LeanTweenType.easeInOutSine, ZoomPanels).setOnComplete(UpdateBank);
    }

    private void ZoomIn(){
        // Stars are recorded here, before the level runs, for comparison in ZoomOut.
        Tween.value(0f, 1f, 1f, LeanTweenType.easeInOutSine, ZoomActions, ZoomInComplete);
        for (int i = 0; i < Frames.Count; i++) {
            Stars[i] = Achievement.GetLevelData(Frames[i].GetLevelNum()).stars;
        }
    }

    private void ZoomOut(bool _zoom_camera = true, bool _zoom_panels = true, bool _show_level_frames = true, bool _show_stars = true){
        CameraZoom.gameObject.SetActive(true);
        PanelTop.SetActive(true);
        PanelBottom.SetActive(true);
        PanelLeft.SetActive(true);
        // Tweens camera and panels together, the camera only, or the panels only; the bank update
        // follows any panel tween.
        if (_zoom_camera && _zoom_panels) {
            Tween.value(1f, 0f, 1f, LeanTweenType.easeInOutSine, ZoomActions).setOnComplete(UpdateBank);
        } else 
        if (_zoom_camera) {
            Tween.value(1f, 0f, 1f, LeanTweenType.easeInOutSine, ZoomCamera);
        } else {
            Tween.value(1f, 0f, 1f, LeanTweenType.easeInOutSine, ZoomPanels).setOnComplete(UpdateBank);
        }
        if (_show_level_frames) {
            ShowLevelFrames(ChapterObjIndex);
            if (_show_stars) {
                for (int i = 0; i < Frames.Count; i++) {
                    // The first frame whose star count changed shows its stars. On the chapter's
                    // last frame, the colliders are turned off and OpenNextChapter is passed to
                    // ShowStars.
                    if (Stars[i] != Achievement.GetLevelData(Frames[i].GetLevelNum()).stars) {
                        if (i < Frames.Count - 1) {
                            Frames[i].ShowStars();
                        } else {
                            SetColliders(false);
                            Frames[i].ShowStars(OpenNextChapter);
                        }
                        break;
                    }
                }
            }
        }
        ShowMissions(ChapterObjIndex);
        // ShowHelp(3, 0.5f) from the base class.
        StartCoroutine(ShowHelp(3, 0.5f));
    }

    private void ZoomActions(float _value) {
        ZoomCamera(_value);
        ZoomPanels(_value);  
    }

    private void ZoomCamera(float _value){
        // Value 0 gives size 6 and a view 0.75 below the focus object; value 1 gives size 3.5
        // centred on it.
        CameraZoom.orthographicSize = 6f - 2.5f*_value;
        CameraZoom.transform.position = ChapterObj[ChapterObjIndex].obj.transform.position + new Vector3(0, 0.75f*(_value - 1f), CameraZoom.transform.position.z);
        // Child sprites darken to half brightness at full zoom; value 0.5 gives 0.75 grey.
        float k = 1f - _value*0.5f;
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>()) {
            sr.color = new Color(k, k, k, 1f);
        }
    }

    private void ZoomPanels(float _value){
        // At 1 the panels sit 2.75 up, 2.75 down and 3.75 left; at 0 they return to the origin.
        PanelTop.transform.position = Vector3.up*2.75f*_value;
        PanelBottom.transform.position = Vector3.down*2.75f*_value;
        PanelLeft.transform.position = Vector3.left*3.75f*_value;
    }

    private void ZoomInComplete() {
        // The left panel stays active.
        PanelTop.SetActive(false);
        PanelBottom.SetActive(false);
    }

    public void AfterLevel() {
        Activate(false);
        CameraZoom.gameObject.SetActive(true);
        // When a dialog opens, the panels and level frames are left to the dialog's close
        // callback.
        bool hide = !IsDialog(false);
        ZoomOut(_zoom_panels:hide, _show_level_frames:hide);
        SetAttn();
    }

    public bool IsDialog(bool _panels_hide){
        foreach (ImportedChapter m in Config.Chapters) {
            // Matches an unrecorded mission for the highest reached level in the shown chapter.
            if (m.level == Reg.LevelMax && m.chapter == (ChapterObjIndex + 1) && Reg.Missions.IndexOf(m.id) == -1) {
                Reg.Missions.Add(m.id);        // очки зачислены, диалогов больше не показывать
                // A mission without a dialog is still recorded and the loop moves on, but the game
                // is saved only on the dialog path.
                if (m.dialog != 0) {
                    OpenDialog(m, _panels_hide, true);
                    Reg.SaveGame();
                    return true;
                }
            }
        }
        return false;
    }

    public void OpenDialog(ImportedChapter _mission, bool _panels_hide, bool _show_stars){
        if (_panels_hide) {
            PanelsHide();
        }
        // track06 plays while the dialog is open; PlayTracks resumes the music after it closes.
        PlayTrack("track06");      // dialog_music
        WDialog window = Instantiate(Resources.Load<WDialog>("WindowDialog"));
        window.StartEx(_mission.dialog, () => {
            // The camera stays put while the panels and frames come back, then the mission item is
            // granted.
            ZoomOut(false, true, true, _show_stars);
            AddItem(_mission.additem);
            PlayTracks();
        });
    }

    public void AddItem(int _item){
        // Item 0 is skipped, and so is any item already held.
        if (_item != 0 && Reg.Items.IndexOf(_item) == -1) {
            Reg.PlaySound("snd_token");
            SwitchButtons[1].SetAttn(true);
            Reg.Items.Add(_item);
            Item.StartEx(_item);
            if (_item == 11) {
                // Item 11 opens the TO_BE window a second later; Invoke finds ToBeContinued by
                // name.
                Invoke("ToBeContinued", 1f);
            }
        }
    }

    public void ToBeContinued() {
        WInfo window = Instantiate(Resources.Load<WInfo>("WindowInfo"));
        window.Text = Loc.GetString("TO_BE");
        window.ParentScene = this;
    }

    public void OpenOffice() {
        // Set before ForwardToScene, unlike OpenLevel, which clears it.
        UnloadAfterForward = true;
        ScreenOffice.IsFree = false;
        ForwardToScene("ScreenOffice");
    }

    public void OpenCase() {
        WCase window = Instantiate(Resources.Load<WCase>("WindowCase"));
        window.ParentScene = this;
    }

    public void OpenLockedLevel() {
        WInfo window = Instantiate(Resources.Load<WInfo>("WindowInfo"));
        window.Text = Loc.GetString("LEVEL_LOCKED");
        window.ParentScene = this;
    }

    public void OpenLockedChapter(int _dest = 1) {
        // Cheater is true only while Shift and Ctrl are held, and then the arrow moves into the
        // locked chapter.
        if (Cheater) {
            if (_dest > 0) {
                ShiftRight();
            } else {
                ShiftLeft();
            }
        } else {
            WInfo window = Instantiate(Resources.Load<WInfo>("WindowInfo"));
            window.Text = Loc.GetString("CHAPTER_LOCKED");
            window.ParentScene = this;
        }
    }

    public void OpenLevel(){
        UnloadAfterForward = false;
        ForwardToScene("ScreenMosaics");
        ZoomIn();
    }

    private void OpenNextChapter(){
        // Unlocks the point of the chapter holding LevelMax, then tweens to it: LevelMax 13 with
        // six frames unlocks point 2.
        if (Reg.LevelMax <= Reg.LevelsTotal) {
            Points[Reg.LevelMax / ChapterFrames].SetLock(false);
            ShiftCamera(1, false);
        }
        IsDialog(true);
        // Re-enables the colliders turned off in ZoomOut.
        SetColliders(true);
    }

    private void SetBank(float _value){
        if (Bank != null) {
            Bank.text = ((int)_value).ToString();
        }
    }

    private void UpdateBank(){
        // Coins.y is the shown value and Coins.x the real one; the label counts between them once,
        // then y is synced.
        if (Reg.Coins.y != Reg.Coins.x) {
            Reg.PlaySound("snd_coins");
            Tween.value(Reg.Coins.y, Reg.Coins.x, 1f, LeanTweenType.easeInOutSine, SetBank);
            Reg.Coins.y = Reg.Coins.x;
        }
    }

    private void SetAttn(){
        // The shop button is flagged when a buff or decor upgrade is available, and the item flag
        // is cleared.
        SwitchButtons[0].SetAttn(InSceneShop.IsUpgradeBuffs() || InSceneShop.IsUpgradeDecor());
        SwitchButtons[1].SetAttn(false);
    }

    public void MoveCamera(int _chapter) {
        ChapterObjIndex = _chapter;
        // Offset 0 refreshes the title, frames and missions for an index set directly.
        ShiftCamera(0);
    }

    private void OnCheater() {
        // Reset every frame, so Cheater holds only while both modifier keys are down.
        Cheater = false;
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
                Cheater = true;
            }
        }
    }

    public void Update() {
        OnUpdate();
    }
}
