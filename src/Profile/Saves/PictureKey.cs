using System;
using DLC;

namespace Profile.Saves
{
	// A picture as saved in SavesInfo.json: its set alias and index.
	[Serializable]
	public class PictureKey
	{
		public string alias;
		public int index;

		public static explicit operator PictureKey(Picture picture)
		{
			return new PictureKey { alias = picture.PictureSetAlias, index = picture.IndexInPictureSet };
		}

		public static explicit operator Picture(PictureKey key)
		{
			return Content.GetPictureByAliasAndIndex(key.alias, key.index);
		}
	}
}
