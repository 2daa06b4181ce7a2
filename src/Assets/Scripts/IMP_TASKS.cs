/*
 * Holds one imported task entry as six public int fields, with no behaviour.
 */
using UnityEngine;

public struct ImportedTask {
    public int id;
    public int type;
    public int back;
    public int comix;
    public int start;
    public int stop;
}
