/*
 * Describes one downloadable music track parsed from a JSON node.
 */
using SimpleJSON;

namespace DLC
{
	public class Soundtrack
	{
		public int        TrackLength;
		public string     TrackUrl = string.Empty; 
		public string TrackId = string.Empty;
		public string FileName = string.Empty;
		
		public Soundtrack()
		{
		}

		public Soundtrack(JSONNode node)
		{
			FileName = (string)node["filename"];
			TrackId = (string)node["track_id"];
			TrackUrl = (string)node["url_location"];
			TrackLength = node["filelength"].AsInt;
		}

		/// <summary>
		/// Every field is copied unconditionally. Unlike PictureSet and ApplicationInfo, there is
		/// no version check.
		/// </summary>
		public void Update(Soundtrack Track)
		{
			FileName = Track.FileName;
			TrackId = Track.TrackId;
			TrackLength = Track.TrackLength;
			TrackUrl = Track.TrackUrl;
		}
	}
}
