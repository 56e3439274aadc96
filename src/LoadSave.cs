/*
 * Saves and loads a SerializableDictionary as gzip-compressed XML under
 * Application.persistentDataPath. Save builds the whole compressed file in memory, writes it to a
 * "tmp_" copy and only then replaces the real file, so a failed write leaves the previous save in
 * place.
 */
using System;
using System.IO;
using System.Xml;
using Unity.IO.Compression;
using UnityEngine;

public class LoadSave<K,V>
{
	public LoadSave()
	{

	}

	public bool Save(String file, SerializableDictionary<K,V> t)
	{
		XmlWriterSettings s = new XmlWriterSettings();
		s.Indent = true;
		s.OmitXmlDeclaration = false;
		
		using (MemoryStream m = new MemoryStream())
		using (GZipStream gz = new GZipStream(m, CompressionMode.Compress) )
		using (XmlWriter xml = XmlWriter.Create(gz,s)) {

			t.WriteXml(xml);
			// The XML writer and the gzip stream must be closed before ToArray, or the buffered
			// XML and the gzip trailer would be missing from the bytes.
			xml.Close();
			gz.Close();
			
			FileStream fs = null;
			try
			{
				byte[] byteArray = m.ToArray();
				fs = File.Create(Application.persistentDataPath + "/tmp_" + file);
				fs.Write(byteArray, 0, byteArray.Length);
				fs.Close();
			}
			catch(Exception e)
			{
				Debug.Log(e);
				if(fs != null)
				{
					fs.Close();
					File.Delete(Application.persistentDataPath + "/tmp_" + file);
				}
				// After a failed write the partial temp file is deleted and the previous save is
				// untouched.
				return false;
			}		
			File.Delete(Application.persistentDataPath + "/" +  file);
			File.Move(Application.persistentDataPath + "/tmp_" +  file,Application.persistentDataPath + "/" +  file);
		}
		return true;
	}
	
	public SerializableDictionary<K,V>Load(String file)
	{
		
		SerializableDictionary<K,V> dict = new SerializableDictionary<K,V>();
		// Any failure, including a missing file on first run, is logged and the dictionary is
		// returned as it stands, empty or partly filled. Null is never returned.
		try
		{
			byte[] byteArray = null;
			
			FileStream f = File.Open(Application.persistentDataPath + "/" +  file, FileMode.Open);
			byteArray = new byte[f.Length];
			f.Read(byteArray, 0, byteArray.Length);
			
			f.Close();
			
			if(byteArray != null){
				
				
				using ( GZipStream gz = new GZipStream(new MemoryStream(byteArray), CompressionMode.Decompress ) ) {
					using( XmlReader reader = XmlReader.Create(gz)){
						dict.ReadXml(reader);
					}
				} 
			}
		}
		catch(Exception error)
		{
			Debug.Log(error.Message);	
		}
		return dict;
		
	}
}
