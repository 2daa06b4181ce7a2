/*
 * Plays a scripted dialogue. StartEx reads reply strings until one comes back empty, notes which
 * characters speak, collects each character's body-part images, then shows the first reply and
 * fades the window in. A reply may begin with "(c.p)", naming a 1-based character c and a part
 * index p; NextReply highlights that character and part and dims the other speaker using tweens.
 * After the last reply, the window fades out, the parent scene is unfaded, and the method named in
 * Close is invoked. CharsI holds indices into both CharsD and PartsD, so those two lists must stay
 * in the same order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class WDialog : MonoBehaviour
{
    [HideInInspector]
    public GameObject ParentWindow;
    [HideInInspector]
    public ScreenBase ParentScene;
    [SerializeField]
    Text Reply;
    [SerializeField]
    Text PressAnywhere;
    CanvasGroup cg;
    
    Button[] buttons;
    /// <summary>
    /// Raw reply strings in order, still carrying any "(c.p)" prefix.
    /// </summary>
    protected List<string> texts = new List<string>();
    List<GameObject> CharsD;
    /// <summary>
    /// Zero-based character indices in the order they first speak; the first two form the pair
    /// shown on screen.
    /// </summary>
    List<int> CharsI;
    /// <summary>
    /// One list of "part" images per character, in the same order as CharsD.
    /// </summary>
    List<List<Image>> PartsD;
    /// <summary>
    /// Starts at -1 so the first NextReply shows reply 0.
    /// </summary>
    int num_reply = -1;
    protected Action BeforeShow;
    protected Action AfterShow;
    protected Action OnClose;
    int tween_alpha;

    public void StartEx(int _num_dialog, Action _on_close = null)
    {
        OnClose = _on_close;
        CharsD = new List<GameObject>();
        CharsI = new List<int>();
        PartsD = new List<List<Image>>();
        
        cg = GetComponentInChildren<CanvasGroup>();
        cg.alpha = 0f;
        buttons = GetComponentsInChildren<Button>();
        ButtonsEnable(false);
        FadeParentScene(true);

        // Order matters: LoadChars reads the CharsI built by LoadDialog, and NextReply reads the
        // PartsD built by LoadChars.
        LoadDialog(_num_dialog);
        LoadChars();
        NextReply();

        Show();
		PressAnywhere.text = Loc.GetString("DIALOG_PRESS");
    }
        
    void LoadDialog(int _num)
    {
        int num = 1; //номер реплики
        bool end_reading = false;
        while (!end_reading)
        {
            // Keys run DIALOG_<dialog>_1, _2, and so on, until a lookup returns an empty string.
            string _reply = Loc.GetString("DIALOG_" + _num + "_" + (num++));
            if (_reply == string.Empty)
            {
                end_reading = true;
            }
            else
            {
                texts.Add(_reply);
                int ind_ch;
                // "(1.3)Hi" splits into "", "1.3" and "Hi", so element 1 holds the character and
                // the part.
                string[] _pos = _reply.Split('(', ')');
                if (_pos.Length == 1)
                {
                    // With no parentheses, the speaker is character 2, stored as 1 after the
                    // decrement below.
                    ind_ch = 2;
                }
                else
                {
                    string[] _pos2 = _pos[1].Split('.');
                    int.TryParse(_pos2[0], out ind_ch);
                }
                // Converts to zero-based; a failed parse gives 0, which would become -1 and is
                // clamped to 0.
                if (--ind_ch < 0)
                {
                    ind_ch = 0;
                }
                if (CharsI.IndexOf(ind_ch) == -1)
                {
                    CharsI.Add(ind_ch);
                }
            }
        }
    }

    void LoadChars()
    {
        //персонажи
        Transform[] _all = GetComponentsInChildren<Transform>(true);
        List<Image> all_imgs = new List<Image>();
        for (int i = 0; i < _all.Length; i++)
        {
            // Each Transform whose name contains "Char" becomes one character, indexed by its
            // position in this hierarchy walk.
            if (_all[i].name.Contains("Char"))
            {
                //персонаж как объект
                CharsD.Add(_all[i].gameObject);
                //список частей тела у этого персонажа
                PartsD.Add(new List<Image>());
                _all[i].GetComponentsInChildren<Image>(all_imgs);
                foreach (Image img in all_imgs)
                {
                    if (img.name.Contains("part"))
                    {
                        PartsD[PartsD.Count - 1].Add(img);
                        // Parts start hidden, and only the part chosen for a reply is shown.
                        img.gameObject.SetActive(false);
                    }
                }
            }
        }
        //выводим по два первых персонажа
        CharsD[CharsI[0]].SetActive(true);
        if (CharsI.Count > 1)
            CharsD[CharsI[1]].SetActive(true);
        PartsD[CharsI[0]][0].gameObject.SetActive(true);
        if (CharsI.Count > 1)
            PartsD[CharsI[1]][0].gameObject.SetActive(true);
    }

    void NextReply()
    {
        Reg.PlaySound("snd_click");
        num_reply++;
        if (num_reply < texts.Count)
        {
            string[] _pos = texts[num_reply].Split('(', ')');
            // A reply with no prefix defaults to character 2, part 0.
            string[] _pos2 = _pos.Length == 1 ? new[] { "2", "0" } : _pos[1].Split('.');

            int ind_ch;
            int.TryParse(_pos2[0], out ind_ch);

            int ind_pt;
            int.TryParse(_pos2[1], out ind_pt);

            if (--ind_ch < 0)
            {
                ind_ch = 0;
            }
            int ind_pt_rev;
            // ind_pt_rev is the other on-screen speaker. If the speaker is the first listed
            // character, it is the second one, or the speaker itself when only one speaks;
            // otherwise it is the first. With CharsI = [1, 0], speaker 0 gets partner 1.
            if (ind_ch == CharsI[0])
            {
                ind_pt_rev = CharsI.Count > 1 ? CharsI[1] : ind_ch;
            }
            else
            {
                ind_pt_rev = CharsI[0];
            }

            SelectChar(ind_ch, ind_pt, true);
            // Skipped when the speaker is alone, so that character is not dimmed right after being
            // highlighted.
            if (ind_pt_rev != ind_ch)
                SelectChar(ind_pt_rev, 0, false);

            // The last split element is the text after the closing parenthesis, or the whole reply
            // when there is none.
            Reply.text = _pos[_pos.Length - 1];
            
        }
        else //все
        {
            // Hide invokes Destroy by name once the fade-out completes.
            Close("Destroy");
        }
    }
    //сделать активным _num-й перс
    void SelectChar(int _num, int _part, bool _active)
    {
        // Highlight path: the chosen part fades to full alpha over 0.25 seconds, and every other
        // part still visible fades to 0 and is deactivated when its tween ends.
        if (_active)
        {
            //выделить _part
            for (int i = 0; i < PartsD[_num].Count; i++)
            {
                Image part = PartsD[_num][i];
                if (i == _part)
                {
                    part.gameObject.SetActive(true);
                    if (part.color.a != 1f)
                    {
                        Tween.value(part.color.a, 1f, 0.25f, LeanTweenType.easeInOutSine, delegate (float alpha)
                        {
                            SetPart(part, alpha);
                        });
                    }
                }
                else
                {
                    if (part.color.a != 0f)
                    {
                        Tween.value(part.color.a, 0f, 0.25f, LeanTweenType.easeInOutSine, delegate (float alpha)
                        {
                            SetPart(part, alpha);
                        }, delegate
                        {
                            part.gameObject.SetActive(false);
                        });
                    }
                }
            }
            // Always starts from 0, so a character that is already highlighted snaps small and
            // grey, then grows again.
            Tween.value(0f, 1f, 0.25f, LeanTweenType.easeInOutSine, delegate (float value)
            {
                SetChar(CharsD[_num], value);
            });
        }
        else
        {
            // The inactive speaker shrinks and darkens, going from 1 to 0.
            Tween.value(1f, 0f, 0.25f, LeanTweenType.easeInOutSine, delegate (float value)
            {
                SetChar(CharsD[_num], value);
            });
        }
    }

    void SetChar(GameObject _char, float _value)
    {       
        if (_char == null)
        {
            return;
        }

        // A _value of 0 gives scale 0.85 and grey 0.9; a _value of 1 gives scale 0.9 and full
        // white.
        float scale = 0.85f + 0.05f * _value;
        float color = 0.9f + 0.1f * _value;

        _char.transform.localScale = new Vector3(scale, scale, 1f);
        Image[] all_imgs = _char.GetComponentsInChildren<Image>();
        foreach (Image img in all_imgs)
        {
            // Keeps each image's alpha so that the part fades done by SetPart are not overwritten.
            img.color = new Color(color, color, color, img.color.a);
        }
    }

    void SetPart(Image _part, float _alpha)
    {
        _part.color = new Color(_part.color.r, _part.color.g, _part.color.b, _alpha);
    }

    void Show()
    {
        // Fades in over 1 second; buttons are re-enabled only when the fade completes.
        float t_alpha = 1f;
        cg.alpha = 0f;
        
        if (BeforeShow != null)
        {
            BeforeShow();
        }
        
        LeanTween.cancel(tween_alpha);
        tween_alpha = Tween.value(cg.alpha, 1f, t_alpha, LeanTweenType.easeInOutSine, SetAlpha, delegate ()
        {
            ButtonsEnable(true);

            if (AfterShow != null)
            {
                AfterShow();
            }
        }).id;
    }

    void Hide(string _after_close)
    {
        float t_alpha = 0.5f;

        ButtonsEnable(false);

        LeanTween.cancel(tween_alpha);
        // The method named by _after_close is invoked on this component after the 0.5-second fade.
        tween_alpha = Tween.value(cg.alpha, 0f, t_alpha, LeanTweenType.easeInOutSine, SetAlpha, delegate ()
        {
            if (_after_close != null)
            {
                Invoke(_after_close, 0f);
            }
        }).id;
    }

    public virtual void Close(string _after_close)
    {
        Reg.PlayButtonClick();
        
        Hide(_after_close);
        
        FadeParentScene(false);

        // OnClose runs immediately, before the fade-out ends.
        if (OnClose != null)
        {
            OnClose();
        }
    }

    protected void Destroy()
    {
        LeanTween.cancel(gameObject);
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
                        // Only interactable buttons are touched, and they are switched through
                        // enabled rather than interactable.
                        b.enabled = _enable;
                    }
                }
            }
        }
    }

    protected void FitText(Text _txt)
    {
        // Lowers the font size one point per pass until the text height fits.
        while (_txt.preferredHeight > _txt.rectTransform.rect.height)
        {
            _txt.fontSize--;
        }
    }

    public void FadeParentScene(bool _fade)
    {
        if (ParentScene != null)
        {
            ParentScene.Fade(_fade);
        }
    }
}
