/*
 * Stores and reads int, float and string settings by key through Unity PlayerPrefs, with the
 * overload chosen by the value type; Flush writes pending changes to disk.
 */
using System.Xml.Serialization;
using System.Security.Cryptography;

using UnityEngine;

public class SaveSettingFile {
	public SaveSettingFile(string fileName) {
	}

	public void Save(string Key, int value) {
		PlayerPrefs.SetInt( Key, value );
		return;
	}
	public void Save(string Key, float value) {
		PlayerPrefs.SetFloat( Key, value );
		return;
	}
	public void Save(string Key, string value) {
		PlayerPrefs.SetString( Key, value );
		return;
	}
	public bool HasKey(string Key) {
		return PlayerPrefs.HasKey(Key);
	}
	public void Flush() {
		PlayerPrefs.Save();
	}
	public int Load (string Key, int defaultValue) {
		// Returns defaultValue when the key is absent, and the float and string overloads do the
		// same.
		return PlayerPrefs.GetInt( Key, defaultValue );
	}
	public float Load (string Key, float defaultValue) {
		return PlayerPrefs.GetFloat( Key, defaultValue );
	}
	public string Load (string Key, string defaultValue) {
		return PlayerPrefs.GetString( Key, defaultValue );
	}

	public void ResetSave() {
		// Removes every PlayerPrefs key, not only the ones written through this class.
		PlayerPrefs.DeleteAll();
	}

}
