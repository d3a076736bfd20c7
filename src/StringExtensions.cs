public static class StringExtensions
{
	// At most maxLength characters, with "..." in place of a cut end.
	public static string TrimString(this string text, int maxLength)
	{
		if (string.IsNullOrEmpty(text) || text.Length <= maxLength)
		{
			return text;
		}
		return text.Substring(0, maxLength) + "...";
	}

	// The alias of an item that is no picture set of the content (the album's own tiles).
	public static bool IsPictureSetCustom(this string alias)
	{
		return DLC.Content.GetPictureSet(alias) == null;
	}
}
