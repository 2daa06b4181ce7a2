/*
 * Runs a 10x10 tap grid. Open makes the cells from the template on first use, whitens them all and
 * grows the panel from _pos back to its own place. A clicked cell calls Fill with its "i j" text;
 * completing a row or column hides the panel and calls the completion callback, while Close calls
 * the close callback.
 */
using UnityEngine;
using System;

/// <summary>
/// мини-игра в бутылке: поле 10x10, заполненный ряд или столбец - победа
/// </summary>
public class Mini1010 : MonoBehaviour
{
	public static Mini1010 Self;

	[SerializeField]
	SpriteButton Cell;	//образец клетки

	const int Size=10;
	SpriteButton[,] Cells;
	bool[,] Filled;
	Action OnClose, OnComplete;

	public void Open(Vector3 _pos, Action _on_close, Action _on_complete)
	{
		OnClose=_on_close;
		OnComplete=_on_complete;
		if(Cells==null)
			CreateCells();
		Filled=new bool[Size,Size];
		foreach(SpriteButton c in Cells)
			c.GetSprite.color=Color.white;

		Vector3 center=transform.position;
		transform.position=_pos;
		transform.localScale=new Vector3(0.2f,0.2f,1f);
		Tween.move(gameObject,center,0.3f);
		Tween.scale(gameObject,Vector3.one,0.3f);
	}

	void CreateCells()
	{
		Cells=new SpriteButton[Size,Size];
		for(int i=0;i<Size;i++)
			for(int j=0;j<Size;j++)
			{
				SpriteButton c=Instantiate(Cell,Cell.transform.parent);
				c.name="mg_"+i+"_"+j;
				// Each step moves the cell 0.4 right for column i and 0.4 down for row j from the
				// template.
				c.transform.localPosition=Cell.transform.localPosition+new Vector3(i*0.4f,-j*0.4f);
				c.parent=gameObject;
				c.onUp="Fill";
				c.onUpParameter=i+" "+j;
				c.gameObject.SetActive(true);
				Cells[i,j]=c;
			}
		Cell.gameObject.SetActive(false);
	}

	void Fill(string _cell)
	{
		string[] ij=_cell.Split(' ');
		int i=int.Parse(ij[0]);
		int j=int.Parse(ij[1]);
		if(Filled[i,j])
			return;
		Filled[i,j]=true;
		Cells[i,j].GetSprite.color=Var.ColorsFlash[0];
		Reg.PlaySound("snd_tile");

		bool row=true, col=true;
		for(int k=0;k<Size;k++)
		{
			// The row check covers every i in row j, and the column check every j in column i;
			// only lines through the new cell can have just become full.
			row&=Filled[k,j];
			col&=Filled[i,k];
		}
		if(row||col)
		{
			Hide();
			OnComplete();
		}
	}

	public void Close()
	{
		Hide();
		OnClose();
	}

	void Hide()
	{
		Tween.cancel(gameObject);
		gameObject.SetActive(false);
	}
}
