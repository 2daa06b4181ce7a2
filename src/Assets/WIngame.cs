/*
 * In-game menu: opening pauses GameTimer and titles the menu with the current level. Restart and
 * map each ask for confirmation through a confirm window, whose OK closes this menu and then, once
 * the fade ends, restarts the level or closes the game screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class WIngame : WBase
{

    protected override void Start()
    {
        labels = new string[]
        {
            "LEVEL",
            "RESTART_INGAME",
            (Reg.IsFree ? "CHOOSE_LEVEL_INGAME" : "MAP_INGAME"),//levels or map?
            "SETTINGS_INGAME",
            "HELP_INGAME"
        };
        base.Start();

        // Runs after base.Start, so the level number is appended to the text that Init already
        // set.
        Text txt = gameObject.GetComponentsInChildren<Text>()[0];
        txt.text = txt.text + " " + Reg.LevelCurrent;
        GameTimer.Pause();
    }

    public void Show()
    {
        // window is set only in Init, so this reopens a menu that has already started.
        if (window != null)
        {
            Open();
        }
    }

    public override void Close()
    {
        GameTimer.Continue();
        base.Close();
    }

    public void CloseAndRestart()
    {
        // The name is not "Destroy", so no parent is reshown; RunRestart is invoked by name after
        // the fade.
        CloseParam("RunRestart");
    }

    public void CloseAndGoToMap()
    {
        CloseParam("RunMap");
    }
		
    public void RunRestart()
    {
        LeanTween.cancel(gameObject);        
        LeanTween.cancel(window.gameObject);

        if (ScreenGame.Self != null)
        {
            ScreenGame.Self.Restart();
        }
        
        Destroy();
    }

    public void RunMap()
    {
        LeanTween.cancel(gameObject);
        LeanTween.cancel(window.gameObject);

        if (ScreenGame.Self != null)
        {
            ScreenGame.Self.Close();
        }

        Destroy();
    }
	
    public void Restart()
    {
        Reg.PlaySound("snd_click");
        // The fields are set right after Instantiate, before the new window's Start runs, so its
        // Init and Open see them.
        WConfirm wconfirm = Instantiate(Resources.Load<WConfirm>("WindowConfirm"));
        wconfirm.Text = Loc.GetString("CONFIRM_RESTART");
        wconfirm.TargetScene = gameObject;
        wconfirm.OnOK = "CloseAndRestart";
        // Setting ParentWindow hides this menu while the confirm window is open, and
        // ShowParentOnOK = false keeps it hidden on OK, since the menu then closes itself.
        wconfirm.ParentWindow = gameObject;
        wconfirm.ShowParentOnOK = false;
    }

    public void Map()
    {
        Reg.PlaySound("snd_click");
        WConfirm wconfirm = Instantiate(Resources.Load<WConfirm>("WindowConfirm"));
        wconfirm.Text = Loc.GetString("CONFIRM_QUIT");
        wconfirm.TargetScene = gameObject;
        wconfirm.OnOK = "CloseAndGoToMap";
        wconfirm.ParentWindow = gameObject;
        wconfirm.ShowParentOnOK = false;
    }

    public void Settings()
    {
        Reg.PlaySound("snd_click");
        WSettings wsettings = Instantiate(Resources.Load<WSettings>("WindowSettings"));
        wsettings.ParentWindow = gameObject;
    }

    public void Help()
    {
        Reg.PlaySound("snd_click");
        WHelp whelp = Instantiate(Resources.Load<WHelp>("WindowHelp"));
        whelp.ParentWindow = gameObject;
        // Passing -1 opens the help window on page 0 with its root Button off.
        whelp.StartEx(-1, null);
    }

}
