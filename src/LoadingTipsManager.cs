/*
 * Splits a text asset on periods into tip keys and returns a random one, localized and prefixed by
 * a localized heading; GetRandomTip needs Awake to have set sharedInstance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LoadingTipsManager : MonoBehaviour {

	public static LoadingTipsManager sharedInstance;

	public TextAsset tipsFile;
	SmartLocalization.LanguageManager lan;
	List<string> tipsList;

	void Awake () {
		sharedInstance = this;
		tipsList = new List<string>();
		lan = SmartLocalization.LanguageManager.Instance;
		parseTips();
	}

	void parseTips() {

		try {
			tipsList = tipsFile.ToString().Split('.').ToList();
		
			// Goes backwards so removals don't shift unvisited items; e.g. "Intro Tip_A" becomes "
			// Tip_A", and a piece with no space stays whole.
			for (int i = tipsList.Count - 1; i >= 0; i--) {
				if (tipsList[i].Trim() != string.Empty)
					tipsList[i] = tipsList[i].Remove(0, Mathf.Max(0, tipsList[i].IndexOf(" ")));
				else
					tipsList.RemoveAt(i);
			}
		} catch (System.Exception) {
			Debug.Log("Error parsing tips file");
		}
	}

	public static string GetRandomTip() {
		if (sharedInstance.tipsList.Count == 0)
		{
			Debug.LogError("Tips list empty, returning \"\"");
			return string.Empty;
		}
		string tip = sharedInstance.tipsList[Random.Range(0, sharedInstance.tipsList.Count)].Trim();
		return SmartLocalization.LanguageManager.Instance.GetTextValue("Tip_Of_the_Day") + " " +
			   SmartLocalization.LanguageManager.Instance.GetTextValue(tip);
	}
}
