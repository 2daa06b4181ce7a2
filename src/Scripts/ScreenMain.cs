/*
 * Runs the main menu scene. On start it loads the logo from streaming assets, then either greets
 * the current player or opens the WindowEdit window. Each frame it scrolls the sky texture and
 * eases the parallax layers after the mouse. Buttons either switch scenes after setting shared Reg
 * and ScreenOffice state, or spawn window prefabs from Resources with this screen as their parent.
 * Help is the one window that also fades the menu UI out and back in, through a tween over every
 * renderer under UIMain.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class ScreenMain : ScreenBase {
    [SerializeField] private TextMesh WelcomePlayer;
    [SerializeField] private GameObject[] GroupParallax;
    [SerializeField] private float SpeedParallax;

    private GameObject member;
    private Renderer[] UIMain;
    /// <summary>
    /// Static handle set in Start; each new instance overwrites it.
    /// </summary>
    public static  ScreenMain Self = null;
    /// <summary>
    /// Sky texture scroll position, kept in the range 0 to 1.
    /// </summary>
    private float offset;
    private Renderer sky;

    protected override void Start(){
        Self = this;
        // The name is cleared before UpdatePlayer asks Reg for the current player's data.
        Reg.PlayerName = null;
        Reg.PreCaching("Main");
        SetLogo();
        base.Start();
        // The sky is the first Renderer under the first parallax group, so that group must contain
        // one.
        sky = GroupParallax[0].GetComponentInChildren<Renderer>();
        UIMain = GameObject.Find("UIMain").GetComponentsInChildren<Renderer>();
        UpdatePlayer();
    }

    protected override void AfterShow() {
        if (Reg.ScenePrev == "ScreenSplash") {
            // The splash scene is unloaded only when it is the scene just left.
            SceneManager.UnloadSceneAsync(Reg.ScenePrev);
        }
        base.AfterShow();
    }

    private void SetLogo(){
        FileReader fr = new FileReader();
        byte[] bytes = fr.ReadFileBin(Path.Combine(Application.streamingAssetsPath, "loc/logo.png"));
        // The 2x2 size is a placeholder, because LoadImage resizes the texture to the PNG's own
        // size.
        Texture2D texture = new Texture2D(2,2,TextureFormat.ARGB32,false);
        texture.LoadImage(bytes);
        texture.name = "logo";
        SpriteRenderer logo = GameObject.Find("game_logo").GetComponent<SpriteRenderer>();
        if (texture != null && logo != null){
            // Pivot at the centre, 100 pixels per world unit.
            logo.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
        }
    }

    private void UpdateSky(){ 
        // Advances 0.01 per second and wraps: after 50 s the offset is 0.5, and at 100 s it
        // returns to 0.
        offset = (offset + Time.deltaTime*0.01f)%1;
        sky.material.mainTextureOffset = new Vector2(-offset, 0);
    }

    private void UpdateParallax(){
        // Layers follow the mouse only while FadeCount is zero and the pointer is inside the
        // window.
        if (FadeCount == 0) {
            if (Input.mousePosition.x >= 0f && Input.mousePosition.x < Screen.width){
                if (Input.mousePosition.y >= 0f && Input.mousePosition.y < Screen.height) {
                    for (int g = 0; g < GroupParallax.Length; g++) {
                        member = GroupParallax[g];
                        // Each step moves x a tenth of the way toward
                        // -(g+1)*SpeedParallax*mouse.x/13.66, so deeper groups drift further. With
                        // g 0, SpeedParallax 1 and mouse.x 136.6, x goes 0, -1, -1.9 and settles
                        // at -10.
                        member.transform.position = new Vector2(
                            member.transform.position.x - ((g + 1)*SpeedParallax*Input.mousePosition.x/13.66f + member.transform.position.x)/10,
                            member.transform.position.y - ((g + 1)*SpeedParallax*Input.mousePosition.y/7.68f + member.transform.position.y)/10
                        );
                    }
                }
            }
        }
    }

    private void Update(){
        UpdateSky();
        UpdateParallax();
    }

    public void UpdatePlayer(){
        if (Reg.GetCurrentPlayerData()) {
            WelcomePlayer.text = Loc.GetString("WELCOME") + " " + Reg.PlayerName + " !";
        } else {
            WelcomePlayer.text = Loc.GetString("WELCOME") + " !";
            WEdit window = Instantiate(Resources.Load<WEdit>("WindowEdit"));
            window.ParentScene = this;
        }
    }

    public void OpenMap(){
        // The map opens at the highest reached level.
        Reg.LevelCurrent = Reg.LevelMax;
        ForwardToScene("ScreenMap");
    }

    public void OpenFree(){
        Reg.LevelCurrent = 1;
        // ScreenOffice reads this static in its Start to pick free mode.
        ScreenOffice.IsFree = true;
        ForwardToScene("ScreenOffice");
    }

    public void OpenProfiles() {
        WProfiles window = Instantiate(Resources.Load<WProfiles>("WindowProfiles"));
        window.ParentScene = this;
    }

    public void OpenSettings() {
        WSettings window = Instantiate(Resources.Load<WSettings>("WindowSettings"));
        window.ParentScene = this;
    }
    
    public void OpenHelp() {
        WHelp window = Instantiate(Resources.Load<WHelp>("WindowHelp"));
        // The menu fades out over twice BlendDuration and, once the window closes, fades back in
        // over half of it.
        window.StartEx(-1, this);
        window.AfterClose = () => {
            BlendUI(true);
        };
        BlendUI(false);
    }
    
    public void OpenExit() {
        WConfirm window = Instantiate(Resources.Load<WConfirm>("WindowConfirm"));
        window.Text = Loc.GetString("CONFIRM_QUIT");
        window.TargetScene = this.gameObject;
        // Names ApplicationQuit by string, so renaming that method needs this value changed too.
        window.OnOK = "ApplicationQuit";
        window.ParentScene = this;
    }

    public void ApplicationQuit() {
        Application.Quit();
    }

    private void BlendUI(bool _show) {
        if (_show) {
            Tween.value(0f, 1f, Reg.BlendDuration*0.5f, LeanTweenType.easeInOutSine, SetAlphaEx);
        } else {
            Tween.value(1f, 0f, Reg.BlendDuration*2.0f, LeanTweenType.easeInOutSine, SetAlphaEx);
        }
    }

    private void SetAlphaEx(float _alpha){
        // Only sprite and text renderers are faded; other renderers keep their alpha.
        foreach (Renderer r in UIMain) {
            if (r.GetComponent<SpriteRenderer>() != null) {
                Tween.SetAlpha(r.gameObject, _alpha);
            } else if (r.GetComponent<TextMesh>() != null) {
                Tween.SetAlphaText(r.gameObject, _alpha);
            }
        }
    }
}
