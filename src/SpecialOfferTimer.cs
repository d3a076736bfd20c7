/*
 * SpecialOfferTimer counts down to the end time given to Activate. Activate also shows the object
 * and sets the title from the active offer's TranslatedName key, falling back to a default key
 * when that name is empty. Each LateUpdate rewrites the label and checks the active offer; once
 * the offer is no longer active, the timer hides itself and asks the manager to select another
 * offer.
 */
using System;
using SmartLocalization;
using UnityEngine;

public class SpecialOfferTimer : MonoBehaviour
{
	public UILabel timer;
	bool isTimerActive;
	DateTime End;
	TimeSpan _timeSpam;
	public UILabel labelSpecialOffer;

	public void Activate(DateTime end)
	{
		End = end;

		gameObject.SetActive(true);
		isTimerActive = true;
		labelSpecialOffer.text = string.IsNullOrEmpty(DLC.ManagerSpecialOffer.Instance.ActiveOffer.TranslatedName) ? LanguageManager.Instance.GetTextValue("labelSpecialOffer") : LanguageManager.Instance.GetTextValue(DLC.ManagerSpecialOffer.Instance.ActiveOffer.TranslatedName);
	}

	private void LateUpdate()
	{
		if (isTimerActive)
		{
			_timeSpam = End - DateTime.Now;
			// Hours are total hours, so they can go past 23: 1 day 2 h 5 min 3 s reads 26:05:03.
			timer.text = string.Format("{0}:{1:D2}:{2:D2}", (int)_timeSpam.TotalHours, _timeSpam.Minutes, _timeSpam.Seconds);
			updateStateOffer();
		}
	}

	private void updateStateOffer()
	{
		DLC.ManagerSpecialOffer.Instance.ActiveOffer.UpdateTimeActive();

		if (DLC.ManagerSpecialOffer.Instance.ActiveOffer.isActive == false)
		{
			isTimerActive = false;
			gameObject.SetActive(false);
			DLC.ManagerSpecialOffer.Instance.SelectActiveSpecialOffer();
		}
	}
}
