/*
 * Packs each level's results into one int of Reg.LevelData and unpacks them, then turns the totals
 * into trophy tests and "value/max" strings. GetGlobalData must run before the tests and strings
 * that read Passed, NoHints, Perfect and Stars, because those keep only the totals of its last
 * run.
 */
using UnityEngine;

public class Achievement {

	// Reg.LevelData[level]: биты 0-1 stars, 2 prfct, 3-10 hints, 11-18 combo, 19-24 undos, 25-30 wilds
	public static int CoinsTarget = 5000;
	public static int Passed, NoHints, Perfect, Stars;

	/// <summary>
	/// Null data or an out-of-range level gives all zeros. For example, v = 13 (binary 1101) gives
	/// stars 1, prfct 1 and hints 1.
	/// </summary>
	public static LevelData GetLevelData(int _level) {
		LevelData d = new LevelData();
		if (Reg.LevelData == null || _level < 0 || _level >= Reg.LevelData.Length)
			return d;
		int v = Reg.LevelData[_level];
		d.stars = v & 3;
		d.prfct = (v >> 2) & 1;
		d.hints = (v >> 3) & 255;
		d.combo = (v >> 11) & 255;
		d.undos = (v >> 19) & 63;
		d.wilds = (v >> 25) & 63;
		return d;
	}

	public static void SetLevelData(int _level, LevelData _data) {
		if (Reg.LevelData == null || _level < 0 || _level >= Reg.LevelData.Length)
			return;
		// Each field is clamped to its bit width so it cannot spill into the next one, so hints
		// 300 is stored as 255.
		Reg.LevelData[_level] = Mathf.Clamp(_data.stars, 0, 3) | Mathf.Clamp(_data.prfct, 0, 1) << 2
			| Mathf.Clamp(_data.hints, 0, 255) << 3 | Mathf.Clamp(_data.combo, 0, 255) << 11
			| Mathf.Clamp(_data.undos, 0, 63) << 19 | Mathf.Clamp(_data.wilds, 0, 63) << 25;
	}

	// счётчики для кубков; магазин считает их при открытии
	public static void GetGlobalData() {
		Passed = NoHints = Perfect = Stars = 0;
		for (int i = 0; Reg.LevelData != null && i < Reg.LevelData.Length; i++) {
			LevelData d = GetLevelData(i);
			Stars += d.stars;
			Perfect += d.prfct;
			// Only levels with at least one star count as passed, and only passed levels can count
			// as hintless, while Perfect adds the flag of every level.
			if (d.stars > 0) {
				Passed++;
				if (d.hints == 0)
					NoHints++;
			}
		}
	}

	public static bool IsLevelsWithoutHint(int _count) {
		return NoHints >= _count;
	}

	public static bool IsSkipLevels(int _count) {
		return Passed >= _count;
	}

	public static bool IsPerfectLevels(int _count) {
		return Perfect >= _count;
	}

	public static bool IsCoins() {
		return Reg.Coins.x >= CoinsTarget;
	}

	public static bool IsStars() {
		return Stars >= Reg.LevelsTotal * 3;
	}

	public static bool IsUpBuffs() {
		for (int i = 0; i < 5; i++)
			if (Reg.Upgrades[i] < 2)
				return false;
		return true;
	}

	public static bool IsUpDecor() {
		for (int i = 5; i < Reg.Upgrades.Length; i++)
			if (Reg.Upgrades[i] != 1)
				return false;
		return true;
	}

	public static string GetHintsString(int _count) {
		return Count(NoHints, _count);
	}

	public static string GetSkipString(int _count) {
		return Count(Passed, _count);
	}

	public static string GetPerfectString(int _count) {
		return Count(Perfect, _count);
	}

	public static string GetCoinsString() {
		return Count((int)Reg.Coins.x, CoinsTarget);
	}

	public static string GetStarsString() {
		return Count(Stars, Reg.LevelsTotal * 3);
	}

	/// <summary>
	/// Caps the shown value at the maximum, so 7000 coins against a target of 5000 reads
	/// "5000/5000".
	/// </summary>
	static string Count(int _value, int _max) {
		return Mathf.Min(_value, _max) + "/" + _max;
	}
}
