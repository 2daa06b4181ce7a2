/*
 * Keeps the game's shared state in static fields of Reg and loads common resources once. It picks
 * the active save slot and moves progress between those fields and a serializable SaveData record.
 * GetCurrentPlayerData scans the slots and calls LoadGame, which pushes the record into Reg;
 * SaveGame copies Reg back into the record before writing it. SaveData.Load and Init hand the same
 * array and list instances to both sides, so later edits through Reg are visible in PlayerData.
 * Tween wraps LeanTween calls with easeInOutQuad defaults and adds helpers that fade sprite and
 * text alpha across a hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using SaveGameFree;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class Reg : MonoBehaviour {

	/// <summary>
	/// Stays -1 until assigned. SetFullscreen(true) passes these straight to Screen.SetResolution,
	/// so they must hold the display size before that call.
	/// </summary>
	public static int Native_W = -1;
	public static int Native_H = -1;

	public static Vector3 MousePos;

	public static Camera Camera;
	public static Camera CameraUI;
	public static WPause wPause;

	public static string ScenePrev = null;

	/// <summary>
	/// Counted from 1. IsComixNext and IsStoryNext read Config.Tasks[LevelMax-1], so LevelMax must
	/// stay at least 1.
	/// </summary>
	public static int LevelCurrent = 1;
	public static int LevelMax = 1;
	/// <summary>
	/// Declared above LevelData and Times because static initializers run in textual order. If it
	/// were placed below them, those arrays would be built with length 0.
	/// </summary>
	public static int LevelsTotal = 120;

	public static float BlendDuration = 0.22f;
	public static float ScrollDuration = 0.5f;
	public static float WheelDuration = 1.5f;

	public static bool PreCache = false;
	/// <summary>
	/// Filled in the same order as CachedMap, so an index into one matches the other.
	/// </summary>
	public static List<string> CachedMapNames = new List<string>();

	public static int ComixCurrent = 1;
	public static string PlayerName = "Cheater";
	public static string SaveFileName = "save";
	public static int[,] Matrix;
	public static int Matrix_X;
	public static int Matrix_Y;

	public static bool IsFree;
	public static bool ScrollUp = false;
	public static float ScrollPosition = 0f;
	public static float VolumeMusic = 0.5f;
	public static float VolumeSound = 0.5f;
	public static bool Fullscreen = true;
	public static bool SystemCursor = false;
	public static bool ExpertMode = false;

	public static Sprite[] CachedDecorIcons;
	public static Sprite[] CachedIcons;
	public static Sprite[] CachedMap;

	/// <summary>
	/// Bank reads and writes x. SaveData.Load sets both x and y to the saved count, but
	/// SaveData.Save stores only x.
	/// </summary>
	public static Vector2 Coins = Vector2.zero;
	public static int[] LevelData = new int[LevelsTotal];
	public static int[] Upgrades = new int[30]; //card(8), booster(6), logistic(6), artefact(10)
	public static int[] Trophies = new int[12];
	public static List<int> Items = new List<int>();
	public static List<int> Missions = new List<int>();
	public static int[] Comixes = new int[8];
	public static Vector2 Tileset = new Vector2(1f, 1f);
	public static int[] Times = new int[LevelsTotal];
	public static string ComixAfter;
	public static List<int> Help = new List<int>();

	public static int PlayerNum;
	public static SaveData PlayerData;

	public static AudioSource AudioSound;
	public static AudioSource AudioMusic;
	public static AudioClip SndClick;

	public static FileReader FileReader = new FileReader();
	public static bool ChangingFullscreen = false;

	/// <summary>
	/// Null until a save that holds free levels is loaded. SaveData.Init resets it to null.
	/// </summary>
	public static int[] FreeLevels = null;

	/// <summary>
	/// Used only by PrintArray to turn list elements into strings for string.Join.
	/// </summary>
	static Converter<int, string> ConvInt = delegate (int i){return i.ToString();};
	static Converter<string, string> ConvString = delegate (string s){return s.ToString();};

	public enum CursorTypes{Normal, Cross, Hammer, Area}

	/// <summary>
	/// The flag is set before any loading, so every later call returns at once. VSound and VMusic
	/// write to the audio sources without a null check, so they need this method to have run first.
	/// </summary>
	public static void PreCaching(string _source)
	{
		if (PreCache)
			return;
		PreCache = true;

		CachedDecorIcons = Resources.LoadAll<Sprite>("decor_icons");
		CachedIcons = Resources.LoadAll<Sprite>("icons");
		CachedMap = Resources.LoadAll<Sprite>("map");
		foreach (var s in CachedMap) CachedMapNames.Add(s.name);

		SndClick = Resources.Load<AudioClip>("snd_click");

		// Both sources come from the same prefab. Only the music one gets its AudioListener
		// enabled, which makes it the listener for every scene it is kept into.
		AudioSound = Instantiate(Resources.Load<AudioSource>("AudioSource"));
		AudioMusic = Instantiate(Resources.Load<AudioSource>("AudioSource"));
		AudioMusic.GetComponent<AudioListener>().enabled = true;
		AudioSound.name = "AudioSound";
		AudioMusic.name = "AudioMusic";
		// DontDestroyOnLoad keeps both sources and CameraUI alive across scene loads, so they are
		// created only once.
		DontDestroyOnLoad(AudioSound);
		DontDestroyOnLoad(AudioMusic);

		CameraUI = Instantiate(Resources.Load<Camera>("CameraUI"));
		CameraUI.name = "CameraUI";
		DontDestroyOnLoad(CameraUI);

		Loc.Init();
		Config.ReadUpgradesConfig();
	}

	public static bool GetCurrentPlayerData() { //PlayerNum and PlayerName searchig
		// Runs first so that Saver.MySavingPath is set before the File.Exists checks.
		Saver.InitializeDefault();

		int id_max = 0;
		// Checks slots 0 to 5 and keeps the readable save with the highest ID. Because the test is
		// >=, a tie goes to the later slot: if slots 1 and 3 both have ID 4, slot 3 wins.
		for (int i = 0; i < 6; i++) {
			if (File.Exists(Path.Combine(Saver.MySavingPath, SaveFileName + i + ".sav"))) {
				SaveData data = Saver.Load<SaveData>(SaveFileName + i);
				if (data != null)
					if (data.ID >= id_max) {
						id_max = data.ID;
						PlayerNum = i;
						PlayerName = data.PlayerName;
					}
			}
		}

		if (PlayerName != null)
			LoadGame(); //PlayerData assigning

		return (PlayerName != null);
	}

	public static void LoadGame() {
		// If the file has no LevelData, PlayerData.Load resets Reg to defaults instead. The saved
		// cursor choice is applied after the other fields are in place.
		PlayerData = Saver.Load<SaveData>(SaveFileName + PlayerNum);
		PlayerData.Load();
		SetCursor(PlayerData.SystemCursor);
	}

	/// <summary>
	/// Does nothing when no save is loaded. Otherwise the record is refreshed from Reg first, so
	/// the file reflects the current statics.
	/// </summary>
	public static void SaveGame() {
		if (PlayerData != null) {
			PlayerData.Save();
			Saver.Save(PlayerData, SaveFileName + PlayerNum);
		}
	}

	/// <summary>
	/// The system cursor resets to the default hardware cursor. Otherwise the texture is loaded by
	/// name and drawn in software with its hotspot at the top-left: for example, _type 2 loads
	/// "cur2". Only the system branch sets Cursor.visible.
	/// </summary>
	public static void SetCursor(bool _system, int _type = 0) {
		SystemCursor = _system;
		if (_system) {
			Cursor.visible = true;
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		}
		else {
			Texture2D cursorTexture = Resources.Load<Texture2D>("cur" + _type);
			Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.ForceSoftware);
		}
	}
		
	/// <summary>
	/// Windowed mode always uses 1366x768, whose halves are the 683 and 384 offsets used by
	/// UsualPos and UnityX/UnityY. The camera aspect is fixed only when Camera is assigned.
	/// </summary>
	public static void SetFullscreen(bool _fullscreen) {
		Fullscreen = _fullscreen;
		if (Fullscreen)
			Screen.SetResolution(Native_W, Native_H, Fullscreen);
		else
			Screen.SetResolution(1366, 768, Fullscreen);
		if (Camera != null)
			Camera.GetComponent<CameraUI>().FixAspect(true);
	}

	/// <summary>
	/// Reading truncates the float x to an int.
	/// </summary>
	public static int Bank {
		get {return (int)Coins.x;}
		set {Coins.x = value;}
	}
		
	/// <summary>
	/// Only "ScreenMap" can be redirected. Comixes holds 0 (unseen), 1 (shown) or 2 (story given).
	/// Example: LevelMax 5 with Tasks[4].comix 3 and Comixes[3] == 0 sets Comixes[3] to 1 and
	/// ComixCurrent to 3, remembers "ScreenMap" in ComixAfter, and returns "ScreenComix". A second
	/// call then returns "ScreenMap". The comix number indexes an array of 8 entries, so it must be
	/// below 8.
	/// </summary>
	public static string IsComixNext(string _scene_name) { //Каким будет следующий экран
		if (_scene_name == "ScreenMap") {
			int num = Config.Tasks[LevelMax-1].comix;
			if (num != 0 && Comixes[num] == 0) {
				Comixes[num] = 1;
				ComixCurrent = num;
				ComixAfter = _scene_name;
				return "ScreenComix";
			}
		}
		return _scene_name;
	}

	/// <summary>
	/// Returns the comix number only once, while its state is 1, and advances it to 2. In every
	/// other case it returns -1.
	/// </summary>
	public static int IsStoryNext() { //Каким будет следующий экран
		int num = Config.Tasks[LevelMax-1].comix;
		if (num != 0 && Comixes[num] == 1) {
			Comixes[num] = 2;
			return num;
		}
		return -1;
	}

	/// <summary>
	/// Maps scene units to pixel positions on a 1366x768 canvas with the origin at the top-left,
	/// 100 pixels per unit and y flipped. Example: (0,0) gives (683,384) and (1,1) gives (783,284).
	/// UnityX(783) returns 1.
	/// </summary>
	public static Vector2 UsualPos(float _x, float _y) {
		return new Vector2(_x*100 + 683, 384 - _y*100);
	}
	public static Vector2 UnityPos(float _x, float _y) {
		return new Vector2(UnityX(_x), UnityY(_y));
	}
	public static float UnityX(float _x) {
		return (_x - 683f) / 100f;
	}
	public static float UnityY(float _y) {
		return (384f - _y) / 100f;
	}
	/// <summary>
	/// Reads a packed 0xRRGGBB value and ignores bits above 24. Example: 0x3366CC gives
	/// (51,102,204).
	/// </summary>
	public static Color32 ToColor(int HexVal, byte _a = 255)
	{
		byte R = (byte)((HexVal >> 16) & 0xFF), G = (byte)((HexVal >> 8) & 0xFF), B = (byte)((HexVal) & 0xFF);
		return new Color32(R, G, B, _a);
	}
	public static Color32 ToColor32(byte _r, byte _g, byte _b, byte _a = 255) {
		return new Color32(_r, _g, _b, _a);
	}
	public static Color32 ColorAlpha(Color32 _color, byte _a = 255) {
		return new Color32(_color.r, _color.g, _color.b, _a);
	}
	/// <summary>
	/// Writes AudioSound.volume with no null check. The stored 0..1 value is saved as a percent, so
	/// 0.5 becomes 50.
	/// </summary>
	public static float VSound {
		get{return VolumeSound;}
		set {AudioSound.volume = VolumeSound = value;}
	}
	public static float VMusic {
		get{return VolumeMusic;}
		set {AudioMusic.volume = VolumeMusic = value;}
	}
	public static void PlayButtonClick() {
		PlaySound("snd_click");
	}
	public static void PlayMusic(string _name) {
		if (AudioMusic != null)
			AudioMusic.GetComponent<AudioManager>().PlayTrack(_name);
	}
	/// <summary>
	/// A one-shot at the current volume, so overlapping calls do not cut each other off.
	/// </summary>
	public static void PlaySound(string _name) {
		if (AudioSound != null)
			AudioSound.PlayOneShot(Resources.Load<AudioClip>(_name), VolumeSound);
	}
	/// <summary>
	/// Replaces the clip assigned to the shared source, so it interrupts an earlier delayed clip on
	/// that source.
	/// </summary>
	public static void PlaySound(string _name, float _delay) {
		if (AudioSound == null) return;
		AudioSound.clip = Resources.Load<AudioClip>(_name);
		AudioSound.volume = VolumeSound;
		AudioSound.PlayDelayed(_delay);
	}
	/// <summary>
	/// A zero delay plays at once. Otherwise the call is scheduled on the AudioSound object, so
	/// StopSound's cancel also drops sounds that are still pending.
	/// </summary>
	public static void PlaySoundDelayed(string _name, float _delay) {
		if (AudioSound == null) return;
		if (_delay == 0)
			PlaySound(_name);
		else
		LeanTween.delayedCall(AudioSound.gameObject, _delay, () => PlaySound(_name));
	}
	/// <summary>
	/// Uses Camera without a null check. _pos is in viewport coordinates, where 0..1 spans the
	/// view.
	/// </summary>
	public static void PlaySound(string _name, Vector3 _pos) {
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>(_name), Camera.ViewportToWorldPoint(_pos), VolumeSound);
	}
	public static void StopSound() {
		if (AudioSound != null) {
			LeanTween.cancel(AudioSound.gameObject);
			AudioSound.Stop();
		}
	}
	public static void PrintArray(List<int> _array) {
		print(_array.GetType().ToString() + " " + string.Join(", ", new List<int>(_array).ConvertAll(ConvInt).ToArray()));
	}
	public static void PrintArray(List<string> _array) {
		print(_array.GetType().ToString() + " " + string.Join(", ", new List<string>(_array).ConvertAll(ConvString).ToArray()));
	}
	/// <summary>
	/// Unity's integer Range excludes the upper bound, so the result lies in 0.._max-1.
	/// </summary>
	public static int Rand(int _max) {
		return UnityEngine.Random.Range(0, _max);
	}
	public static bool IsBetween(float _value, float _min, float _max) {
		return (_value >= _min && _value <= _max);
	}
	public static bool IsBetween(int _value, int _min, int _max) {
		return (_value >= _min && _value <= _max);
	}
	/// <summary>
	/// Wraps rather than clamps, on the half-open range [_min, _max), and only by one step. With 0
	/// and 5, -1 gives 4, -3 also gives 4, and 5 gives 0.
	/// </summary>
	public static int SetBetween(int _value, int _min, int _max) {
		if (_value < _min) return (_max-1);
		if (_value >= _max) return _min;
		return _value;
	}
	/// <summary>
	/// Returns true when the pointer is over at least one UI raycast target. It returns false when
	/// the pointer is over none or when there is no EventSystem.
	/// </summary>
	public static bool MouseOut() {
		PointerEventData eventData = new PointerEventData(EventSystem.current); 
		eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		if (EventSystem.current != null)
			EventSystem.current.RaycastAll(eventData, results);
		return results.Count > 0;
	}
}

/// <summary>
/// Serialized form of one save slot. Volumes are kept as whole percents.
/// </summary>
[System.Serializable]
public class SaveData
{
	public int ID;
	public string PlayerName = "Player";
	public int LevelMax = 1;
	public int VolumeSound = 50;
	public int VolumeMusic = 50;
	public bool Fullscreen = true;
	public bool SystemCursor;
	public bool ExpertMode;
	public Vector2 Tileset = new Vector2(1f, 1f);
	public int Coins;
	public int[] Upgrades;
	public int[] Trophies;
	public List<int> Missions;
	public List<int> Items;
	public int[] LevelFree;
	public int[] LevelData;
	public int[] LevelTime;
	public List<int> Help;

	/// <summary>
	/// Set only by the parameterless constructor.
	/// </summary>
	public static SaveData Self;

	/// <summary>
	/// Init also resets Reg's progress statics, so building a SaveData this way wipes the live
	/// state.
	/// </summary>
	public SaveData()
	{
		Self = this;
		Init();
	}
	public SaveData(int _pid, string _pname)
	{
		ID = _pid;
		PlayerName = _pname;
		Init();
	}
	/// <summary>
	/// Copies references, not clones. Percent conversion truncates: 0.567 becomes 56.
	/// </summary>
	public void Save()
	{
		VolumeMusic = (int)(Reg.VolumeMusic*100);
		VolumeSound = (int)(Reg.VolumeSound*100);
		Fullscreen = Reg.Fullscreen;
		SystemCursor = Reg.SystemCursor;
		ExpertMode = Reg.ExpertMode;
		Tileset = Reg.Tileset;
		Coins = (int)Reg.Coins.x;
		LevelData = Reg.LevelData;
		LevelFree = Reg.FreeLevels;
		Upgrades = Reg.Upgrades;
		Trophies = Reg.Trophies;
		Items = Reg.Items;
		Missions = Reg.Missions;
		LevelMax = Reg.LevelMax;
		LevelTime = Reg.Times;
		Help = Reg.Help;
	}
	/// <summary>
	/// A record without LevelData is treated as fresh and reset through Init. LevelCurrent is set
	/// to LevelMax, so play resumes at the furthest level.
	/// </summary>
	public void Load()
	{
		if (LevelData == null) {
			Init();
			return;
		}

		Reg.VolumeMusic = VolumeMusic /100f;
		Reg.VolumeSound = VolumeSound /100f;
		Reg.Fullscreen = Fullscreen;
		Reg.SystemCursor = SystemCursor;
		Reg.ExpertMode = ExpertMode;
		Reg.Tileset = Tileset;
		Reg.Coins.x = Reg.Coins.y = Coins;
		Reg.LevelData = LevelData;
		Reg.FreeLevels = LevelFree;
		Reg.Upgrades = Upgrades;
		Reg.Trophies = Trophies;
		Reg.Items = Items;
		Reg.Missions = Missions;
		Reg.LevelCurrent = Reg.LevelMax = LevelMax;
		Reg.Times = LevelTime;
		Reg.Help = Help;
	}
	/// <summary>
	/// Gives each array and list one new instance shared by the record and Reg. Volume, fullscreen
	/// and cursor keep Reg's current values, while expert mode, tileset, coins and progress are
	/// reset.
	/// </summary>
	public void Init()
	{
		VolumeMusic = (int)(Reg.VolumeMusic*100);
		VolumeSound = (int)(Reg.VolumeSound*100);
		Fullscreen = Reg.Fullscreen;
		SystemCursor = Reg.SystemCursor;
		ExpertMode = Reg.ExpertMode = false;
		Tileset = Reg.Tileset = new Vector2(1f, 1f);
		Reg.Coins.x = Reg.Coins.y = Coins = 0;
		LevelData = Reg.LevelData = new int[Reg.LevelsTotal];
		Reg.FreeLevels = LevelFree = null;
		Upgrades = Reg.Upgrades = new int[30];
		Trophies = Reg.Trophies = new int[12];
		Missions = Reg.Missions = new List<int>();
		Items = Reg.Items = new List<int>();
		Reg.LevelCurrent = Reg.LevelMax = LevelMax = 1;
		LevelTime = Reg.Times = new int[Reg.LevelsTotal];
		Help = Reg.Help = new List<int>();
	}
}

/// <summary>
/// Each wrapper returns the LeanTween descriptor, so callers can chain further settings or cancel
/// by id.
/// </summary>
public class Tween : MonoBehaviour
{
	public static LTDescr move(GameObject _go, Vector3 _dest, float _time, float _del = 0f, 
		LeanTweenType _ease = LeanTweenType.easeInOutQuad,  Action<float> _onUpdate = null, Action _onComplete = null)
	{
		return moveLoop(_go, _dest, _time, _del, _ease, LeanTweenType.once, _onUpdate, _onComplete);
	}

	public static LTDescr moveLoop(GameObject _go, Vector3 _dest, float _time, float _del = 0f, 
		LeanTweenType _ease = LeanTweenType.easeInOutQuad, LeanTweenType _loop = LeanTweenType.once, Action<float> _onUpdate = null, Action _onComplete = null)
	{
		return LeanTween.move(_go, _dest, _time).setDelay(_del).setEase(_ease).setLoopType(_loop).setOnUpdate(_onUpdate).setOnComplete(_onComplete);
	}

	/// <summary>
	/// Does not call setLoopType. For any loop type other than once, completion runs _onComplete
	/// and then starts a new move to -_dest. With _dest (0,0.2,0), the object keeps swinging
	/// between (0,0.2,0) and (0,-0.2,0). Each leg is a new tween, so the returned id covers only
	/// the first one; cancel by GameObject to stop the swing.
	/// </summary>
	public static LTDescr moveLocal(GameObject _go, Vector3 _dest, float _time, float _del = 0f, 
		LeanTweenType _ease = LeanTweenType.easeInOutQuad, LeanTweenType _loop = LeanTweenType.once, 
		Action<float> _onUpdate = null, Action _onComplete = null)
	{
		return LeanTween.moveLocal(_go, _dest, _time).setDelay(_del).setEase(_ease).setOnUpdate(_onUpdate).
			setOnComplete(_loop == LeanTweenType.once? _onComplete : () => 
				{if (_onComplete != null) _onComplete(); moveLocal(_go, -_dest, _time, _del, _ease, _loop, _onUpdate, _onComplete);});
	}

	public static LTDescr rotateTo(GameObject _go, Vector3 _dest, float _time, float _del = 0f, 
		LeanTweenType _ease = LeanTweenType.easeInOutQuad, LeanTweenType _loop = LeanTweenType.once, Action<float> _onUpdate = null, Action _onComplete = null)
	{
		return LeanTween.rotate(_go, _dest, _time).setDelay(_del).setEase(_ease).setLoopType(_loop).setOnUpdate(_onUpdate).setOnComplete(_onComplete);
	}

	/// <summary>
	/// Turns _add degrees around the axis _dest.
	/// </summary>
	public static LTDescr rotate(GameObject _go, Vector3 _dest, float _add, float _time, float _del = 0f, 
		LeanTweenType _ease = LeanTweenType.easeInOutQuad, LeanTweenType _loop = LeanTweenType.once, Action<float> _onUpdate = null, Action _onComplete = null)
	{
		return LeanTween.rotateAround(_go, _dest, _add, _time).setDelay(_del).setEase(_ease).setLoopType(_loop).setOnUpdate(_onUpdate).setOnComplete(_onComplete);
	}

	public static LTDescr scale(GameObject _go, Vector3 _scaleTo, float _time, float _del = 0f, 
		LeanTweenType _ease = LeanTweenType.easeInOutQuad, LeanTweenType _loop = LeanTweenType.once, Action<float> _onUpdate= null, Action _onComplete = null)
	{
		return LeanTween.scale(_go, _scaleTo, _time).setDelay(_del).setEase(_ease).setLoopType(_loop).setOnUpdate(_onUpdate).setOnComplete(_onComplete);
	}
		
	public static LTDescr delay(float _time, Action _action) {
		return LeanTween.delayedCall(_time, _action);
	}

	/// <summary>
	/// Has no delay and is not tied to a GameObject, so cancel(GameObject) does not stop it.
	/// </summary>
	public static LTDescr value(float _from, float _to, float _time, LeanTweenType _ease = LeanTweenType.easeInOutQuad, 
		Action<float> _onUpdate = null, Action _onComplete = null)
	{
		return LeanTween.value(_from, _to, _time).setOnUpdate(_onUpdate).setOnComplete(_onComplete).setEase(_ease);
	}

	/// <summary>
	/// Renderers are collected once, when the call is made, so children added later are not faded.
	/// The tween is tied to _go, so cancel(_go) stops it.
	/// </summary>
	public static LTDescr alphaBrute(GameObject _go, float _from, float _to, float _time, float _delay = 0f,
		LeanTweenType _ease = LeanTweenType.easeInOutQuad, LeanTweenType _loop = LeanTweenType.once, Action _onComplete = null)
	{
		Renderer[] sprites = _go.GetComponentsInChildren<Renderer>();
		return LeanTween.value(_go, _from, _to, _time).setDelay(_delay).setLoopType(_loop).setOnUpdate((float alpha) =>
			{SetAlphaGroup(sprites, alpha);}).setOnComplete(_onComplete).setEase(_ease);
	}

	public static LTDescr alphaBruteText(GameObject _go, float _from, float _to, float _time, float _delay = 0f,
		LeanTweenType _ease = LeanTweenType.easeInOutQuad, LeanTweenType _loop = LeanTweenType.once, Action _onComplete = null)
	{
		Renderer[] sprites = _go.GetComponentsInChildren<Renderer>();
		return LeanTween.value(_go, _from, _to, _time).setDelay(_delay).setLoopType(_loop).setOnUpdate((float alpha) =>
			{SetAlphaGroupText(sprites, alpha);}).setOnComplete(_onComplete).setEase(_ease);
	}

	/// <summary>
	/// Reschedules itself after each call and returns nothing, so there is no id to pass to cancel.
	/// </summary>
	public static void DelayRepeat(float _delay, Action _repeat) {
		LeanTween.delayedCall(_delay, ()=>{_repeat(); DelayRepeat(_delay, _repeat);});
	}

	public static void cancel(int _id) {
		LeanTween.cancel(_id);
	}

	public static void cancel(GameObject _go) {
		LeanTween.cancel(_go);
	}

	/// <summary>
	/// Sets an absolute alpha and keeps RGB. Renderers without a SpriteRenderer are skipped.
	/// </summary>
	public static void SetAlphaGroup(Renderer[] sprites, float _alpha)
	{
		foreach (var sprite in sprites) {
			SpriteRenderer spriteRenderer = sprite.GetComponent<SpriteRenderer>();
			if (spriteRenderer != null)
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, _alpha);
		}
	}
	/// <summary>
	/// A SpriteRenderer takes precedence; the TextMesh is checked only when there is none.
	/// </summary>
	public static void SetAlphaGroupText(Renderer[] sprites, float _alpha)
	{
		foreach (var sprite in sprites) {
			SpriteRenderer spriteRenderer = sprite.GetComponent<SpriteRenderer>();
			if (spriteRenderer != null) {
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, _alpha);
			}
			else {
				TextMesh spriteText = sprite.GetComponent<TextMesh>();
				if (spriteText != null)
					spriteText.color = new Color(spriteText.color.r, spriteText.color.g, spriteText.color.b, _alpha);
			}
		}
	}

	/// <summary>
	/// Requires a SpriteRenderer on _sprite itself.
	/// </summary>
	public static void SetAlpha(GameObject _sprite, float _alpha) {
		SpriteRenderer spriteRenderer = _sprite.GetComponent<SpriteRenderer>();
		Color c = spriteRenderer.color;
		spriteRenderer.color = new Color(c.r, c.g, c.b,_alpha);
	}
	public static void SetAlphaSprite(SpriteRenderer _sprite, float _alpha) {
		Color c = _sprite.color;
		_sprite.color = new Color(c.r, c.g, c.b,_alpha);
	}

	public static void SetAlphaText(GameObject _text, float _alpha) {
		Color c = _text.GetComponent<TextMesh>().color;
		_text.GetComponent<TextMesh>().color = new Color(c.r, c.g, c.b,_alpha);
	}
}
