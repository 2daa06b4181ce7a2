/*
 * Plain message window whose Text property reads and writes the first child Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class WInfo : WBase
{
    public string Text
    {
        get
        {
            return gameObject.GetComponentInChildren<Text>().text;
        }
        set
        {
            gameObject.GetComponentInChildren<Text>().text = value;
        }
    }
}
