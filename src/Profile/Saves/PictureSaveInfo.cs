using System;
using System.Collections.Generic;
using System.Linq;
using DLC;

namespace Profile.Saves
{
	// The saved games of one picture, by mode, with and without rotation.
	[Serializable]
	public class PictureSaveInfo
	{
		public Dictionary<int, SaveInfo> withRotation = new Dictionary<int, SaveInfo>();
		public Dictionary<int, SaveInfo> withOutRotation = new Dictionary<int, SaveInfo>();

		public PictureSaveInfo()
		{
		}

		public PictureSaveInfo(Picture picture, SaveGameInfo info)
		{
			Update(info);
		}

		public bool HasStartedGamesWithRot
		{
			get { return withRotation.Values.Any(save => !save.Completed); }
		}

		public bool HasStartedGamesWithOutRot
		{
			get { return withOutRotation.Values.Any(save => !save.Completed); }
		}

		public void Update(SaveGameInfo info)
		{
			(info.rotation ? withRotation : withOutRotation)[info.mode] = info;
		}
	}
}
