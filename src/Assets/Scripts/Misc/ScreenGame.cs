/*
 * Game screen base exposing the instance set in Awake, with empty overridable Restart, SetTiles
 * and Close.
 */
using UnityEngine;

public class ScreenGame : ScreenBase {
    public static ScreenGame Self;

    void Awake()
    {
        Self = this;
    }

    public virtual void Restart()
    {
    }

    public virtual void SetTiles()
    {
    }

    public virtual void Close()
    {
    }
}
