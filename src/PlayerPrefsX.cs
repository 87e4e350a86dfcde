/*
 * Stores arrays and a Vector3 in PlayerPrefs as single delimited strings. Bool, int and float
 * arrays are joined with "|" and parsed back with Convert, and string arrays use a given separator
 * or a newline. Setters return false for an empty array or when SetString throws. For a missing
 * key, getters return an empty array, or their default overloads fill defaultSize slots with
 * defaultValue. A stored array is returned at whatever length it was saved.
 */
using UnityEngine;
using System;
using System.Text;


public static class PlayerPrefsX
{
	public static bool SetVector3 (string key, Vector3 vector)
	{
		// Goes through SetFloatArray, so the vector is stored as "x|y|z".
		return PlayerPrefsX.SetFloatArray (key, new float[]
		                                       {
			vector.x,
			vector.y,
			vector.z
		});
	}
	public static Vector3 GetVector3 (string key)
	{
		float[] farray = PlayerPrefsX.GetFloatArray (key);
		// A missing key reads as an empty array and so gives Vector3.zero; any values past the
		// third are ignored.
		if (farray.Length < 3) {
			return Vector3.zero;
		}
		return new Vector3 (farray [0], farray [1], farray [2]);
	}
	public static bool SetBoolArray (string key, params bool[] boolArray)
	{
		// Rejected without writing, since an empty string would read back as one empty element,
		// not as an empty array.
		if (boolArray.Length == 0) {
			return false;
		}
		StringBuilder stringBuilder = new StringBuilder ();
		// A separator goes after every element but the last: {true, false, true} becomes
		// "True|False|True".
		for (int i = 0; i < boolArray.Length - 1; i++) {
			stringBuilder.Append (boolArray [i]).Append ("|");
		}
		stringBuilder.Append (boolArray [boolArray.Length - 1]);
		try {
			PlayerPrefs.SetString (key, stringBuilder.ToString ());
		} catch (Exception e) {
			return false;
		}
		return true;
	}
	public static bool[] GetBoolArray (string key)
	{
		if (PlayerPrefs.HasKey (key)) {
			string[] stringArray = PlayerPrefs.GetString (key).Split ("|" [0]);
			bool[] boolArray = new bool[stringArray.Length];
			for (int i = 0; i < stringArray.Length; i++) {
				// Convert.ToBoolean accepts only "True" or "False", in any case; any other text
				// throws.
				boolArray [i] = Convert.ToBoolean (stringArray [i]);
			}
			return boolArray;
		}
		return new bool[0];
	}
	public static bool[] GetBoolArray (string key, bool defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey (key)) {
			return PlayerPrefsX.GetBoolArray (key);
		}
		bool[] array = new bool[defaultSize];
		for (int i = 0; i < defaultSize; i++) {
			array [i] = defaultValue;
		}
		return array;
	}
	public static bool SetIntArray (string key, params int[] intArray)
	{
		if (intArray.Length == 0) {
			return false;
		}
		StringBuilder stringBuilder = new StringBuilder ();
		for (int i = 0; i < intArray.Length - 1; i++) {
			// {3, -1, 7} is stored as "3|-1|7".
			stringBuilder.Append (intArray [i]).Append ("|");
		}
		stringBuilder.Append (intArray [intArray.Length - 1]);
		try {
			PlayerPrefs.SetString (key, stringBuilder.ToString ());
		} catch (Exception e) {
			return false;
		}
		return true;
	}
	public static int[] GetIntArray (string key)
	{
		if (PlayerPrefs.HasKey (key)) {
			string[] stringArray = PlayerPrefs.GetString (key).Split ("|" [0]);
			int[] intArray = new int[stringArray.Length];
			for (int i = 0; i < stringArray.Length; i++) {
				// Throws on text that is not a whole number, such as a value saved by
				// SetFloatArray.
				intArray [i] = Convert.ToInt32 (stringArray [i]);
			}
			return intArray;
		}
		return new int[0];
	}
	public static int[] GetIntArray (string key, int defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey (key)) {
			return PlayerPrefsX.GetIntArray (key);
		}
		int[] array = new int[defaultSize];
		for (int i = 0; i < defaultSize; i++) {
			array [i] = defaultValue;
		}
		return array;
	}
	public static bool SetFloatArray (string key, params float[] floatArray)
	{
		if (floatArray.Length == 0) {
			return false;
		}
		StringBuilder stringBuilder = new StringBuilder ();
		for (int i = 0; i < floatArray.Length - 1; i++) {
			// Append and Convert.ToSingle both use the current culture, so under a comma-decimal
			// culture 1.5 is stored as "1,5" and only reads back under a culture that parses it
			// that way.
			stringBuilder.Append (floatArray [i]).Append ("|");
		}
		stringBuilder.Append (floatArray [floatArray.Length - 1]);
		try {
			PlayerPrefs.SetString (key, stringBuilder.ToString ());
		} catch (Exception e) {
			return false;
		}
		return true;
	}
	public static float[] GetFloatArray (string key)
	{
		if (PlayerPrefs.HasKey (key)) {
			string[] stringArray = PlayerPrefs.GetString (key).Split ("|" [0]);
			float[] floatArray = new float[stringArray.Length];
			for (int i = 0; i < stringArray.Length; i++) {
				floatArray [i] = Convert.ToSingle (stringArray [i]);
			}
			return floatArray;
		}
		return new float[0];
	}
	public static float[] GetFloatArray (string key, float defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey (key)) {
			return PlayerPrefsX.GetFloatArray (key);
		}
		float[] array = new float[defaultSize];
		for (int i = 0; i < defaultSize; i++) {
			array [i] = defaultValue;
		}
		return array;
	}
	public static bool SetStringArray (string key, char separator, params string[] stringArray)
	{
		if (stringArray.Length == 0) {
			return false;
		}
		try {
			// String.Join does not escape the separator, so {"a|b"} saved with '|' reads back as
			// {"a", "b"}.
			PlayerPrefs.SetString (key, string.Join (separator.ToString (), stringArray));
		} catch (Exception ex) {
			return false;
		}
		return true;
	}
	public static bool SetStringArray (string key, params string[] stringArray)
	{
		// The default overloads use a newline as the separator.
		if (!PlayerPrefsX.SetStringArray (key, "\n" [0], stringArray)) {
			return false;
		}
		return true;
	}
	public static string[] GetStringArray (string key, char separator)
	{
		if (PlayerPrefs.HasKey (key)) {
			// An empty stored string reads back as one empty element.
			return PlayerPrefs.GetString (key).Split (new char[]
			                                          {
				separator
			});
		}
		return new string[0];
	}
	public static string[] GetStringArray (string key)
	{
		if (PlayerPrefs.HasKey (key)) {
			return PlayerPrefs.GetString (key).Split ("\n" [0]);
		}
		return new string[0];
	}
	public static string[] GetStringArray (string key, char separator, string defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey (key)) {
			return PlayerPrefs.GetString (key).Split (new char[]
			                                          {
				separator
			});
		}
		// Defaults are used only when the key is absent; a stored value is returned at its own
		// length.
		string[] array = new string[defaultSize];
		for (int i = 0; i < defaultSize; i++) {
			array [i] = defaultValue;
		}
		return array;
	}
	public static string[] GetStringArray (string key, string defaultValue, int defaultSize)
	{
		return PlayerPrefsX.GetStringArray (key, "\n" [0], defaultValue, defaultSize);
	}
}
