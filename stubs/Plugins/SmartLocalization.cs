// Stand-in for the SmartLocalization plugin (namespace SmartLocalization): languages from .resx files in Resources/Localization and the downloaded ones in the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
		public string englishName;
		public string nativeName;
		public bool isRightToLeft;

		public SmartCultureInfo(string languageCode, string englishName, string nativeName, bool isRightToLeft)
		{
			this.languageCode = languageCode;
			this.englishName = englishName;
			this.nativeName = nativeName;
			this.isRightToLeft = isRightToLeft;
		}
	}

	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	public class LanguageManager : MonoBehaviour
	{
		private const string LanguageFilePrefix = "Language.";
		private static LanguageManager instance;
		private static bool dontDestroyOnLoad;

		private List<SmartCultureInfo> availableLanguages = new List<SmartCultureInfo>();
		private Dictionary<string, string> languageDatabase = new Dictionary<string, string>();

		public event ChangeLanguageEventHandler OnChangeLanguage;

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("LanguageManager");
					instance = go.AddComponent<LanguageManager>();
					if (dontDestroyOnLoad)
					{
						DontDestroyOnLoad(go);
					}
					instance.LoadAvailableCultures();
					SmartCultureInfo first = instance.availableLanguages.Find(c => c.languageCode == "en") ?? instance.availableLanguages.FirstOrDefault();
					if (first != null)
					{
						instance.ChangeLanguage(first.languageCode);
					}
				}
				return instance;
			}
		}

		public static void SetDontDestroyOnLoad()
		{
			dontDestroyOnLoad = true;
			if (instance != null)
			{
				DontDestroyOnLoad(instance.gameObject);
			}
		}

		private void LoadAvailableCultures()
		{
			string resources = Path.Combine(Application.ResourcesRoot, "Localization");
			string downloaded = Path.Combine(Application.persistentDataPath, "Localization");
			IEnumerable<string> codes = LanguageCodes(resources, "*.resx").Concat(LanguageCodes(downloaded, "*.xml"));
			availableLanguages = codes.Distinct().OrderBy(c => c, StringComparer.Ordinal).Select(CreateCultureInfo).ToList();
		}

		private static IEnumerable<string> LanguageCodes(string folder, string pattern)
		{
			if (!Directory.Exists(folder))
			{
				return Enumerable.Empty<string>();
			}
			return Directory.GetFiles(folder, LanguageFilePrefix + pattern).Select(f => Path.GetFileNameWithoutExtension(f).Substring(LanguageFilePrefix.Length));
		}

		private static SmartCultureInfo CreateCultureInfo(string code)
		{
			try
			{
				CultureInfo c = CultureInfo.GetCultureInfo(code);
				return new SmartCultureInfo(code, c.EnglishName, c.NativeName, c.TextInfo.IsRightToLeft);
			}
			catch (CultureNotFoundException)
			{
				return new SmartCultureInfo(code, code, code, false);
			}
		}

		public List<SmartCultureInfo> GetSupportedLanguages()
		{
			return availableLanguages;
		}

		public SmartCultureInfo GetDeviceCultureIfSupported()
		{
			string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return availableLanguages.Find(c => c.languageCode == code);
		}

		public bool IsCultureSupported(SmartCultureInfo cultureInfo)
		{
			return cultureInfo != null && availableLanguages.Exists(c => c.languageCode == cultureInfo.languageCode);
		}

		public void ChangeLanguage(string languageCode)
		{
			SmartCultureInfo culture = availableLanguages.Find(c => c.languageCode == languageCode);
			if (culture == null)
			{
				Debug.LogError("LanguageManager: the language is not supported: " + languageCode);
				return;
			}
			languageDatabase = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>("Localization/" + LanguageFilePrefix + languageCode);
			if (asset != null)
			{
				ReadResx(asset.text, languageDatabase);
			}
			CurrentlyLoadedCulture = culture;
			if (OnChangeLanguage != null)
			{
				OnChangeLanguage(this);
			}
		}

		public bool AppendLanguageWithTextData(string languageDataInResX)
		{
			if (string.IsNullOrEmpty(languageDataInResX) || CurrentlyLoadedCulture == null)
			{
				Debug.LogError("LanguageManager: no language data to append or no language loaded");
				return false;
			}
			ReadResx(languageDataInResX, languageDatabase);
			return true;
		}

		public string GetTextValue(string key)
		{
			string value;
			return key != null && languageDatabase.TryGetValue(key, out value) ? value : null;
		}

		private static void ReadResx(string resx, Dictionary<string, string> database)
		{
			foreach (XElement data in XDocument.Parse(resx).Root.Elements("data"))
			{
				XElement value = data.Element("value");
				database[(string)data.Attribute("name")] = value != null ? value.Value : string.Empty;
			}
		}
	}
}
