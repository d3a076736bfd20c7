namespace Utils.HardParty
{
	// Whether the mini-game event runs or is about to; nothing in the game schedules one, so both stay off.
	public static class MiniGamesHardPartyManager
	{
		public static bool StartHardParty;

		public static bool HardPartyStartedSoon;
	}
}
