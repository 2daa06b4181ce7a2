/*
 * Name entry window for a new profile. Start loads the player names from up to five save slots.
 * Every edit trims the text when its pixel width exceeds 300, cuts it at the first forbidden
 * character, then re-runs CheckName to set which buttons work. Confirming either writes a new save
 * slot or, when the window was opened from another window, sends the name to that window's
 * TargetMethod.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;

public class WEdit : WBase
{
    [SerializeField]
    InputField Editor;
    [SerializeField]
    Text Comment;
    List<string> Names = new List<string>();

    public string TargetMethod;

    protected override void Start()
    {
        Editor.Select();
        Editor.ActivateInputField();
        EnableComment(false);

        labels = new string[]
        {
            "PROFILE_NAME",
            "PROFILE_EXISTS",
            "PLAYER",
        };
		
		Reg.PlayerName = null;

        // Slots 0 to 4 are checked, and missing files are skipped.
        for (int i = 0; i < 5; i++)
        {
            if (File.Exists(Path.Combine(SaveGameFree.Saver.MySavingPath, Reg.SaveFileName + i.ToString() + ".sav")))
            {
                SaveData data = SaveGameFree.Saver.Load<SaveData>(Reg.SaveFileName + i.ToString());
                Names.Add(data.PlayerName);
            }
        }
        
        // Runs before the fade and again after the buttons are re-enabled, so button states match
        // the current text.
        BeforeShow = CheckName;
        AfterShow = CheckName;

        base.Start();
    }

    void EnableComment(bool _enable)
    {
        Comment.enabled = _enable;
    }
    void CheckName()
    {
        // Button 0 works only for a non-empty name that is not already taken, and button 1 only
        // when some profile exists; the comment text is shown whenever button 0 is off.
        buttons[0].interactable = (Names.IndexOf(Editor.text) == -1 && Editor.text.Length > 0);
        EnableComment(!buttons[0].interactable);
        buttons[1].interactable = (Names.Count > 0);
    }

    int GetLength(string message)
    {
        int length = 0;
        Font myfont = Editor.textComponent.font;
        CharacterInfo characterInfo = new CharacterInfo();
        char[] arr = message.ToCharArray();

        foreach (char c in arr)
        {
            // Width is the sum of the glyph advances at the font's own size.
            myfont.GetCharacterInfo(c, out characterInfo, myfont.fontSize);
            length += characterInfo.advance;
        }

        return length;
    }

    public void CreateProfile()
    {
        // The new slot number is the count of names found; for example, two existing profiles give
        // slot 2.
        SaveData data = new SaveData(Names.Count, Editor.text);
        SaveGameFree.Saver.Save(data, Reg.SaveFileName + Names.Count.ToString());
    }

    public void OnEditorUpdate()
    {
        string forbidden = "!@#$%^&*()_-+=\\/?<>{}[]| `~;:.,'\"";
        string new_text = Editor.text;
        if (GetLength(new_text) > 300)
        {
            // Removes one character per call, so each over-long edit loses only its last
            // character.
            new_text = new_text.Substring(0, Editor.text.Length - 1);
        }

        for (int i = 0; i < new_text.Length; i++)
        {
            string sym = new_text.Substring(i, 1);
            if (forbidden.IndexOf(sym) != -1)
            {                
                // Cuts the text at the first forbidden character: "ab.cd" becomes "ab", and the
                // loop stops there.
                new_text = new_text.Substring(0, i);
            }
        }
        Editor.text = new_text;
        CheckName();
    }

    public void FixCarret()
    {
        Transform[] _all = Editor.GetComponentsInChildren<Transform>();
        if (_all.Length > 2)
        {
            // Moves the second Transform under the editor to local position (0, -10) when more
            // than two are found.
            _all[1].localPosition = new Vector3(0, -10);
        }
    }

    public void SetPlayerName()
    {
        if (ParentWindow == null)
        {
            CreateProfile();
            ScreenMain.Self.UpdatePlayer();
        }
        else
        {
            ParentWindow.SendMessage(TargetMethod, Editor.text);
        }
        Continue();
    }
}
