/*
 * Holds one imported object's layout fields plus a GameObject reference, obj, which copies of the
 * struct share.
 */
using UnityEngine;

public struct ImportedObject {
	public int type;
	public float x;
	public float y;
	public float angle;
	public string name;
	public string path;
	public string group;
	public int width;
	public int height;
	public string parent;
	public int id;
	public int count;
	public bool flipx;
	public bool flipy;

	public GameObject obj;
}
