/*
 * On awake, shows exactly one of three panels. The tournament panel shows while local time is
 * inside the event window, which includes the start and excludes the end. The mini-game panel
 * shows when the event is off but the hard party has started or starts soon. Otherwise the news
 * panel shows.
 */
using System;
using UnityEngine;
using Utils.HardParty;

public class ChangeEventDate : MonoBehaviour
{
	#region Fields
	public GameObject MiniGameModePanel;
	public GameObject TournamentPanel;
	public GameObject ReadNewsPanel;

    public DateTime DateEventStart = new DateTime(2018, 3, 20);
    public DateTime DateEventEnd = new DateTime(2018, 4, 4);
    #endregion

    #region Methods

	private void Awake()
	{
		var now = DateTime.Now;
		bool isEventActive = (this.DateEventStart - now).TotalMinutes <= 0 && (this.DateEventEnd - now).TotalMinutes > 0;
		var isMiniGameActive = isEventActive == false && (MiniGamesHardPartyManager.StartHardParty || MiniGamesHardPartyManager.HardPartyStartedSoon);

		this.TournamentPanel.SetActive(isEventActive);
		this.ReadNewsPanel.SetActive(isEventActive == false && isMiniGameActive == false);
		this.MiniGameModePanel.SetActive(isMiniGameActive);
	}
	#endregion
}
