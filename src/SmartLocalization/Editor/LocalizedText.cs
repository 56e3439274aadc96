using UnityEngine.UI;
using UnityEngine;

namespace SmartLocalization.Editor
{
	[RequireComponent (typeof(Text))]
	public class LocalizedText : MonoBehaviour 
	{
		private Text textObject;
		
		public string localizedKey = "INSERT_KEY_HERE";
		
		void Start() 
		{
			textObject = GetComponent<Text>();
			// Subscribe to change language event
			LanguageManager languageManager = LanguageManager.Instance;
			languageManager.OnChangeLanguage += OnChangeLanguage;
			
			// Call the first update of the textmesh show
			OnChangeLanguage(languageManager);
		}
		
		void OnDestroy()
		{
			// Checks HasInstance first so unsubscribing does not go through Instance when no
			// manager exists.
			if(LanguageManager.HasInstance)
			{
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}	
		}
		
		// Update the textmesh if the language changed
		void OnChangeLanguage(LanguageManager languageManager)
		{
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
	}
}
