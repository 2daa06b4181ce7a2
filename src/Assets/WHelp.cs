/*
 * Paged help window. StartEx lays the page Canvases side by side, ShiftWidth apart, and slides a
 * shared parent Canvas to show one page at a time, hiding the others once a slide ends. Start is
 * left empty, so nothing opens until StartEx is called; StartEx sets first_window so that base
 * Init picks the starting page as the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WHelp : WBase
{
    [SerializeField]
    Button ButtonLeft;
    [SerializeField]
    Button ButtonRight;
    [SerializeField]
    Text LabelPages;
    [SerializeField]
    GameObject UI;

    public Action AfterClose;

    Canvas[] Pages;
    Canvas PagesTweener;
    int CurrentPage = 0;
    int NumPages;
    float ShiftWidth = 13.66f;
    /// <summary>
    /// Canvases 0 and 1 are not pages; index 1 is the one moved to slide between pages.
    /// </summary>
    int SkipCanvases = 2;

    protected override void Start()
    { }

    public void StartEx(int _first_page, ScreenBase _parent)
    {
        ParentScene = _parent;
        // A negative first page means page 0 with the root Button disabled; otherwise the UI is
        // lowered 5 units and the root Button is enabled.
        if (_first_page < 0)
        {
            _first_page = 0;
            GetComponent<Button>().enabled = false;
        }

        else
        {
            UI.transform.position -= new Vector3(0, 5, 0);
            GetComponent<Button>().enabled = true;
        }

        labels = new string[]
        {
            "HELP", "1/4",
            "HELP_1_1", "HELP_1_2", "HELP_1_3", "HELP_1_4", "HELP_1_5", "HELP_1_6", "HELP_1_7",
            "HELP_2_1", "HELP_2_2", "HELP_2_3", "HELP_2_4", "HELP_2_5", "HELP_2_6",
            "HELP_3_1", "HELP_3_2", "HELP_3_3",
            "HELP_4_1", "HELP_4_2", "HELP_4_3", "HELP_4_4", "HELP_4_5", "HELP_4_6",
            "HELP_5_1", "HELP_5_2", "HELP_5_3", "HELP_5_4", "HELP_5_5"
        };

        Pages = GetComponent<CanvasGroup>().GetComponentsInChildren<Canvas>();
        PagesTweener = Pages[1];
        for (int i = SkipCanvases; i < Pages.Length; i++)
        {
            // Page i sits (i - 2) widths to the right: Pages[2] at 0, Pages[3] at 13.66.
            Pages[i].transform.position += new Vector3(ShiftWidth * (i - SkipCanvases), 0, 0);
        }
        NumPages = Pages.Length - SkipCanvases;
        first_window = _first_page + SkipCanvases;

        base.Start();
        // Instant mode treats its first argument as an absolute page rather than a step.
        Shift(_first_page, true);
    }

    public void ShiftLeft()
    {
        Shift(-1);
    }

    public void ShiftRight()
    {
        Shift(1);
    }


    public void Shift(int _direction, bool _instant = false)
    {
        if (_instant)
        {
            CurrentPage = _direction;
            // Page 2 puts the tweener at -27.32, which brings that page to the origin.
            PagesTweener.transform.position = new Vector2(-CurrentPage * ShiftWidth, 0);
            window = Pages[CurrentPage + SkipCanvases];
            window.gameObject.SetActive(true);
            HidePages();
        }
        else
        {
            if (_direction != 0)
            {
                CurrentPage += _direction;
                window = Pages[CurrentPage + SkipCanvases];
                window.gameObject.SetActive(true);
                LeanTween.cancel(PagesTweener.gameObject);
                // Other pages stay active during the 0.9-second slide and are hidden only when it
                // completes.
                LeanTween.moveX(PagesTweener.gameObject, -CurrentPage * ShiftWidth, 0.9f).setEaseInOutCubic().setOnComplete(HidePages);
            }
        }

        LabelPages.text = (CurrentPage + 1) + "/" + NumPages;
        // The arrows are hidden on the first and last pages, so stepping with them keeps
        // CurrentPage within 0 to NumPages - 1.
        ButtonLeft.gameObject.SetActive(CurrentPage == 0 ? false : true);
        ButtonRight.gameObject.SetActive(CurrentPage == NumPages - 1 ? false : true);
    }

    void HidePages()
    {
        for (int i = SkipCanvases; i < Pages.Length; i++)
        {
            if (i != CurrentPage + SkipCanvases)
            {
                Pages[i].gameObject.SetActive(false);
            }
        }
    }

    protected override void Open()
    {
        if (ParentWindow != null)
        {
            ParentWindow.GetComponent<WBase>().HideParent(null);
        }

        cg.alpha = 0f;

        LeanTween.scale(window.gameObject, new Vector3(1f, 1f), 0.4f).setEaseOutCubic();
        // Unlike the base version, this runs neither BeforeShow nor AfterShow and does not disable
        // buttons; the alpha tween is tied to gameObject, so Destroy cancels it.
        LeanTween.value(gameObject, 0f, 1f, 0.5f).setEaseInOutSine().setOnUpdate(SetAlpha);
    }

    public override void Close()
    {
        CloseParam("Destroy", 1f, Reg.BlendDuration);
        if (AfterClose != null)
        {
            // Runs right away, not after the fade-out.
            AfterClose();
        }
    }

}
