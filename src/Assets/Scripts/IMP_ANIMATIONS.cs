/*
 * Holds one imported animation entry as a plain struct of string and float fields, with no
 * behaviour.
 */
using UnityEngine;

public struct ImportedAnimation {
    public string id;
    public string from;
    public float start_time;
    public float duration;
    public string type;
    public float x;
    public float y;
    public float angle;
    public float alpha;
    public float scale;
    public string loop;
    public string path;
}
