// Replacement for SmartLocalization (outside code that can't be had here): the language manager
// reads the game's language files, Languages/Language.<code>.resx under Application.dataPath; the
// supported languages are the files there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
	}

	public class LanguageManager
	{
		static LanguageManager instance;
		Dictionary<string, string> texts;

		public static LanguageManager Instance => instance ??= new LanguageManager();
		public static bool HasInstance => instance != null;
		public event Action<LanguageManager> OnChangeLanguage;
		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		LanguageManager() { ChangeLanguage("en"); }

		static string Folder => Path.Combine(Application.dataPath, "Languages");

		public List<SmartCultureInfo> GetSupportedLanguages() =>
			Directory.GetFiles(Folder, "Language.*.resx").Order()
				.Select(f => new SmartCultureInfo { languageCode = Path.GetFileName(f).Split('.')[1] }).ToList();

		public void ChangeLanguage(string languageCode)
		{
			texts = XDocument.Load(Path.Combine(Folder, "Language." + languageCode + ".resx")).Root.Elements("data")
				.ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value"));
			CurrentlyLoadedCulture = new SmartCultureInfo { languageCode = languageCode };
			OnChangeLanguage?.Invoke(this);
		}

		public string GetTextValue(string key) => texts.GetValueOrDefault(key);
	}
}
