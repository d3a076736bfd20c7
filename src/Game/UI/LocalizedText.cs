using SmartLocalization;
using UnityEngine;

namespace Game.UI
{
	// A label whose text is the current language's value of a key, relabelled when the language changes.
	[RequireComponent(typeof(UILabel))]
	public class LocalizedText : MonoBehaviour
	{
		private string key;

		public void UpdateLocalization(string key)
		{
			if (this.key == null)
				LanguageManager.Instance.OnChangeLanguage += Relabel;
			this.key = key;
			Relabel(LanguageManager.Instance);
		}

		private void Relabel(LanguageManager languageManager)
		{
			GetComponent<UILabel>().text = languageManager.GetTextValue(key);
		}

		private void OnDestroy()
		{
			if (key != null)
				LanguageManager.Instance.OnChangeLanguage -= Relabel;
		}
	}
}
