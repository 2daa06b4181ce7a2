/*
 * Item case window: it opens with a 0.8 to 0.85 scale, shows only the item icons whose ids are
 * held in Reg.Items, and, while a description is shown, moves it after the mouse each frame
 * through OnUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class WCase : WBase
{
    [SerializeField]
    GameObject Case;
    [SerializeField]
    GameObject Desc;
   
    List<Image> Items = new List<Image>();

    /// <summary>
    /// Starts as an empty delegate so Update can call it without a null check.
    /// </summary>
    Action OnUpdate = delegate { };

    protected override void Start()
    {
        scaleStart = 0.8f;
        scaleFin = 0.85f;
        base.Start();

        Case.gameObject.GetComponentsInChildren<Image>(Items);
        // The first entry is Case's own Image when it has one, because GetComponentsInChildren
        // lists the object itself first.
        Items.RemoveAt(0);
        for (int i = 0; i < Items.Count; i++)
        {
            // Ids are 1-based: Items[0] is shown when Reg.Items holds 1.
            Items[i].gameObject.SetActive(Reg.Items.IndexOf(i + 1) != -1);
        }

        Desc.SetActive(false);
    }

    public void ShowDesc(int _id)
    {
        Desc.GetComponentInChildren<Text>(true).text = Loc.GetString("ITEM_" + _id);
        Desc.SetActive(true);
        // Each ShowDesc adds one subscription and each HideDesc removes one, so the calls must be
        // paired.
        OnUpdate += DragDesc;
    }


    public void HideDesc()
    {
        Desc.SetActive(false);
        OnUpdate -= DragDesc;
    }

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

    void DragDesc()
    {
        Desc.transform.position = (Vector2)Reg.Camera.ScreenToWorldPoint(Input.mousePosition) + new Vector2(1.5f, -1.5f);
    }

    void Update()
    {
        OnUpdate();
    }

}
