/*
 * Shared base for the popup windows. Awake gathers the child Text components, then Start runs
 * Init, Open and the scene fade in that order, so a subclass that sets labels, scale values or
 * first_window must do so before calling base.Start. Opening fades a CanvasGroup from 0 to 1 and
 * scales one child Canvas from scaleStart to scaleFin, and buttons stay off until the fade ends.
 * Closing runs the tweens in reverse and, once the fade completes, invokes a method by name on
 * this component, usually Destroy. A ParentWindow is hidden while this window is open and is shown
 * again only on a "Destroy" close.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WBase : MonoBehaviour
{
    [HideInInspector]
    public GameObject ParentWindow;
    [HideInInspector]
    public ScreenBase ParentScene;
    /// <summary>
    /// Keys are paired by position with the child Text components found in Awake; keys beyond the
    /// number of texts are skipped.
    /// </summary>
    public string[] labels;
    protected Button[] buttons;
    protected CanvasGroup cg;
    protected Component window;
    protected Text[] texts;
    protected Action BeforeShow;
    protected Action AfterShow;
    /// <summary>
    /// Id of the running alpha tween, kept so a later show or hide can cancel it.
    /// </summary>
    int tween_alpha;
    /// <summary>
    /// Index into the child Canvas list that picks the Canvas used as the scaled window.
    /// </summary>
    protected int first_window = 1;
    Sprite[] spr_norm;
    Sprite[] spr_dis;
    /// <summary>
    /// Window scale before the open tween and after the close tween; when it equals 1, no scale
    /// tween runs.
    /// </summary>
    protected float scaleStart = 0.9f;
    protected float scaleFin = 1f;

    protected virtual void Awake()
    {
        texts = gameObject.GetComponentsInChildren<Text>();
    }

    protected virtual void Start()
    {
        Init();
        Open();
        FadeParentScene(true);
    }

    protected virtual void Init()
    {
        if (labels != null)
        {
            if (texts != null)
            {
                for (int i = 0; i < labels.Length; i++)
                {
                    if (i < texts.Length)
                    {
                        texts[i].text = Loc.GetString(labels[i]);
                    }
                }
            }
        }

        cg = GetComponentInChildren<CanvasGroup>();
        // The window starts invisible, and ShowWindow fades it in.
        cg.alpha = 0f;
        // Throws if fewer than first_window + 1 Canvas components are found.
        window = GetComponentsInChildren<Canvas>()[first_window];
        window.transform.localScale = new Vector3(scaleStart, scaleStart);
        buttons = GetComponentsInChildren<Button>();

        spr_norm = new Sprite[buttons.Length];
        spr_dis = new Sprite[buttons.Length];

        for (int i = 0; i < spr_norm.Length; i++)
        {
            spr_norm[i] = buttons[i].GetComponent<Image>().sprite;
            spr_dis[i] = buttons[i].spriteState.disabledSprite;
        }
    }

    protected virtual void Open()
    {
        ShowWindow(window.gameObject, cg);
        if (ParentWindow != null)
        {
            ParentWindow.GetComponent<WBase>().HideParent(null);
        }

        // This runs right after the tween starts, so buttons stay disabled until the fade's
        // completion handler turns them back on.
        ButtonsEnable(false);
    }

    public virtual void Continue()
    {
        Close();
    }

    public virtual void Close()
    {
        CloseParam("Destroy");
    }

    public void CloseParam(string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f)
    {
        Reg.PlayButtonClick();

        // The named method is invoked on this component only after the fade-out finishes.
        HideWindow(window.gameObject, cg, delegate
        {
            if (_onClose != null)
            {
                Invoke(_onClose, 0f);
            }
        });

        // Only a "Destroy" close brings the parent back; other close methods leave it hidden.
        if (ParentWindow != null && _onClose == "Destroy")
        {
            ParentWindow.GetComponent<WBase>().ShowParent();
        }

        FadeParentScene(false);
    }

    protected virtual void Destroy()
    {
        // Tweens are cancelled first so that none keeps driving these objects after they are
        // destroyed.
        LeanTween.cancel(window.gameObject);
        LeanTween.cancel(gameObject);
        window.gameObject.SetActive(false);
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    protected void SetAlpha(float _alpha)
    {
        if (cg != null)
        {
            cg.alpha = _alpha;
        }
    }

    protected void SetAlpha(CanvasGroup _cg, float _alpha)
    {
        if (_cg != null)
        {
            _cg.alpha = _alpha;
        }
    }

    /// <summary>
    /// Only interactable buttons are toggled, and only through enabled, so a button a subclass made
    /// non-interactable keeps that state and its look.
    /// </summary>
    protected void ButtonsEnable(bool _enable)
    {
        if (buttons != null)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                Button b = buttons[i];
                if (b != null)
                {
                    if (b.interactable)
                    {
                        b.enabled = _enable;
                    }
                }
            }
        }
    }

    protected void FitText(Text _txt)
    {
        // Shrinks the font one point at a time until the wrapped text fits the rect height.
        while (_txt.preferredHeight > _txt.rectTransform.rect.height)
        {
            _txt.fontSize--;
        }
    }

    void ShowWindow(GameObject _window, CanvasGroup _cg)
    {
        // Scale runs for 1.2 seconds with an elastic ease, while alpha reaches 1 in 0.2 seconds,
        // so buttons come back before the bounce settles.
        float t_scale = 1.2f;        
        float t_alpha = 0.2f;
        _cg.alpha = 0f;

        if (BeforeShow != null)
        {
            BeforeShow();
        }

        Tween.cancel(window.gameObject);
        Tween.cancel(tween_alpha);

            if (scaleStart != 1f)
            {
                LeanTween.scale(window.gameObject, new Vector3(scaleFin, scaleFin), t_scale).setEaseOutElastic();
            }
            tween_alpha = LeanTween.value(_cg.alpha, 1f, t_alpha).setEaseInOutSine().setOnUpdate(delegate (float value)
            {
                SetAlpha(_cg, value);
            }).setOnComplete(delegate ()
            {
                ButtonsEnable(true);
                
                if (AfterShow != null)
                {
                    AfterShow();
                }
            }).id;
        
    }

    void HideWindow(GameObject _window, CanvasGroup _cg, Action _onComplete)
    {
        // Starts from the current alpha, so a hide during a show fades from wherever the show had
        // reached.
        float from = (_cg != null) ? _cg.alpha : 1f;
        float t_scale = 0.2f;
        float t_alpha = 0.2f;
        
        // Buttons are disabled first so nothing can be clicked during the fade-out.
        ButtonsEnable(false);
        LeanTween.cancel(_window);
        LeanTween.cancel(tween_alpha);

            if (scaleStart != 1f)
            {
                LeanTween.scale(window.gameObject, new Vector3(scaleStart, scaleStart), t_scale).setEaseInOutSine();
            }
            LeanTween.value(from, 0f, t_alpha).setEaseInOutSine().setOnUpdate(delegate (float value)
            {
                SetAlpha(_cg, value);

            }).setOnComplete(_onComplete);
    }

    public void ShowParent()
    {
        ShowWindow(window.gameObject, cg);
    }

    /// <summary>
    /// Called by a child window as it opens; a non-null name is invoked on this window after its
    /// fade-out.
    /// </summary>
    public void HideParent(string _onClose)
    {
        HideWindow(window.gameObject, cg, delegate
        {
            if (_onClose != null)
            {
                Invoke(_onClose, 0f);
            }
        });
    }

    public void FadeParentScene(bool _fade)
    {
        if (ParentScene != null)
        {
            ParentScene.Fade(_fade);
        }
    }
}
