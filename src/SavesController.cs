/*
 * Stores player progress in one PlayerPrefs string, with fields separated by ';' and arrays joined
 * by ':', followed by a key index and a signature. SaveSettings picks a random index into keys,
 * signs the text with GenerateSig and saves it. LoadSettings recomputes the signature over
 * everything before the last ';' and only parses when it matches. The object survives scene loads
 * and is reached through the static me.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class SavesController : MonoBehaviour {

	public static SavesController	me				= null;
	public int						fruitsCount;
	public int						expCount;
	public float					milesCount;
	public int						complexity;
	public int[]					levels			= new int[6]; // 1 for buy
	public int[]					animals			= new[] {1, 0, 0, 0, 0, 0}; //1 for buy
	public int[]					continents		= new[] {1, 0, 0, 0, 0}; //1 for buy

	/// <summary>
	/// ResetSettings sets this to {0, 6, 0, 0, 0}, which differs from this initializer.
	/// </summary>
	public int[]					lastAnimal		= new[] {0, 5, 10, 15, 20};
	public int						currentAnimal;
	public int						currentLevel;
	public int						currentContinent;

	public int[]					purchasedItems; //1 for buy
	public int[]					equippedItems; //1 for equip
	public float[]					bonusItems; //0 - in-game letter, 1 - collectable carrots, 2 - upg for secret bonus, 3 - upg for special bonus

	public int						totalCollect	= 0;


	/// <summary>
	/// One entry is chosen by index for each save, and that index is stored in the save so loading
	/// can use the same entry.
	/// </summary>
	private readonly string[] keys = {
		"SAVE_KEY_PLACEHOLDER_1", "SAVE_KEY_PLACEHOLDER_2", "SAVE_KEY_PLACEHOLDER_3", "SAVE_KEY_PLACEHOLDER_4", "SAVE_KEY_PLACEHOLDER_5"
	};

	private void Awake() {
		me = this;
	}
	
	// Use this for initialization
	private void Start () {
		// Keeps this object across scene loads, so me stays valid after the level changes.
		DontDestroyOnLoad(gameObject);
		LoadSettings();
	}

	public void LoadSettings() {

		var ps = PlayerPrefs.GetString("_SavesController", string.Empty);
		// With no saved string, every field keeps its current value.
		if (string.IsNullOrEmpty(ps)) return;

		var values = ps.Split(new[]{';'}, StringSplitOptions.RemoveEmptyEntries);
		// Strings with fewer than 6 fields are ignored.
		if (values.Length < 6) return;


		try {
			var sig = values[values.Length - 1];
			// If ps ends with ";2;<sig>", raw is everything up to and including that "2", which is
			// exactly the text SaveSettings signed.
			var raw = ps.Substring(0, ps.Length - (values[values.Length - 1].Length + 1));
			var calc_sig = GenerateSig(raw, Int32.Parse(values[values.Length - 2]));
			if (calc_sig != sig) return;

	        fruitsCount = int.Parse(values[0]);
	        expCount = int.Parse(values[1]);
		    // Floats are parsed with the current culture, matching how StringBuilder.Append wrote
		    // them.
		    milesCount = float.Parse(values[2]);
	        complexity = int.Parse(values[3]);
	        var s = values[4].Split(new[] {':'}, StringSplitOptions.RemoveEmptyEntries);
	        levels = new int[s.Length];
	        for (var i = 0; i < levels.Length; i++) {
	            levels[i] = int.Parse(s[i]);
	        }
	        s = values[5].Split(new[] {':'}, StringSplitOptions.RemoveEmptyEntries);
	        animals = new int[s.Length];
	        for (var i = 0; i < animals.Length; i++) {
	            animals[i] = int.Parse(s[i]);
	        }
	        s = values[6].Split(new[] {':'}, StringSplitOptions.RemoveEmptyEntries);
	        continents = new int[s.Length];
	        for (var i = 0; i < continents.Length; i++) {
	            continents[i] = int.Parse(s[i]);
	        }
	        s = values[7].Split(new[] {':'}, StringSplitOptions.RemoveEmptyEntries);
	        lastAnimal = new int[s.Length];
	        for (var i = 0; i < lastAnimal.Length; i++) {
	            lastAnimal[i] = int.Parse(s[i]);
	        }

	        currentAnimal = int.Parse(values[8]);
	        currentLevel = int.Parse(values[9]);
	        currentContinent = int.Parse(values[10]);
	        s = values[11].Split(new[] {':'}, StringSplitOptions.RemoveEmptyEntries);
	        purchasedItems = new int[s.Length];

	        for (var i = 0; i < purchasedItems.Length; i++) {
	            purchasedItems[i] = int.Parse(s[i]);
	        }

	        s = values[12].Split(new[] {':'}, StringSplitOptions.RemoveEmptyEntries);
	        equippedItems = new int[s.Length];

	        for (var i = 0; i < equippedItems.Length; i++) {
	            equippedItems[i] = int.Parse(s[i]);
	        }

			s = values[13].Split(new[] {':'}, StringSplitOptions.RemoveEmptyEntries);
			bonusItems = new float[s.Length];
			
			for (var i = 0; i < bonusItems.Length; i++) {
				bonusItems[i] = float.Parse(s[i]);
			}

			// The full layout is 15 data fields, then the key index and the signature, for 17
			// fields in all.
			totalCollect = int.Parse(values[14]);
		}
		catch {}
	}

	public void SaveSettings() {
		
		// A new System.Random is created for each save to pick which key signs it.
		var secret = new System.Random().Next(0, keys.Length);

		var sb = new StringBuilder();
		sb.Append(fruitsCount);
		sb.Append(';');
		sb.Append(expCount);
		sb.Append(';');
		sb.Append(milesCount);
		sb.Append(';');
		sb.Append(complexity);
		sb.Append(';');
		for (var i = 0; i < levels.Length; i++) {
			sb.Append(levels[i].ToString());
			if (i != levels.Length - 1)
				sb.Append(':');
		}
		sb.Append(';');
		for (var i = 0; i < animals.Length; i++) {
			sb.Append(animals[i].ToString());
			if (i != animals.Length - 1)
				sb.Append(':');
		}
		sb.Append(';');
		for (var i = 0; i < continents.Length; i++) {
			sb.Append(continents[i].ToString());
			if (i != continents.Length - 1)
				sb.Append(':');
		}
		sb.Append(';');
		for (var i = 0; i < lastAnimal.Length; i++) {
			sb.Append(lastAnimal[i].ToString());
			if (i != lastAnimal.Length - 1)
				sb.Append(':');
		}
		sb.Append(';');

		sb.Append(currentAnimal);
		sb.Append(';');
		sb.Append(currentLevel);
		sb.Append(';');
		sb.Append(currentContinent);
		sb.Append(';');

		for (var i = 0; i < purchasedItems.Length; i++) {
			sb.Append(purchasedItems[i].ToString());
			if (i != purchasedItems.Length - 1)
				sb.Append(':');
		}

		sb.Append(';');
		for (var i = 0; i < equippedItems.Length; i++) {
			sb.Append(equippedItems[i].ToString());
			if (i != equippedItems.Length - 1)
				sb.Append(':');
		}

		sb.Append(';');
		for (var i = 0; i < bonusItems.Length; i++) {
			sb.Append(bonusItems[i].ToString());
			if (i != bonusItems.Length - 1)
				sb.Append(':');
		}

		sb.Append(';');
		sb.Append(totalCollect);

		sb.Append(';');
		sb.Append(secret);
		// The signature covers every data field plus the key index just appended.
		var sig = GenerateSig(sb.ToString(), secret);
		sb.Append(';');
		sb.Append(sig);

		PlayerPrefs.SetString("_SavesController", sb.ToString());
    }

	public void ResetSettings() {
		fruitsCount			= 0;
		expCount			= 0;
		milesCount			= 0;
		complexity			= 0;
		levels				= new int[levels.Length];
		animals				= new int[animals.Length];
		// The first level and the first animal start owned.
		levels[0]			= animals[0] = 1;
		continents			= new[] {1, 0, 0, 0, 0};
		lastAnimal			= new[] {0, 6, 0, 0, 0};
		currentAnimal		= 0;
		currentLevel		= 1;
		currentContinent	= 0;
		purchasedItems		= new int[purchasedItems.Length];
		equippedItems		= new int[equippedItems.Length];
		// Items 0, 3 and 6 start both purchased and equipped.
		purchasedItems[0]	= purchasedItems[3] = purchasedItems[6] = equippedItems[0] = equippedItems[3]	= equippedItems[6]	= 1;
		// The 10f literal makes this a float array.
		bonusItems			= new[] {3, 10, 10, 10f};

		totalCollect	= 0;
		// Turns both help screens back on for a fresh start.
		PlayerPrefs.SetInt("ShowGameHelp", 1);
		PlayerPrefs.SetInt("ShowHelp", 1);

		SaveSettings();
	}

	private string GenerateSig(string str, int secret) {
		// Empty input yields an empty signature.
		if (string.IsNullOrEmpty(str)) return string.Empty;
		var md5  = MD5.Create();
		var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str + keys[secret]));
		var sb = new StringBuilder();
		foreach (var t in hash) {
			// Each hash byte is appended as a decimal number with no separator, so bytes 7 and 200
			// give "7200" and the signature length varies.
			sb.Append(t);
		}
		return sb.ToString();
	}


}
