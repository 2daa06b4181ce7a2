/*
 * A map point button whose level number is kept in a child TextMesh. Num parses and writes that
 * text, OpenLevel sends OpenLevelNum with the number to the parent, and SetStars chooses the
 * sprite pack, one frame per pack.
 */
using UnityEngine;

/// <summary>
/// скрипт спрайт-кнопки на экране карты амазонки 
/// </summary>
public class ButtonMapPoint : SpriteButton
{
	TextMesh num;
	protected override void Awake()
	{
		base.Awake ();
		num=GetComponentInChildren<TextMesh>();
		ScaleMax=1.2f;
		index_over=index_down=0;
		frames_in_pack=1;
		num_pack=0;
	}
	
	public int Num  
	{
		get
        {
            return int.Parse(num.text);
        }
		set
        {
            num.text = value.ToString();
        }
	}

    public void OpenLevel()
    {
        transform.parent.SendMessage("OpenLevelNum", Num);
    }

    public void SetStars(int _stars)
    {
        NumPack = _stars;
    }
}
