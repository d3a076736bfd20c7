/*
 * Keeps an XML file that maps a server photo id (key) to a local picture set index (value), and
 * each subclass only supplies the file path. The constructor reads the file, and every add, delete
 * or clear rewrites the whole dictionary, so memory and disk match after each change.
 */
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

	public class AbstractLocalInfoSharedPhotos
	{
		private XmlSerializer _serializerInstance;
		public SerializableDictionary<int,int> ListInfoSharedPhoto = new SerializableDictionary<int, int>();

		public AbstractLocalInfoSharedPhotos()
		{
			_serializerInstance = new XmlSerializer (typeof(SerializableDictionary<int,int>));
			// Load runs here through the virtual Path, before any subclass constructor body; the
			// overrides read only a static property, so the right path is already returned.
			Load ();
		}

		protected virtual string Path {
			get {
				return string.Empty;
			}
		}

		public void Load()
		{
			// With no file yet the dictionary stays empty and nothing is written until the first
			// change.
			if (File.Exists (Path)) {
				try {
					using (Stream stream = new FileStream (Path, FileMode.Open))
					{
						ListInfoSharedPhoto = _serializerInstance.Deserialize(stream) as SerializableDictionary<int,int>;
					}
				}
				catch
				{
					// A file that cannot be deserialized is replaced by an empty dictionary, which
					// is saved over it.
					Debug.Log ("InfoSharedPhotos.xml была некорректна. Будет попытка восстановить файл!");
					ListInfoSharedPhoto = new SerializableDictionary<int, int> ();
					Save ();
				}
			}
		}

		public void Save()
		{
			using (Stream stream = new FileStream (Path, FileMode.Create)) {
				_serializerInstance.Serialize (stream, ListInfoSharedPhoto);
			}
		}

		public void AddInfoPhoto(int id,int pictureSetIndex)
		{
			// A repeated id is ignored: the first index recorded stays and no save happens.
			if (!ListInfoSharedPhoto.ContainsKey (id)) {
				ListInfoSharedPhoto.Add (id, pictureSetIndex);
				Save();
			}
		}

		public void DeleteInfoPhoto (int serverId)
		{
			if (ListInfoSharedPhoto.ContainsKey (serverId)) {
				ListInfoSharedPhoto.Remove (serverId);
				Save ();
			}
		}

		public bool isContainsPictureSetIndex(int value)
		{
			return ListInfoSharedPhoto.ContainsValue (value);
		}

		public bool isContainsServerIndex(int value)
		{
			return ListInfoSharedPhoto.ContainsKey (value);
		}

		public int GetServerIndex(int pictureSetIndex)
		{
			// Throws when no entry holds this index, so check isContainsPictureSetIndex first;
			// with several matches the first in enumeration order wins.
			return ListInfoSharedPhoto.First (item => item.Value == pictureSetIndex).Key; 
		}

		public void ClearAllInfoPhotos()
		{
			while (ListInfoSharedPhoto.Count > 0) {
				ListInfoSharedPhoto.Remove (ListInfoSharedPhoto.ElementAt (0).Key);
			}
			Save ();
		}

}


public class LocalInfoSharedMyImages : AbstractLocalInfoSharedPhotos
{

	public LocalInfoSharedMyImages ()
	{
	}

	protected override string Path {
		get {
			return DLC.URLManager.LocalPathInfoMySharingPhoto;
		}
	}
}


public class LocalInfoSharedSocialPhotos : AbstractLocalInfoSharedPhotos
{

	public LocalInfoSharedSocialPhotos ()
	{
	}

	protected override string Path {
		get {
			return DLC.URLManager.LocalPathInfoSocialSharingPhoto;
		}
	}


}
