/*
 * Keeps game settings in two name-to-value dictionaries, one for ints and one for floats, saved
 * together in their own ES2 file. Awake fills factory defaults, asks systemDataSettings for its
 * defaults, loads saved dictionaries over them and then pushes the values into systemDataSettings.
 * SetInt and SetFloat store a value and apply the matching setting at once; Save must be called
 * separately to persist it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemData : MonoBehaviour
{
	public bool resetData;
	public bool SetResolution;
	public Dictionary<string, int> SavedInts;
	public Dictionary<string, float> SavedFloats;
	
	public SystemDataSettings systemDataSettings;
	
	void Awake()
	{
		ResetData();
		systemDataSettings.GetDefaults();
		Load();
		StartUpFromOurSettings();
	}
	
	void Update()
	{
		
	}
	
	/// <summary>
	/// Keys missing from the dictionaries reach the setters as -1; Deadzone and the resolution keys
	/// have no factory value. The resolution is applied only when SetResolution is on and a width
	/// was saved, and a Fullscreen value of 1 means fullscreen.
	/// </summary>
	private void StartUpFromOurSettings()
	{
		if(SetResolution == true && SavedInts.ContainsKey("ResolutionWidth"))
		{
			Screen.SetResolution(GetInt("ResolutionWidth"), GetInt("ResolutionHeight"), 
				(GetInt("Fullscreen") == 1) ? true : false);
		}
		
		systemDataSettings.SetBloom(GetFloat("Bloom"));
		systemDataSettings.SetLensFX(GetFloat("CameraDirt"));
		systemDataSettings.SetBGBlur(GetInt("BGBlur"));
		systemDataSettings.SetBGSat(GetInt("BGSat"));
		systemDataSettings.SetSunShafts(GetInt("SunShafts"));
		systemDataSettings.SetSoundVolume(GetFloat("SoundVolume"));
		systemDataSettings.SetMusicVolume(GetFloat("MusicVolume"));
		systemDataSettings.SetDeadzone(GetFloat("Deadzone"));
		systemDataSettings.SetvSync(GetInt("vSync"));
		
	}
	
	public void ResetData()
	{
		SavedInts = new Dictionary<string, int>();
		SavedFloats = new Dictionary<string, float>();
		
		SetupFactorySettingInts();
		SetupFactorySettingFloats();
	}
	
	public void Save()
	{
		ES2.Save(SavedInts,  "SwindleSystemData.txt?tag="+"SavedInts");
		ES2.Save(SavedFloats,  "SwindleSystemData.txt?tag="+"SavedFloats");
		
		Debug.Log("Saved SystemData");
	}
	
	/// <summary>
	/// A saved dictionary replaces the factory one whole, so default keys absent from that save are
	/// gone and the getters return -1 for them.
	/// </summary>
	public void Load()
	{
		if(ES2.Exists("SwindleSystemData.txt?tag="+"SavedInts") == false)
		{
			SavedInts = new Dictionary<string, int>();
			SetupFactorySettingInts();
		}
		else
		{
			SavedInts = ES2.LoadDictionary<string, int>("SwindleSystemData.txt?tag="+"SavedInts");
		}
		
		if(ES2.Exists("SwindleSystemData.txt?tag="+"SavedFloats") == false)
		{
			SavedFloats = new Dictionary<string, float>();
			SetupFactorySettingFloats();
		}
		else
		{
			SavedFloats = ES2.LoadDictionary<string, float>("SwindleSystemData.txt?tag="+"SavedFloats");
		}
		
		Debug.Log("Loaded SystemData.");
	}
	
	/// <summary>
	/// Called only on freshly created dictionaries; Add would throw on a repeated key.
	/// </summary>
	private void SetupFactorySettingInts()
	{
		SavedInts.Add("BGBlur", 1);
		SavedInts.Add("BGSat", 1);
		SavedInts.Add("SunShafts", 1);
		SavedInts.Add("ShowTutorial", 1);
		SavedInts.Add("vSync", 0);
	}
	
	private void SetupFactorySettingFloats()
	{
		SavedFloats.Add("SoundVolume", 1.0f);
		SavedFloats.Add("MusicVolume", 1.0f);
		SavedFloats.Add("Bloom", 1.0f);
		SavedFloats.Add("CameraDirt", 1.0f);
		SavedFloats.Add("ParticleFX", 1.0f);
	}
	
	/// <summary>
	/// -1 marks a missing key, so callers cannot tell it apart from a stored -1.
	/// </summary>
	public int GetInt(string name)
	{
		int value = -1;
		
		if (!SavedInts.TryGetValue(name, out value)) value = -1;
		
		return value;
	}
	
	/// <summary>
	/// Stores every name but applies only four of them at once. The others take effect when some
	/// other code reads them.
	/// </summary>
	public void SetInt(string name, int value)
	{
		SavedInts[name] = value;
		switch(name)
		{
		case "BGBlur":
			systemDataSettings.SetBGBlur(value);
			break;
		case "BGSat":
			systemDataSettings.SetBGSat(value);
			break;
		case "SunShafts":
			systemDataSettings.SetSunShafts(value);
			break;
		case "vSync":
			systemDataSettings.SetvSync(value);
			break;
		default:
			break;
		}
	}
	
	public float GetFloat(string name)
	{
		float value = -1;
		
		if (!SavedFloats.TryGetValue(name, out value)) value = -1;
		
		return value;
	}
	
	public void SetFloat(string name, float value)
	{
		SavedFloats[name] = value;
		switch(name)
		{
		case "Bloom":
			systemDataSettings.SetBloom(value);
			break;
		case "CameraDirt":
			systemDataSettings.SetLensFX(value);
			break;
		case "SoundVolume":
			systemDataSettings.SetSoundVolume(value);
			break;
		case "MusicVolume":
			systemDataSettings.SetMusicVolume(value);
			break;
		case "Deadzone":
			systemDataSettings.SetDeadzone(value);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Treats the -1 missing marker as the full level 1.0.
	/// </summary>
	public float GetParticleFXLevel()
	{
		float particleFX = GetFloat("ParticleFX");
		if(particleFX == -1)
		{
			particleFX = 1.0f;
		}
		return particleFX;
	}
}
