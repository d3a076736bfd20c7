using SmartLocalization;
using UnityEngine;

namespace Game.UI
{
	// A label whose text is the current language's value of a key.
	[RequireComponent(typeof(UILabel))]
	public class LocalizedText : MonoBehaviour
	{
		public void UpdateLocalization(string key)
		{
			GetComponent<UILabel>().text = LanguageManager.Instance.GetTextValue(key);
		}
	}
}
