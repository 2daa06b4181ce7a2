/*
 * Credits window that only supplies its label keys; they are assigned before base.Start because
 * Init applies them to the child texts by position.
 */
using UnityEngine;
using UnityEngine.UI;

public class WCredits : WBase
{
    protected override void Start()
    {
        labels = new string[]
        {
            "CREDITS",
            "DEVELOPER1",
            "PRODUCER",
            "PROGRAMMING",
            "NAME1",
            "GDESIGN",
            "SOUND",
            "NAME2",
            "ART",
            "NAME10",
            "NAME11",
            "MUSIC",
            "NAME20",
            "NAME21"
        };
         
        base.Start();
    }
}
