/*
 * Manages up to PMax player profiles, each stored as a file named saveFileName plus a slot index
 * plus ".sav" under Saver.MySavingPath. SetProfilesButtons rescans the slots on each show and
 * after every change, showing one button per existing file. The profile with the highest stored ID
 * becomes current. Because ProfileAdd and ProfileSelect both raise the ID, the profile created or
 * picked last wins. Creation and deletion open child windows that call back ProfileAdd and
 * ProfileErase by name. ProfileErase keeps the files in consecutive slots, so the next free slot
 * is always PCount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SaveGameFree;
using System.IO;

public class WProfiles : WBase
{
	/// <summary>
	/// PCurrent is the current slot index, PCount the number of slot files found, and PID the
	/// highest profile ID seen so far.
	/// </summary>
	int
		PCurrent,
		PCount,
		PID;

	/// <summary>
	/// Filled from child buttons whose name contains "Profile", in hierarchy order; the list index
	/// is the save slot number.
	/// </summary>
	List<Button> PButtons;
	int PMax = 5;
	 
	public SaveData saveData;
	public string saveFileName;
	Sprite SpriteWide;

	protected string[] button_labels = new string[] { "PROFILE_PROFILE", "PROFILE_CREATE", "PROFILE_DELETE" };

	protected override void Start ()
	{
		saveFileName = Reg.SaveFileName;
		 
		SaveGameFree.Saver.InitializeDefault ();
		SaveGameFree.Saver.OnSaved += Saver_OnSaved;
		SaveGameFree.Saver.OnLoaded += Saver_OnLoaded;
		 
		PButtons = new List<Button > ();
		 
		foreach (Button b in GetComponentsInChildren<Button>())
			if (b.name.Contains ("Profile"))
				PButtons.Add (b);
		 
		BeforeShow = SetProfilesButtons;
		base.Start ();
	}

	public void SetProfilesButtons ()
	{
		PCount = 0;

		for (int i = 0; i < PButtons.Count; i++)
			if (File.Exists (Path.Combine (Saver.MySavingPath, saveFileName + i + ".sav"))) {
				PCount++;

				SaveData saves = Saver.Load<SaveData> (saveFileName + i);

				// The highest ID marks the most recent profile. For example, slots holding IDs 3,
				// 7 and 5 give PID 7 and PCurrent 1. PID is not reset here, so a slot wins only if
				// it reaches the highest ID seen so far.
				if (saves.ID >= PID) {
					PID = saves.ID;
					PCurrent = i;
				}

				PButtons [i].GetComponent<Image> ().sprite = PButtons [i].spriteState.disabledSprite;
				PButtons [i].gameObject.SetActive (true);

				PButtons [i].GetComponentInChildren<Text> ().text = saves.PlayerName;
				PButtons [i].interactable = true;
			} else
				PButtons [i].gameObject.SetActive (false);

		// The current profile is marked with the highlighted sprite and the others with the
		// disabled sprite, and its slot becomes Reg.PlayerNum.
		PButtons [PCurrent].GetComponent<Image> ().sprite = PButtons [PCurrent].spriteState.highlightedSprite;
		Reg.PlayerNum = PCurrent;

		buttons [0].enabled = 
					buttons [7].enabled =
						buttons [1].enabled = true;

		// Button 0 stays usable only while a slot is free; buttons 1 and 7 need at least one
		// profile.
		buttons [0].interactable = PCount < PMax;
		buttons [1].interactable = PCount > 0;
		buttons [7].interactable = PCount > 0;
	}

	#region function

	public void ProfileCreate ()
	{
		// Same limit as PMax: with five profiles no more can be created.
		if (PCount > 4) {
			print ("Maximum saves used!");
			return;
		}

		WEdit w = Instantiate (Resources.Load<WEdit> ("WindowEdit"));
		w.ParentWindow = gameObject;
		// Holds the name of ProfileAdd below, so the two must stay matched.
		w.TargetMethod = "ProfileAdd";
	}

	public void ProfileAdd (string _name)
	{
		// Pre-incrementing gives the new profile an ID above every one seen, so the rescan makes
		// it current. It is written to slot PCount, the first free slot.
		SaveData saves = new SaveData (++PID, _name);
		Saver.Save (saves, saveFileName + PCount);
		PCurrent = PCount++;
		 
		SetProfilesButtons ();
	}

	public void ProfileDelete ()
	{
		WConfirm w = Instantiate (Resources.Load<WConfirm> ("WindowConfirm"));
		w.Text = Loc.GetString ("DELETE_CONFIRM");
		w.ParentWindow = gameObject;
		w.TargetScene = gameObject;
		w.OnOK = "ProfileErase";
	}

	public void ProfileErase ()
	{
		int c = 0;
		
		// Shifts every later file down one slot, overwriting the erased one, and counts the moves
		// in c. For example, with slots 0 to 3 and slot 1 erased, 2 is copied to 1 and 3 to 2, so
		// c is 2.
		for (int i = PCurrent + 1; i < PButtons.Count; i++) {
			var file1 = Path.Combine (Saver.MySavingPath, saveFileName + i + ".sav");
			var file2 = Path.Combine (Saver.MySavingPath, saveFileName + (i - 1) + ".sav");

			if (File.Exists (file1)) {
				File.Copy (file1, file2, true);
				c++;
			}
		}

		// After shifting, the last occupied slot holds a duplicate, so slot PCurrent + c is
		// deleted (slot 3 in the example above).
		var file = Path.Combine (Saver.MySavingPath, saveFileName + (PCurrent + c) + ".sav");
		File.Delete (file);
		PCurrent = 0;

		// With no files moved, only a rescan is needed. Otherwise slot 0 is selected, which raises
		// its ID and loads it.
		if (c == 0)
			SetProfilesButtons ();
		else
			ProfileSelect (PCurrent);
	}

	public void ProfileSelect (int _profile)
	{
		PCurrent = _profile;
		 
		SaveData saves = Saver.Load<SaveData> (saveFileName + PCurrent);
		// Raising the stored ID makes this profile the highest, so it stays current on later
		// rescans.
		saves.ID = ++PID;
		Saver.Save (saves, saveFileName + PCurrent);
		 
		saves.Load ();
		 
		SetProfilesButtons ();
	}

	#endregion

	#region callback

	void Saver_OnLoaded (object obj)
	{
	}

	void Saver_OnSaved (object obj)
	{
	}

	#endregion

	#region sprites

	protected override void Init ()
	{
		var textButtons = gameObject.GetComponentsInChildren<Text> ();

		// The first Text children receive the labels in order, so the child order must match
		// button_labels.
		for (int i = 0; i < button_labels.Length; i++)
			textButtons [i].text = Loc.GetString (button_labels [i]);
		
		base.Init ();
	}

	public override void Continue ()
	{
		// Loads the game only if the current player's slot file exists.
		if (File.Exists (Path.Combine (Saver.MySavingPath, saveFileName + Reg.PlayerNum + ".sav"))) {
			Reg.LoadGame ();
			ScreenMain.Self.UpdatePlayer ();
		}

		base.Continue ();
	}

	#endregion
}
