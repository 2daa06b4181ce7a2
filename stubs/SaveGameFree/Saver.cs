// Working replacement of the SaveGameFree asset's Saver (not the real library): objects saved as JSON
// files `name.sav` in Saver.MySavingPath (Application.persistentDataPath by default).
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SaveGameFree
{
	public static class Saver
	{
		static string path;
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string MySavingPath { get => path ?? Application.persistentDataPath; set => path = value; }
		public static event Action<object> OnSaved, OnLoaded;

		public static void InitializeDefault()
		{
			MySavingPath = Application.persistentDataPath;
			Directory.CreateDirectory(MySavingPath);
		}

		static string FileOf(string name) => Path.Combine(MySavingPath, name + ".sav");

		public static void Save<T>(T obj, string name)
		{
			Directory.CreateDirectory(MySavingPath);
			File.WriteAllText(FileOf(name), JsonSerializer.Serialize(obj, options));
			OnSaved?.Invoke(obj);
		}

		public static T Load<T>(string name)
		{
			if (!File.Exists(FileOf(name))) return default;
			T obj = JsonSerializer.Deserialize<T>(File.ReadAllText(FileOf(name)), options);
			OnLoaded?.Invoke(obj);
			return obj;
		}
	}
}
