/*
 * Base behaviour for an additively loaded scene: it fades its own renderers, switches its 2D
 * colliders, plays music and moves to other scenes. Start activates the scene and calls Show. Show
 * collects every active renderer and collider in the scene, disabling the colliders, blends alpha
 * from 0 to 1, and in AfterShow turns the colliders back on. Leaving saves the game, disables the
 * event system, loads the next scene additively, then either hides this scene or unloads it. Fade
 * dims the scene for overlays and backs up the groups so a nested dim can be undone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class ScreenBase : MonoBehaviour
{
    protected SpriteRenderer BackImage;
    [SerializeField] protected string[] MusicTracks;
    protected EventSystem ES;

    /// <summary>
    /// Depth of nested Fade calls. Fading in adds one and fading out takes one away.
    /// </summary>
    protected int FadeCount;

    /// <summary>
    /// Original colors, aligned by index with ShowGroup, that FadeIteration multiplies.
    /// </summary>
    protected List<Color> ColorList;
    protected List<Renderer> ShowGroup;
    protected List<Collider2D> ColliderGroup;
    protected List<Text> ShowGroupUITexts;

    /// <summary>
    /// Copies of the groups taken when a second fade stacks on the first. They are restored when
    /// the count drops back to 1.
    /// </summary>
    protected List<Color> BackColorList;
    protected List<Renderer> BackShowGroup;
    protected List<Collider2D> BackColliderGroup;

    [SerializeField] protected bool BlendOnShow = true;
    [SerializeField] protected bool BlendOnHide = true;
    [SerializeField] protected bool UnloadAfterForward = true;
    /// <summary>
    /// Read from Reg.BlendDuration when the component is created.
    /// </summary>
    protected float BlendDuration = Reg.BlendDuration;

    protected virtual void Start()
    {
        Activate(
            
            _onload: true
            );
        Show();
    }

    public void Show()
    {

        // Collecting also disables every collider, so input stays off until AfterShow.
        FillShowGroup();

        if (BlendOnShow)
            LeanTween.value(gameObject, 0f, 1f, BlendDuration).setEaseInOutSine()
                    .setOnUpdate(SetAlpha)
                    .setOnComplete(AfterShow);
        else
            Invoke("AfterShow", BlendDuration);
    }

    public void Hide()
    {
        if (BlendOnHide)
        {
            // Particle systems and their children are stopped, so no new particles appear during
            // the fade.
            if (ShowGroup != null)
                foreach (Renderer _ren in ShowGroup)
                    if (_ren != null && _ren.GetComponent<ParticleSystem>() != null)
                        _ren.GetComponent<ParticleSystem>().Stop(true);

            LeanTween.value(gameObject, 1f, 0f, BlendDuration).setEaseInOutSine()
                    .setOnUpdate(SetAlpha)
                    .setOnComplete(Unload);
        }
        else
            Invoke("Unload", BlendDuration);
    }

    public void ChangeColorInShowGroup(Renderer _ren, Color _color)
    {
        // Changes the stored color that later fades use. Renderers not in the group are ignored.
        if (_ren != null && ShowGroup != null && ColorList != null && ShowGroup.IndexOf(_ren) != -1)
            ColorList[ShowGroup.IndexOf(_ren)] = _color;
    }

    protected virtual void AfterShow()
    {
        // Records this scene as the previous one once it is fully shown.
        Reg.ScenePrev = gameObject.scene.name;
        SetColliders(true);
        System.GC.Collect();
    }

    protected void AfterForward()
    {
        if (UnloadAfterForward) Unload();
    }

    protected void Activate(bool _onload)
    {
        SceneManager.SetActiveScene(gameObject.scene);
        // The first activation caches the current EventSystem. Later activations reuse that cached
        // system and switch the colliders back on.
        if (_onload) ES = EventSystem.current;
        else SetColliders(true);
        ES.enabled = true;
        PlayTracks();
    }

    protected void PlayTracks()
    {
        if (Reg.AudioMusic != null && MusicTracks.Length > 0)
            Reg.AudioMusic.GetComponent<AudioManager>().PlayMusicArray(MusicTracks);
    }

    protected void PlayTrack(string _track)
    {
        if (Reg.AudioMusic != null)
            Reg.AudioMusic.GetComponent<AudioManager>().PlayTrack(_track);
    }

    protected void Unload()
    {
        SceneManager.UnloadSceneAsync(gameObject.scene.name);
    }

    protected void ForwardToScene(string _scene_name)
    {
        // Forwarding keeps this scene visible. It is unloaded BlendDuration after the new scene
        // finishes loading, and only if UnloadAfterForward is set.
        StartCoroutine(OnLeavingScene(_scene_name, () => { Invoke("AfterForward", BlendDuration); }));
    }

    protected void BackToScene(string _scene_name)
    {
        StartCoroutine(OnLeavingScene(_scene_name, Hide));
    }

    protected void CloseScene()
    {
        StartCoroutine(OnLeavingScene(null, Hide));
    }

    private IEnumerator OnLeavingScene(string _scene_name, Action _fin)
    {
        // Rebuilding the groups also disables this scene's colliders before the switch.
        FillShowGroup();
        Reg.SaveGame();

        // Input stays off while loading, until a scene's Activate turns its event system back on.
        if (EventSystem.current != null) EventSystem.current.enabled = false;

        if (_scene_name != null)
        {
            AsyncOperation async_loading = SceneManager.LoadSceneAsync(_scene_name, LoadSceneMode.Additive);
            while (!async_loading.isDone) yield return null;
        }

        _fin();
    }

    protected virtual void SetAlpha(float _alpha)
    {
        foreach (Renderer _ren in ShowGroup)
        {
            if (_ren == null) continue;

            if (_ren.GetComponent<SpriteRenderer>() != null) Tween.SetAlpha(_ren.gameObject, _alpha);
            else if (_ren.GetComponent<TextMesh>() != null) Tween.SetAlphaText(_ren.gameObject, _alpha);

            if (_ren.GetComponent<ParticleSystem>() != null)
            {
                ParticleSystem _part = _ren.GetComponent<ParticleSystem>();
                // Reads at most 100 live particles per system.
                ParticleSystem.Particle[] _particles = new ParticleSystem.Particle[100];
                int _count = _part.GetParticles(_particles);

                for (int i = 0; i < _count; i++)
                {
                    // The alpha is clamped to 0..1 and scaled to a byte, so 0.5 becomes 127.
                    _particles[i].startColor = new Color32(_particles[i].startColor.r, _particles[i].startColor.g, _particles[i].startColor.b, (byte)(Mathf.Clamp01(_alpha) * 255f));
                }

                _part.SetParticles(_particles, _count);
            }
        }

        // Applies only when ShowGroupUITexts has been assigned, since FillShowGroup does not fill
        // it.
        if (ShowGroupUITexts != null)
            foreach (Text _txt in ShowGroupUITexts)
                _txt.color = new Color(_txt.color.r, _txt.color.g, _txt.color.b, _alpha);
    }

    protected virtual void FillShowGroup()
    {
        ShowGroup = new List<Renderer>();
        ColliderGroup = new List<Collider2D>();
        List<Renderer> _render = new List<Renderer>();
        List<Collider2D> _collids = new List<Collider2D>();

        List<GameObject> all_objs = new List<GameObject>();
        gameObject.scene.GetRootGameObjects(all_objs);
        foreach (GameObject _obj in all_objs)
        {
            // Inactive objects are skipped, and only this scene's root hierarchies are searched.
            _obj.GetComponentsInChildren<Renderer>(false, _render);
            ShowGroup.AddRange(_render);
            _obj.GetComponentsInChildren<Collider2D>(false, _collids);
            ColliderGroup.AddRange(_collids);
            foreach (Collider2D _col in _collids) _col.enabled = false;
        }
    }

    protected void SetColliders(bool _active)
    {
        if (ColliderGroup != null)
            foreach (Collider2D _col in ColliderGroup) _col.enabled = _active;
    }

    public void SaveFade()
    {
        // GetRange(0, Count) makes new lists, so rebuilding the live groups later leaves these
        // backups intact.
        BackColorList = ColorList.GetRange(0, ColorList.Count);
        BackShowGroup = ShowGroup.GetRange(0, ShowGroup.Count);
        BackColliderGroup = ColliderGroup.GetRange(0, ColliderGroup.Count);
    }

    public void LoadFade()
    {
        // Colliders are restored separately in Fade, before the brightening tween starts.
        ColorList = BackColorList;
        ShowGroup = BackShowGroup;
    }

    public void Fade(bool _in)
    {
        // Worked trace: the first fade in sets the count to 1, collects the groups and colors, and
        // dims from 1 to 0.5. A second fade in sets the count to 2 and backs up the current groups
        // first. Fading out from 2 to 1 enables the current colliders, swaps in the backed-up
        // colliders and disables them. When the tween ends it restores the backed-up colors and
        // renderers.
        FadeCount = (_in) ? FadeCount + 1 : FadeCount - 1;

        // Brightness runs from 1 to 0.5 when dimming and from 0.5 to 1 when undimming.
        float _b = (_in) ? 1.0f : 0.5f;
        float _e = (_in) ? 0.5f : 1.0f;

        if (_in)
        {
            if (FadeCount == 2) SaveFade();

            FillShowGroup();
            CreateColorList();
        }
        else
        {
            SetColliders(true);
            if (FadeCount == 1)
            {
                ColliderGroup = BackColliderGroup;
                SetColliders(false);
            }
        }

        LeanTween.value(gameObject, _b, _e, 0.3f).setEaseInOutSine()
                      .setOnUpdate(FadeIteration)
                      .setOnComplete(() => { if (FadeCount == 1 && !_in) LoadFade(); });
    }

    protected void CreateColorList()
    {
        ColorList = new List<Color>();
        foreach (Renderer _ren in ShowGroup)
        {
            // A null renderer still gets a color, so ColorList stays aligned by index with
            // ShowGroup.
            if (_ren == null)
            {
                ColorList.Add(Color.white);
                continue;
            }

            if (_ren.GetComponent<SpriteRenderer>() != null) ColorList.Add(_ren.GetComponent<SpriteRenderer>().color);
            else if (_ren.GetComponent<TextMesh>() != null) ColorList.Add(_ren.GetComponent<TextMesh>().color);
            else ColorList.Add(Color.white);
        }
    }

    protected void FadeIteration(float _koeff)
    {
        // A gray of _koeff with alpha 1 scales only RGB. At 0.5, a white sprite becomes mid gray.
        Color _fade_color = new Color(_koeff, _koeff, _koeff, 1f);

        for (int i = 0; i < ShowGroup.Count; i++)
        {
            Renderer _ren = ShowGroup[i];
            if (_ren == null) continue;

            SpriteRenderer _sr = _ren.GetComponent<SpriteRenderer>();
            TextMesh _tm = _ren.GetComponent<TextMesh>();

            if (_sr != null) _sr.color = ColorList[i] * _fade_color;
            else if (_tm != null) _tm.color = ColorList[i] * _fade_color;
            else if (_ren.GetComponent<ParticleSystem>() != null)
            {
                ParticleSystem _part = _ren.GetComponent<ParticleSystem>();
                ParticleSystem.MainModule _main = _part.main;
                // Particle systems get alpha set to _koeff instead of darkened RGB, both for new
                // particles and for live ones.
                _main.startColor = new Color(_main.startColor.color.r, _main.startColor.color.g, _main.startColor.color.b, _koeff);
                ParticleSystem.Particle[] _particles = new ParticleSystem.Particle[_main.maxParticles];
                int _count = _part.GetParticles(_particles);

                for (int j = 0; j < _count; j++)
                {
                    _particles[j].startColor = new Color32(_particles[j].startColor.r, _particles[j].startColor.g, _particles[j].startColor.b, (byte)(Mathf.Clamp01(_koeff) * 255f));
                }

                _part.SetParticles(_particles, _count);
            }
        }
    }

    public IEnumerator ShowHelp(int _page, float _delay)
    {
        yield return new WaitForSeconds(_delay);

        // Each help page is shown only once, because the page is recorded before its window opens.
        if (Reg.Help.IndexOf(_page) == -1)
        {
            Reg.Help.Add(_page);
            Instantiate(Resources.Load<WHelp>("WindowHelp"), transform).StartEx(_page, this);
        }
    }
}
