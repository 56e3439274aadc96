/*
 * Key-value store for game state, held in one string-to-object dictionary. Every save, and every
 * load of a missing key, rewrites the whole dictionary to the "gameStateData" file through
 * LoadSave. The typed helpers forward to load<T> and save<T>. LoadGameStateData must run before
 * the first load, because until then the dictionary is empty and a load would store its default
 * and overwrite the file with only that key.
 */
using UnityEngine;

using Unity.IO.Compression;

public class RMS {
	public SerializableDictionary<string, object>gameStateData;

  public RMS(){
    gameStateData = new SerializableDictionary<string, object> ();

  }
  public void saveInt(string key, int value)
  {
    this.save<int> (key, value);
  }
  public int loadInt(string key,int defaultValue)
  {
    return this.load<int> (key, defaultValue);
  }
  public void saveBool(string key, bool value)
  {
    this.save<bool> (key, value);
  }
  public bool loadBool(string key,bool defaultValue)
  {
    return this.load<bool> (key, defaultValue);
  }
  public void saveFloat(string key, float value)
  {
    this.save<float> (key, value);
  }
  public float loadFloat(string key,float defaultValue)
  {
    return this.load<float> (key, defaultValue);
  }
  public void saveString(string key, string value)
  {
    this.save<string> (key, value);
  }
  public string loadString(string key,string defaultValue)
  {
    return this.load<string> (key, defaultValue);
  }
  public T load<T>(string key,T defaultValue)
  {
    if (gameStateData.ContainsKey (key)) {
      // The stored object is unboxed to T, so a key saved with another type throws
      // InvalidCastException.
      defaultValue = (T) gameStateData [key];
    } else {
			// A missing key is stored with its default and written out at once.
			gameStateData.Add(key,defaultValue);
			SaveGameStateData();
		}

    return defaultValue;
  }

  public void save<T>(string key,T value)
  {
    if (gameStateData.ContainsKey (key)) {
			gameStateData [key] = value;
		} else {
			gameStateData.Add(key,value);
		}
		SaveGameStateData ();
  }
  public void LoadGameStateData()
  {

    LoadSave<string,object> l = new LoadSave<string,object>();
    gameStateData = l.Load ("gameStateData");
    if (gameStateData == null)
      gameStateData = new SerializableDictionary<string, object> ();
  }
  public void SaveGameStateData()
  {

    LoadSave<string,object> l = new LoadSave<string,object>();
    l.Save ("gameStateData", gameStateData);
  }
}
