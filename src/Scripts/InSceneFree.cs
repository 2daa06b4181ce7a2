/*
 * Builds a paged grid of level buttons for free play. Init sizes the grid, hides the template
 * button, builds page 0 and then calls Shift to jump to the page holding the current level. Shift
 * builds any missing pages, spaced ShiftWidth apart inside ScrollGroup, and then moves
 * ScrollGroup. Reg.FreeLevels is shared state: an entry of 1 is drawn with the second tick flag
 * set and is then stored as 2. Self is set in Start and is used by StringToVar.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class InSceneFree : MonoBehaviour {
	[SerializeField] ScreenBase SceneParent;
	[SerializeField] SpriteButtonFrame LevelButton;
	[SerializeField] GameObject ScrollGroup;
	[SerializeField] SpriteButton ButtonLeft, ButtonRight;
	[SerializeField] TextMesh LabelPages;
	[SerializeField] TextMesh LabelTitle;

	float ProperWidth = 1022.976f;
	float ProperHeight = 600f;
	float Shift_X, Shift_Y, Offset_X, Offset_Y;
	int NumPages = 5, PicsOnPage, PicsOnRow = 6, PicsOnCol = 4, CurrentPage;
	float ShiftWidth = 13.66f;

	List<List<SpriteButtonFrame>> Pages;

	public static InSceneFree Self;

	void Start () {
		Self = this;
		// Nothing is built unless the office screen has free mode set.
		if(ScreenOffice.IsFree)
			Init();
	}

	void Init()
	{
		Reg.PreCaching("ScreenFree");
		Reg.IsFree = true;
		// On first entry, every level gets a zeroed FreeLevels entry, and the info window opens
		// after half a second.
		if (Reg.FreeLevels == null || Reg.FreeLevels.Length == 0) {
			Reg.FreeLevels = new int[Reg.LevelsTotal];
			Invoke("OpenFreeInfo", 0.5f);
		}
		LabelTitle.text = Loc.GetString("CHOOSE_LEVEL");
		PicsOnPage = PicsOnRow * PicsOnCol;
		// Integer division, so 120 levels give 5 pages.
		NumPages = Reg.LevelsTotal / PicsOnPage;
		// With 6 by 4 slots, Shift_X = 0.01*170 = 1.7 and Offset_X = -4.25, which centres the
		// columns. Shift_Y = -1.5 and Offset_Y = 2.2, so rows go downward.
		Shift_X = 0.01f * (int)(ProperWidth / PicsOnRow);
		Offset_X = -0.5f * Shift_X * (PicsOnRow - 1);
		Shift_Y = -0.01f * (int)(ProperHeight / PicsOnCol);
		Offset_Y = -0.5f * Shift_Y * (PicsOnCol - 1) - 0.05f;
		LevelButton.gameObject.SetActive(false);
		Pages = new List<List<SpriteButtonFrame>>();
		Pages.Add(PlacePage(0));
		// LevelCurrent 30 gives (29)/24 = page 1, and the view jumps there without animation.
		Shift((Reg.LevelCurrent - 1)/PicsOnPage, true);
	}

	List<SpriteButtonFrame> PlacePage(int _num)
	{
		List<SpriteButtonFrame> lbs = new List<SpriteButtonFrame>();
		for (int i = 0; i < PicsOnPage; i++) {
			int num = _num * PicsOnPage + i;
			SpriteButtonFrame lb = Instantiate(LevelButton, ScrollGroup.transform);
			lb.gameObject.SetActive(true);
			lb.name = "level_" + num;
			// Each page sits ShiftWidth to the right of the previous one. Slot i goes to column
			// i%6 and row i/6.
			lb.transform.position = new Vector3(Offset_X + ShiftWidth * _num + (i % PicsOnRow) * Shift_X + ScrollGroup.transform.position.x, Offset_Y + (i / PicsOnRow) * Shift_Y, -0.1f);

			lb.SetLock(Achievement.GetLevelData(num).stars==0);
			lb.SetIcon(num, Reg.CachedIcons[num]);
			lb.SetTick(Reg.FreeLevels[num] > 0, Reg.FreeLevels[num] == 1);
			if(Reg.FreeLevels[num] == 1)
				Reg.FreeLevels[num] = 2;
			lb.GetComponentInChildren<Collider2D>().enabled = true;
			lbs.Add(lb);
		}
		return lbs;
	}

	public void SetTick(int _lb_num)
	{
		// Assumes the level is on CurrentPage, since the slot is found by the level number modulo
		// PicsOnPage.
		Pages[CurrentPage][_lb_num % PicsOnPage].SetTick (Reg.FreeLevels[_lb_num] > 0, Reg.FreeLevels[_lb_num] == 1);
		Pages[CurrentPage][_lb_num % PicsOnPage].SetTime();
		if (Reg.FreeLevels[_lb_num] == 1)
			Reg.FreeLevels[_lb_num] = 2;
	}

	public void ShiftLeft()
	{
		Shift(-1);
	}

	public void ShiftRight()
	{
		Shift(1);
	}

	public void Shift(int _direction, bool _instant = false)
	{
		if (_direction != 0) {
			CurrentPage += _direction;
			if (Pages.Count < CurrentPage + 1 && CurrentPage > 0)
				for (int i = Pages.Count; i < CurrentPage + 1; i++) {
					Pages.Add (PlacePage (i));
				}
			// The instant jump is added to the current position, while the tween moves to the
			// absolute x of -CurrentPage*ShiftWidth.
			if (_instant)
				ScrollGroup.transform.position += new Vector3 (-CurrentPage * ShiftWidth, 0, 0);
			else {
				// Cancelling first stops quick taps from stacking tweens.
				LeanTween.cancel (ScrollGroup.gameObject);
				LeanTween.moveX (ScrollGroup.gameObject, -CurrentPage * ShiftWidth, 0.9f).setEaseInOutCubic ();
			}
		}
		LabelPages.text = string.Empty + (CurrentPage +1) + "/" + NumPages;
		// The arrows are hidden on the first and last page.
		ButtonLeft.gameObject.SetActive(CurrentPage == 0 ? false : true);
		ButtonRight.gameObject.SetActive(CurrentPage == NumPages - 1 ? false : true);
	}

	public void OpenInfo(string _info)
	{
		WInfo info = Instantiate(Resources.Load<WInfo>("WindowInfo"));
		info.ParentScene = SceneParent;
		info.Text = _info;
	}

	public void OpenFreeInfo() {
		OpenInfo(Loc.GetString("FREE_INFO"));
	}

	public void OpenLockedInfo() {
		OpenInfo(Loc.GetString ("FREE_LOCKED"));
	}

	public void OpenLevel()
	{
		SceneParent.SendMessage("OpenLevel");
	}

	protected void Close()
	{

	}

	public static string StringToVar(string _str)
	{
		// "a#Name#b" splits into three parts. An odd count means the markers come in pairs, and
		// each odd-index part is replaced by the value of the public static field with that name.
		// Any other input is returned unchanged.
		string[] parts = _str.Split('#');
		if (parts.Length > 1 && parts.Length % 2 == 1) {
			for (int i = 1; i < parts.Length; i += 2) {
				parts [i] = Self.GetType().GetField(parts [i], BindingFlags.Static | BindingFlags.Public).GetValue(Self).ToString();
			}
			return string.Concat (parts);
		}
		return _str;
	}
}
