using DLC;
using UnityEngine;

namespace UI.Views.MainView
{
	/// <summary>
	/// Shows an IOTD package's translated name and tints a sprite with one of twelve colours,
	/// picked by the package's creation month.
	/// </summary>
	public class CurrentIOTDPackageView : MonoBehaviour
	{
		public UILabel SetNameLabel;

		public UISprite MonthSprite;

		Color32[] coverColors = {
		   new Color32(0,204,213,255),
		   new Color32(0,122,193,255),
		   new Color32(58,38,180,255),
		   new Color32(128,72,156,255),
		   new Color32(222,69,145,255),
		   new Color32(255,15,79,255),
		   new Color32(255,82,42,255),
		   new Color32(255,131,39,255),
		   new Color32(255,196,9,255),
		   new Color32(187,207,2,255),
		   new Color32(96,189,60,255),
		   new Color32(0,159,106,255)
		};

		public void Init(PictureSet set)
		{
			SetNameLabel.text = set.TranslatedName;
			
			// Month runs from 1 to 12, so month 1 takes the first colour and month 12 the last.
			if (set.DateCreation.Month <= coverColors.Length)
			{
				MonthSprite.color = coverColors[set.DateCreation.Month - 1];
			}
		}
	}
}
