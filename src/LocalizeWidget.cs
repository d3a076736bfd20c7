using UnityEngine;

/// <summary>
/// Attaching this script to any widget will make it possible to localize it's text or sprite
/// based on the key that's set within. This key is usually an identifier in your localization
/// spreadsheet.
/// </summary>
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/LocalizeWidget")]
public class LocalizeWidget : MonoBehaviour
{
	private string key;
    private string mLanguage;
    private SmartLocalization.LanguageManager loc;

    void Start()
    {
        // Get a reference to the language manager
        loc = SmartLocalization.LanguageManager.Instance;

        loc.OnChangeLanguage += Localize;
  
        // Force a localize
        Localize();
    }

    void OnEnable()
    {
        if (loc != null && mLanguage != loc.CurrentlyLoadedCulture.languageCode)
        {
            Localize();
        }
    }

    void OnDestroy()
    {
        if (loc != null)
        {
            loc.OnChangeLanguage -= Localize;
        }
    }
	
	// Localize the widget
	void Localize(SmartLocalization.LanguageManager thisLanguage = null)
    {
        UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = w as UILabel;
        UISprite sp = w as UISprite;

		// Use the label's text as the key
		if (lbl != null && key == null) key = lbl.text;

        // Attempt to retrieve the localized string
        string val = loc.GetTextValue(key);
        
        // If the key was not found, display a placeholder text
        if (string.IsNullOrEmpty(val))
            val = "Missing String";
        
		// If we still have a valid string . . .
		if (lbl != null)
		{
			// If this is an input field, also set the default text property
			UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
			if (input != null && input.label == lbl) input.defaultText = val;
			else lbl.text = val;
		}
        else if (sp != null)
        {
            sp.spriteName = val;
            sp.MakePixelPerfect();
        }

        mLanguage = loc.CurrentlyLoadedCulture.languageCode;
    }
}
