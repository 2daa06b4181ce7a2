/*
 * Returns a file's bytes, or logs and returns an empty array when the file does not exist.
 */
using UnityEngine;
using System.IO;

public class FileReader {

	public byte[] ReadFileBin(string _path) {
		if (!File.Exists(_path)) {
			Debug.Log("FileReader: no file " + _path);
			return new byte[0];
		}
		return File.ReadAllBytes(_path);
	}
}
