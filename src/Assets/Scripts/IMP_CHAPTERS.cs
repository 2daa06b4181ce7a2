/*
 * Holds one imported chapter entry as nine public int fields, with no behaviour.
 */
using UnityEngine;

public struct ImportedChapter {
    public int id;
    public int type;
    public int minigame;
    public int level;
    public int chapter;
    public int additem;
    public int addtask;
    public int endtask;
    public int dialog;
}
