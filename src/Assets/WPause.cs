/*
 * Pause overlay: Start stores Time.timeScale, sets it to 0 and pauses Reg.AudioMusic; Close
 * restores both and destroys the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class WPause : MonoBehaviour
{
    void Start()
    {
        Text = Loc.GetString("GAME_PAUSED");
        if (Reg.AudioMusic != null)
        {
            Reg.AudioMusic.Pause();
        }
        ts = Time.timeScale;
        Time.timeScale = 0f;
    }

    public void Close()
    {
        Time.timeScale = ts;
        if (Reg.AudioMusic != null)
        {
            Reg.AudioMusic.UnPause();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// The time scale in effect before the pause, restored by Close.
    /// </summary>
    float ts;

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
