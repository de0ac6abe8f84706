/*
 * Keeps the game's persistent values in two in-memory dictionaries, one of ints and one of
 * strings; floats are stored as invariant-culture strings and bools as ints. SaveCurrentGame
 * flattens each dictionary to "key|value,key|value" text and passes it through
 * StringEncryption.Encrypt. It then writes both with BinaryFormatter to the file whose path is
 * itself kept under the file_path string key. LoadFileIntoSaveGame reverses these steps, and a
 * SerializationBinder lets only SaveData come back from the file. SaveLoad lives on a GameObject
 * that persists across scenes and exposes the shared instance through its static field.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

// First SaveData is created, which will be persistently saved.
// This class just holds the data for saving games


[Serializable]
public class SaveData
{
	/// <summary>
	/// Both fields hold the encrypted flat text and start empty, so a new SaveData never holds null
	/// strings.
	/// </summary>
	public string strings = string.Empty;
	public string ints = string.Empty;
}


//////////////////////


// This class handles Serializing of the data to actual files on disk and some basic operations.
// It stores int, string and float data
public class SaveGame
{
	/// <summary>
	/// Shared by saving and loading; loading also attaches SaveDataBinder to it.
	/// </summary>
	public BinaryFormatter formatter;

	public Dictionary<string, int> ints;
	public Dictionary<string, string> strings;

	public SaveData data;

	public SaveGame ()
	{
		formatter = new BinaryFormatter ();

		ints = new Dictionary<string, int> ();
		strings = new Dictionary<string, string> ();
        
		data = new SaveData ();
	}

}


/////////////////////


// The SaveLoad class actually exposes stuff to the outside world, and you can access it
// directly from enemies etc. via [typename].instance.yourfunction(...);

public class SaveLoad : MonoBehaviour
{
    public static SaveLoad instance;
    
    SaveGame saveGame;
    
    /// <summary>
    /// Appended to the timestamp to form each save file's name.
    /// </summary>
    public static string SAVE_FILE_EXT = ".securesave";
	
	// We use no initialization via start -> no manual starting, prevents problems.
	public void Awake ()
	{
		Init ();
	}

	public void Init ()
	{
		instance = this;
		saveGame = new SaveGame(); // Begin to save as fresh game
		// The GameObject survives scene loads, so the same save data carries across levels.
		DontDestroyOnLoad (this);
	}
    
	// Initializes a new game.
    // Stores the save filepath (named by date), version, seed and level progress.
    public void CreateNewGameData ()
	{
        // Replaces the whole in-memory save, so nothing from a previous game carries over.
        saveGame = new SaveGame();
		
        // The save filepath: date + extension
		// 24-hour "HH", so a game started in the afternoon does not overwrite one started at the
		// same time in the morning.
		string date = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss");
		
		string filename = date + SAVE_FILE_EXT;
		
		string savedGameFolderPath = Application.persistentDataPath;
		
		// Path.GetFileName keeps only the name part before it is joined to the persistent data
		// folder.
		string save_file_path = Path.Combine(savedGameFolderPath, Path.GetFileName(filename));
		
		SetString ("file_path", save_file_path);

		// Stored through SetAsFloat, so the version lives in the strings dictionary as text.
		SetAsFloat ("version", RI.VERSION);
        
		// Random.Range with int arguments excludes the upper bound, so the seed can be any int
		// except Int32.MaxValue.
		SetInt ("seed", UnityEngine.Random.Range(Int32.MinValue,Int32.MaxValue));

		// Written with slashes, because SetString rejects commas and bars.
		SetString ("start_date", System.DateTime.Now.ToString("yyyy/MM/dd"));
		
		SetInt ("seconds_played", 0);
		SetInt ("seconds_played_total", 0);

		SetInt ("level_passed", 1);
		SetInt ("current_level", 0);
		SetInt ("current_level_biome", 0);
        
        SetInt ("tutorial_played", 0);

		// 100 levels
		for (int i = 0; i < 100; i++)
		{
			// set level as unlocked (1) if its level 0. Otherwise as locked (0)
			int unlocked = (i == 0 ? 1 : 0);
			
			// Creates the keys level_0 to level_99; only level_0 starts unlocked at 1.
			SetInt ("level_" + i, unlocked);
		}

		// last_opened is set here as well, so a new game counts as opened now.
		UpdateLastOpenedTime ();

		// Resources you start the game with:
		SetInt (Collectables.MANA.ToString(), 200);
		SetInt (Collectables.ADAMANT.ToString(), 0);
		SetInt (Collectables.FLAMESTONE.ToString(), 0);
		SetInt (Collectables.DIAMOND.ToString(), 1);
		SetInt (Collectables.RADIANT_STALK.ToString(), 1);

		// The key for the spell's level comes from SpellType.spellLevelKeys, indexed by the enum
		// value, and it starts at level 1.
		SetInt (SpellType.spellLevelKeys[(int)SpellType.Spell.SPARK_SHOT], 1);

		// Games started in the editor always get explorer mode. Elsewhere the key is left unset,
		// and GetInt reads it as 0.
		if (Application.isEditor)
		{
			SetInt("explorer_mode", 1);
		}
	}

	// Encodes and saves data to actual file.

	public void SaveCurrentGame ()
	{
		// will overwrite already saved stuff with current status.
		saveGame.data.strings = StringEncryption.Encrypt (StringDictToString (saveGame.strings));
		saveGame.data.ints = StringEncryption.Encrypt (IntDictToString (saveGame.ints));
        
        // Needs a file_path entry, set by CreateNewGameData or LoadFileIntoSaveGame; without one,
        // this lookup throws KeyNotFoundException.
        string save_file_path = saveGame.strings ["file_path"];
        
		// File.Create truncates an existing file, so the whole save is rewritten each time.
		FileStream file = File.Create (save_file_path);

		saveGame.formatter.Serialize (file, saveGame.data);
		file.Close ();
	}

    public void DeleteCurrentGame ()
    {
        // GetString returns an empty string when no path is set. File.Exists returns false for
        // that, so nothing is deleted.
        string filepath = GetString("file_path");
        
        if (File.Exists(filepath))
        {
            File.Delete(filepath);
        }
        
    }
    
	public void LoadSaveGame (string filePath)
	{
		// Loads into the current SaveGame object, replacing its data and both dictionaries.
		LoadFileIntoSaveGame (filePath, saveGame);
        
        UpdateLastOpenedTime();
	}
	
	// Decode and load data. Filepath is the actual thing
	public void LoadFileIntoSaveGame (string filePath, SaveGame save)
	{
            // File.Open throws if the file is missing, and that happens before the fallback below
            // can apply.
            FileStream file = File.Open(filePath, FileMode.Open);
			
			try
			{
				// throws an exception when the saved file is not in the right format
				save.formatter.Binder = new SaveDataBinder();
				save.data = (SaveData)save.formatter.Deserialize(file);
			}
			catch
			{
				Debug.LogWarning ("Couldn't deserialize SaveGame. Creating new!");
				
				// set default
				save.data = new SaveData();
			}
			
            file.Close();

            // A fallback SaveData from a failed read holds empty strings, which go through Decrypt
            // just like real data.
            save.data.strings = StringEncryption.Decrypt(save.data.strings);
            save.data.ints = StringEncryption.Decrypt(save.data.ints);

            // Both dictionaries are replaced wholesale by what the file held.
            save.ints = StringToIntDict(save.data.ints);
            save.strings = StringToStringDict(save.data.strings);

            // The path the file was read from overrides any stored file_path, so a moved or
            // renamed file is saved back to where it was loaded from.
            save.strings["file_path"] = filePath;
    }

	// Stores the current Unix epoch time in seconds.
	void UpdateLastOpenedTime ()
	{

		DateTime day0thOfUnix = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// Any fraction of a second is dropped when the total is cast to int.
		int secondsSinceEpoch = (int)(System.DateTime.UtcNow - day0thOfUnix).TotalSeconds;
		
		SetInt ("last_opened", secondsSinceEpoch);
	}




	// ints and floats!

	public void SetString (string id, string value)
	{
		// Bars and commas are the separators of the flat format, so a value holding either would
		// split into extra tokens on load. Only values are checked, not keys.
		bool hasBar = value.IndexOf ("|", StringComparison.OrdinalIgnoreCase) >= 0;
		bool hasComma = value.IndexOf (",", StringComparison.OrdinalIgnoreCase) >= 0;
		if (hasBar || hasComma) {
			throw new Exception ("Supplied string contains a bar or comma. This breaks the serializer.");
		}
		saveGame.strings [id] = value;
	}

	public string GetString (string id)
	{
		// A missing key reads as an empty string instead of throwing.
		return saveGame.strings.ContainsKey (id) ? saveGame.strings [id] : string.Empty;
	}

	public void SetInt (string id, int value)
	{
		saveGame.ints [id] = value;
	}

	public int GetInt (string id)
	{
		// A missing key reads as 0, so an unset flag counts as off.
		return saveGame.ints.ContainsKey (id) ? saveGame.ints [id] : 0;
	}

	// Booleans are stored as ints.
	public bool GetAsBool (string id)
	{
		// Any nonzero int reads as true.
		return System.Convert.ToBoolean (GetInt (id));
	}
	
	public bool GetFloatAsBool (string id)
	{
		// Reads the float text; 0 and a missing key give false, and any other number gives true.
		return System.Convert.ToBoolean (GetAsFloat (id));
	}
	public void SetAsBool (string id, bool value)
	{
		SetInt (id, System.Convert.ToInt32 (value));
	}
	
	// "floats" are actually strings!
	public void SetAsFloat (string id, float value)
	{
		// Invariant culture always writes a decimal point, never a comma, which SetString would
		// reject; for example, 1.5 is stored as "1.5".
		SetString (id, value.ToString (CultureInfo.InvariantCulture));
	}
	
	public float GetAsFloat (string id)
	{
		string str = GetString (id);
		if (str == string.Empty)
		{
			return 0f;
		} else {
			// float.Parse throws on text that is not a number, for example a value stored with
			// SetString under the same id.
			return float.Parse(str, CultureInfo.InvariantCulture);
		}
	}

	// Directly alter count of something in save game.
	public void AddToInt (string id, int value)
	{
		// A missing key starts from 0, so AddToInt("x", 3) on an empty save stores 3.
		SetInt (id, GetInt (id) + value);
	}
	
	public void AddToFloat (string id, float value)
	{
		// Reads, adds and writes the value back as text; a missing key starts from 0f.
		SetAsFloat (id, GetAsFloat (id) + value);
	}

	private Dictionary<string, int> StringToIntDict (string s)
	{
		Dictionary<string, int> d = new Dictionary<string, int> ();
        
        if(s == null)
        {
            Debug.LogWarning("Could not create dictionary, because string is null!");
            return d;
        }
        
		// Splitting on both separators gives keys and values in turn: "a|1,b|2" becomes a, 1, b,
		// 2, and then a maps to 1 and b to 2. int.Parse throws on a non-number, and Add throws on
		// a repeated key.
		string[] structs = s.Split (new Char[]{ '|', ',' }, StringSplitOptions.RemoveEmptyEntries);

        // step through key/value pairs
		for (int i = 0; i < structs.Length; i += 2)
		{
			d.Add (structs [i], int.Parse (structs [i + 1]));
		}
		return d;
	}

	private Dictionary<string, string> StringToStringDict (string s)
	{
		Dictionary<string, string> d = new Dictionary<string, string> ();
        
        if(s == null)
        {
            Debug.LogWarning("Could not create dictionary, because string is null!");
            return d;
        }
        
		// Same pairing as StringToIntDict, but values are kept as text.
		string[] structs = s.Split (new Char[]{ '|', ',' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < structs.Length; i += 2)
		{
			d.Add (structs [i], structs [i + 1]);
		}
		return d;
	}
	
	private string IntDictToString (Dictionary<string, int> d)
	{
		string s = string.Empty;
		foreach (KeyValuePair<string, int> kv in d)
		{
			// Each pair is written as key|value followed by a comma, and the trailing comma is
			// trimmed. So {a:1, b:2} gives "a|1,b|2", and an empty dictionary gives an empty
			// string.
			s += kv.Key + "|" + kv.Value + ",";
		}
		s = s.TrimEnd (new Char[]{ ',' });
		return s;
	}

	private string StringDictToString (Dictionary<string, string> d)
	{
		string s = string.Empty;
		foreach (KeyValuePair<string, string> kv in d)
		{
			s += kv.Key + "|" + kv.Value + ",";
		}
		s = s.TrimEnd (new Char[]{ ',' });
		return s;
	}

	// Only the save data type may be read from a save file.
	private class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Any type name other than SaveData's full name throws, and the caller's catch turns that
		/// into a fresh SaveData.
		/// </summary>
		public override Type BindToType (string assemblyName, string typeName)
		{
			if (typeName == typeof(SaveData).FullName)
			{
				return typeof(SaveData);
			}
			throw new SerializationException ("Unexpected type in save file: " + typeName);
		}
	}
}
