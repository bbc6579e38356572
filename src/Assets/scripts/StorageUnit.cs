/*
 * Keeps string values under IDs in memory. When persistent, it mirrors each value into PlayerPrefs
 * under a key made from the storage key and the ID. A '%'-separated index of all IDs is rewritten
 * on each save and read back by Load in the constructor. The typed getters parse the stored string
 * and fall back to 0 or false when the ID is absent or cannot be parsed.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorageUnit {
	
	private string _key;
	private bool _persistent;
	private Dictionary<string, string> _variables;
	
	public StorageUnit(string pKey, bool pPersistent) {
		_key = pKey;
		_persistent = pPersistent;
		_variables = new Dictionary<string, string>();
		Load();
	}
	
	public void Set(string pID, object value, bool overwrite) {
		// With overwrite false an existing value is kept, but a persistent unit still saves that
		// ID again.
		if(!Has(pID) || overwrite) {
			_variables[pID] = value.ToString();
		}
		if(_persistent) { SaveValue(pID); }
	}
	
	// GETTERS
	public string GetString(string pID) { if(Has(pID)) { return _variables[pID]; } return string.Empty; }
	public int GetInt(string pID) { 
		if(!Has(pID)) { return 0; }
		int ret = 0;
		int.TryParse(_variables[pID], out ret);
		return ret;
	}
	
	public float GetFloat(string pID) {
		if(!Has(pID)) { return 0.0F; }
		float ret = 0.0F;
		float.TryParse(_variables[pID], out ret);
		return ret;
	}
	
	public bool GetBool(string pID) { 
		if(!Has(pID)) { return false; }
		bool ret = false;
		bool.TryParse(_variables[pID], out ret);
		return ret;
	}
	
	public void Delete() {
		if(!_persistent) { return; }
		foreach(KeyValuePair<string, string> kv in _variables) {
			PlayerPrefs.DeleteKey(GetSaveKey(kv.Key));
		}
		_variables = new Dictionary<string, string>();
	}
	
	public void Delete(string pID) {
		if(!Has(pID) || !_persistent) { return; }
		PlayerPrefs.DeleteKey(GetSaveKey(pID));
		_variables.Remove(pID);
	}
	
	private void SaveValue(string pID) {
		if(!_persistent) { return; }
		PlayerPrefs.SetString(GetSaveKey(pID), _variables[pID]);
		
		// PlayerPrefs cannot list its keys, so the IDs are stored as one index string that Load
		// splits on '%'.
		string allkeys = string.Empty;
		foreach(KeyValuePair<string, string> kv in _variables) {
			allkeys += kv.Key + "%";
		}
		
		PlayerPrefs.SetString("_evrira_allkeys_" + _key, allkeys);
	}
	
	private void Load() {
		if(!_persistent) { return; }
		string allkeyskey = "_evrira_allkeys_" + _key;
		if(!PlayerPrefs.HasKey(allkeyskey)) { return; }
		string[] keys = PlayerPrefs.GetString(allkeyskey).Split(new char[]{'%'});
		foreach(string key in keys) {
			string actual = GetSaveKey(key);
			if(PlayerPrefs.HasKey(actual)) {
				_variables.Add(key, PlayerPrefs.GetString(actual));
			}
		}
	}
	
	// PUBLIC PROPERTIES
	public string StorageKey { get { return _key; } }
	public bool Has(string pID) { return _variables.ContainsKey(pID); }
	private string GetSaveKey(string pID) { return "_evrira_" + _key + "_" + pID; }
	/// <summary>
	/// Returns the live dictionary, so edits made through it change memory without touching
	/// PlayerPrefs.
	/// </summary>
	public Dictionary<string, string> GetAll() { return _variables; }
	
}
