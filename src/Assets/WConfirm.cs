/*
 * Yes/no dialog: OK sends the OnOK message to TargetScene and then closes, while Cancel only
 * closes. The Text setter shrinks the font until the message fits.
 */
using UnityEngine;
using UnityEngine.UI;

public class WConfirm : WBase
{
    public GameObject TargetScene;
    public string OnOK;
    [HideInInspector]
    public bool ShowParentOnOK = true;

    public void OK()
    {
        if (TargetScene != null)
        {
            if (OnOK != null)
            {
                TargetScene.SendMessage(OnOK);
            }
        }

        // Clearing ParentWindow keeps CloseParam from showing the parent again, for callers whose
        // OnOK handler closes that parent itself.
        if (!ShowParentOnOK)
        {
            if (ParentWindow != null)
            {
                ParentWindow = null;
            }
        }

        CloseParam("Destroy");
    }

    public void Cancel()
    {
        CloseParam("Destroy");
    }

    public string Text
    {
        get
        {
            return gameObject.GetComponentInChildren<Text>().text;
        }
        set
        {
            Text txt = gameObject.GetComponentInChildren<Text>();
            txt.text = value;
            while (txt.preferredHeight > txt.rectTransform.rect.height)
            {
                txt.fontSize--;
            }
        }
    }

    /// <summary>
    /// When used as a close callback, this sends OnOK and then destroys the window.
    /// </summary>
    void DestroyOK()
    {
        if (TargetScene != null)
        {
            if (OnOK != null)
            {
                TargetScene.SendMessage(OnOK);
            }
        }

        Destroy(gameObject);
    }
}
