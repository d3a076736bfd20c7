/*
 * Models a downloadable set of pictures: catalog data, trading item and ribbon links, timeframe,
 * status and the Pictures array. A set is built from a server JSON node or loaded from XML, and
 * Update merges a newer catalog version into a stored set. _updatePicturesList and
 * UpdatePicturesAvailability build the array and a dense map from visible position to slot index.
 * AvailableSize and GetAvailablePicture read that map, and _availableSize stays -1 until the map
 * is first built. UpdateStatus derives Status from files on disk, the archive and the timeframe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Assets.Scripts.Shared;
using Ionic.Zip;
using SimpleJSON;
using UnityEngine;

namespace DLC
{
	public class PictureSet
	{
		public int                     Version;
		public int                     CoverIndex;
		public bool                    CoverIndexIsRandomized;
		[XmlAttribute]
		public string                  Alias;
		[XmlAttribute]
		private bool                   packageOpened   = false;
		public string LocalizationNameId = string.Empty;
		public string LocalizationDescriptionId = string.Empty;
		
		[XmlAttribute]
		private bool                   free            = false;
		private bool                   _UpdateCover     = false;
		
		private string                 name;
		public string                  Description     = string.Empty;
		public PictureSetStatus        Status;
		public PictureSetType          PictureSetType;
		[XmlAttribute]
		public int                     Size;
		
		/// <summary>
		/// A value of -1 means the availability map has not been built yet. Readers rebuild it on
		/// demand.
		/// </summary>
		private int _availableSize = -1;
		[XmlElement]
		public string                  _ribbonID     = string.Empty;

		public bool            Availability    = true;
		[XmlAttribute]
		public bool                    Autoload;
		
		[XmlAttribute]
		public bool                    PackageFavorite;

		/// <summary>
		/// Maps each visible position (0, 1, 2 and so on) to the IndexInPictureSet of a picture
		/// that passes the availability test.
		/// </summary>
		private Dictionary<int, int> _availablePictures = new Dictionary<int, int>();
		public bool HideLocked;
		public bool ShowLockIcon;
        public bool SuppressStatusPaid;

		[XmlElement]
		public string _itemID = string.Empty;

		[XmlElement("DateFrame")]
		public DateFrame DateFrame = new DateFrame();

		[XmlElement("DateCreation")]
		public DateTime DateCreation = DateTime.MinValue;
		
		/// <summary>
		/// This counts only free pictures listed in the JSON images array, not the default-filled
		/// slots.
		/// </summary>
		[XmlAttribute]
		public int                     _freePictures    = 0;
		
		[XmlAttribute]
		private bool                   _couldBePurchased = true;
		private int _presetCoverIndex = -1;

		[XmlArray("Pictures")]
		[XmlArrayItem("Picture")]
		public Picture[]               Pictures;

		public PictureSet()
		{
			UpdatePurchaseStatus();
		}
		
		public PictureSet(string name, PictureSetType setType)
		{
			Alias    = name;
			Name     = name;
			// Size is still 0 at this point, so the set starts with an empty array.
			Pictures = new Picture[Size];
			PictureSetType = setType;
			_couldBePurchased = false;
		}

		public PictureSet(JSONNode node)
		{
			free = node["free_for_download"].AsBool;
			Availability = node["availability"].AsBool;
			
			Alias = (string)node["package_id"];
			
			LocalizationNameId = (string)node["translation_name_id"];
			LocalizationDescriptionId = (string)node["translation_description_id"];
			
			Name = (string)node["name"];
			Description = (string)node["description"];
			_itemID = (string)node["item_id"];
			_ribbonID = (string)node["ribbon_id"];
			Size = node["size"].AsInt;
			Autoload = node["autoload"].AsBool;
			// A missing type gives REGULAR. A type string that is not a PictureSetType name makes
			// Enum.Parse throw.
			PictureSetType = node["type"] != null ? (PictureSetType)Enum.Parse(typeof(PictureSetType), (string)node["type"]) : DLC.PictureSetType.REGULAR;
			Status = PictureSetStatus.NOT_DOWNLOADED;

			Version = node["version"].AsInt;
			
			DateFrame = new DateFrame(node["timeframe"]);
			
			SuppressStatusPaid = node["suppress_paid_status"].AsBool;
			HideLocked = node["hide_locked"].AsBool;
			ShowLockIcon = node["show_lock_icon"].AsBool;
			
			// Alias, _itemID (read through IsPaid) and Size must all be set before this call,
			// because it builds the array and each picture's free flag from them.
			_updatePicturesList(node["images"], _itemID, Availability);
			
			CoverIndex = node["cover_index"].AsInt;
			CoverIndexIsRandomized = false;
			
			UpdatePurchaseStatus();
		}

		public static string GetProductIdFromSingleId(string singleId)
		{
			// All parts except the last are joined without underscores: "pack_7" gives "pack", and
			// "my_pack_7" gives "mypack".
			string[] fromData = singleId.Split('_');
			var productId = string.Empty;
			for (int i = 0; i < fromData.Length - 1; i++)
			{
				productId += fromData[i];
			}

			return productId;
		}

		public bool PackageOpened
		{
			get
			{
				// A set that is free for download counts as opened whatever the stored flag says.
				return free || packageOpened;
			}

			set
			{
				packageOpened = value;
			}
		}
		
		public bool UpdateCover
		{
			get
			{
				return _UpdateCover;
			}
			
			set
			{
				_UpdateCover = value;
			}
		}

		[XmlIgnore]
		public string TranslatedDescription
		{
			get
			{
				var translatedDescription = SmartLocalization.LanguageManager.Instance.GetTextValue(LocalizationDescriptionId);
				return !string.IsNullOrEmpty(translatedDescription) ? translatedDescription : Description;
			}
		}

		[XmlIgnore]
		public string TranslatedName
		{
			get
			{
				var translatedName = SmartLocalization.LanguageManager.Instance.GetTextValue(LocalizationNameId);
				return !string.IsNullOrEmpty(translatedName) ? translatedName : name;
			}
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[XmlIgnore]
		public int AvailableSize
		{
			get
			{
				// The first read builds the availability map. Later reads return the cached count
				// until UpdatePicturesAvailability runs again.
				if (_availableSize < 0)
				{
					UpdatePicturesAvailability();
				}

				return _availableSize;
			}
		}

		[XmlIgnore]
		public StoreCoverRibbon CoverRibbon
		{
			get { return Content.GetStoreCoverRibbon(_ribbonID); }
			set
			{
				if (value != null)
				{
					// Only the ribbon ID is stored, and the getter resolves it through Content on
					// each access.
					_ribbonID = value.RibbonID;
				}
				else
				{
					_ribbonID = string.Empty;
				}
			}
		}

		[XmlIgnore]
		public TradingItem TradingItem
		{
			get { return Content.GetTradingItemByItemID(_itemID); }
			set
			{
				if (value != null)
				{
					_itemID = value.ItemID;
				}
				else
				{
					_itemID = string.Empty;
				}
			}
		}

		[XmlIgnore]
		public bool IsPaid
		{
			get
			{
				// A set counts as paid whenever it carries any trading item ID, whether or not
				// Content can resolve it.
				return !string.IsNullOrEmpty(_itemID);	
			}
		}
		
		[XmlIgnore]
		public string ProductID
		{
			get
			{
				return TradingItem != null ? TradingItem.ProductID : null;
			}
		}

		public void EnforceItemID(string id)
		{
			_itemID = id;
		}

		[XmlIgnore]
        private string archiveName { get { return Alias + ".zip"; } }

		[XmlIgnore]
		public string Cost
		{ 
			get
			{
				return TradingItem != null ? TradingItem.LocalizedCost : string.Empty;
			}
		}

		[XmlIgnore]
		public string ArchivePath { get { return FileUtils.CombinePath(URLManager.ArchivesRoot, archiveName); } }

		public bool isAvailable { get { return FilesFound && Status == PictureSetStatus.AVAILABLE; } }
		
		public bool FilesFound
		{
			get
			{
				var result = true;
				// The loop stops at the first picture missing its cover or texture. Empty slots
				// are skipped, and a set with Size 0 reports true.
				for (int i = 0; result && i < Size; i++)
				{
					Picture pic = _getPicture(i);
					if (pic != null)
					{
						result = result && File.Exists(pic.CoverPath) &&
							File.Exists(pic.TexturePath);
					}
				}
				return result;
			}
		}
		
		protected bool isDownloaded { get { return File.Exists(ArchivePath); } }

		public bool isCoverAvailable { get { return File.Exists(CoverPath); } }

		[XmlIgnore]
		public bool ShouldBeDisplayed { get { return Availability && AvailableSize > 0 && (DateFrame.IsActive || (IsPaid && !_couldBePurchased)); } }

		[XmlIgnore]
		public bool HasFreePictures { get { return _freePictures > 0; } }

		[XmlIgnore]
		public bool CouldBeDownloaded { get { return Status == PictureSetStatus.NOT_DOWNLOADED || HasFreePictures; } }

		[XmlIgnore]
		public bool CouldBePurchased { get { return _couldBePurchased; } }

		private int _finalCoverIndex { get { return CoverIndex; } }

		[XmlIgnore]
		public bool IsImageOfTheDay { get { return PictureSetType == PictureSetType.IMAGE_OF_THE_DAY; } }

		[XmlIgnore]
		public bool IsMyImages { get { return PictureSetType == PictureSetType.MY_IMAGES || Alias=="MyImages"; } }

		[XmlIgnore]
		public bool IsSocialPackage { get { return PictureSetType == PictureSetType.SOCIAL; } }
		
		[XmlIgnore]
		public string CoverPath
		{
			get
			{
				// Gives null when CoverIndex is outside 0 to Size-1 or that slot is empty.
				return (Size > _finalCoverIndex && _finalCoverIndex >= 0 && Pictures[_finalCoverIndex] != null) ?
					Pictures[_finalCoverIndex].CoverPath : null;
			}
		}

		[XmlIgnore]
		public string ExternalCoverPath
		{
			get
			{
				return (Size > _finalCoverIndex && _finalCoverIndex >= 0 && Pictures[_finalCoverIndex] != null) ?
					Pictures[_finalCoverIndex].ExternalCoverPath : null;
			}
		}

		[XmlIgnore]
		public string ExternalArchivePath
		{
			get
			{
                return FileUtils.CombinePath(Location.Server, Alias + ".zip");
			}
		}

		public bool BelongsToSection(StoreSection section)
		{
			return false;
		}

		public void Update(PictureSet pictureSet)
		{
			// The merge runs only for a strictly newer version. Status, Alias, DateCreation and
			// the free-picture count keep their local values.
			if (Version < pictureSet.Version)
			{
				free = pictureSet.free;
				UpdateCover = true;

				PictureSetType = pictureSet.PictureSetType;
				Availability = pictureSet.Availability;

				Name = pictureSet.Name;
				Description = pictureSet.Description;

				// The item ID is copied through a Content lookup. If Content has no trading item
				// for the other set's ID, this set's ID becomes empty. The same holds for the
				// ribbon below.
				TradingItem = pictureSet.TradingItem;

				CoverRibbon = pictureSet.CoverRibbon;
				Size = pictureSet.Size;
				
				LocalizationNameId = pictureSet.LocalizationNameId;
				LocalizationDescriptionId = pictureSet.LocalizationDescriptionId;

				// The incoming array is adopted as is and shared with the other set, and then the
				// availability map is rebuilt from it.
				Pictures = pictureSet.Pictures;
				UpdatePicturesAvailability();

				Autoload = pictureSet.Autoload;
				
				DateFrame = pictureSet.DateFrame;
                SuppressStatusPaid = pictureSet.SuppressStatusPaid;
				HideLocked = pictureSet.HideLocked;
				ShowLockIcon = pictureSet.ShowLockIcon;

				Version = pictureSet.Version;
				
				CoverIndex = pictureSet.CoverIndex;
				CoverIndexIsRandomized = false;
				UpdatePurchaseStatus();
			}
		}

		public void UpdatePictures(PictureSet pictureSet)
		{
			// This also runs at an equal version. Every local picture is flagged for a cover
			// refresh, and the free flag and SingleID are copied only for slots that exist in both
			// sets.
			if (Version <= pictureSet.Version)
			{
				for (var i = 0; i < Pictures.Length; i++)
				{
					Pictures[i].UpdateCover = true;
					if (i < pictureSet.Pictures.Length)
					{
						Pictures[i].IsStrictlyFree = pictureSet.Pictures[i].IsStrictlyFree;
						Pictures[i].SetSingleID(pictureSet.Pictures[i].SingleID);
					}
				}
			}
		}
		
		private void _updatePicturesList(JSONNode node, string packageID, bool availability)
		{
			_freePictures = 0;
			// Every slot first gets a default picture, so slots missing from the JSON are never
			// null. For a paid set these defaults are not free.
			Pictures = new Picture[Size];
			for (int i = 0; i < Size; ++i)
			{
				Pictures[i] = new Picture(Alias, i, packageID, availability ? Content.SinglePictureCost : Constants.FEATURE_PICTURE_COST);
				Pictures[i].IsStrictlyFree = !IsPaid;
            }

            if (node != null)
			{
				foreach (JSONNode singlePicture in node.AsArray)
				{
					// An entry that throws while being read is skipped, and the loop continues
					// with the next one.
					try
					{
						// An entry without "index" gets -1, and the range check below then drops
						// it. An entry without "image" reuses its index as the image number.
						int index    = string.IsNullOrEmpty((string)singlePicture["index"]) ? -1 : singlePicture["index"].AsInt;
						int ImageFileIndex  = string.IsNullOrEmpty((string)singlePicture["image"]) ? index : singlePicture["image"].AsInt;

                        Picture picture = new Picture(Alias, index, packageID, ImageFileIndex, availability ? Content.SinglePictureCost : Constants.FEATURE_PICTURE_COST);
						
						picture.IsStrictlyFree = singlePicture["free"].AsBool || !IsPaid;
						picture.TranslationDescriptionKey = (string)singlePicture["translation_description_id"];
						picture.Description = (string)singlePicture["description"];
						picture.DateFrame = new DateFrame(singlePicture["timeframe"]);
						// Without its own visibility timeframe, a picture reuses the same
						// DateFrame object as its main timeframe.
						picture.VisibilityDateFrame = singlePicture["visibility_timeframe"] != null ? new DateFrame(singlePicture["visibility_timeframe"]) : picture.DateFrame;
						picture.FreeDateFrame = singlePicture["free_timeframe"] != null ? new DateFrame(singlePicture["free_timeframe"]) : DateFrame.Expired;

                        // An entry with an index outside 0 to Size-1 is built but then discarded.
                        // Example: with Size 3, index 5 is dropped, while index 1 with free true
                        // replaces slot 1 and raises _freePictures to 1.
                        if (picture.IndexInPictureSet >= 0 && picture.IndexInPictureSet < Size)
						{
							Pictures[picture.IndexInPictureSet] = picture;

							if (picture.IsFree)
							{
								_freePictures++;
							}
						}
					}
					catch
					{
					}
				}
			}

			UpdatePicturesAvailability();
		}
		
		public Picture AppendPicture(Picture picture)
		{
            // The slot comes from the picture itself, and Size is reset to the array length
            // afterward, so Size follows whatever length the array ends up with.
            int index = picture.IndexInPictureSet;

			if (index + 1 >= Pictures.Length)
			{
				ArrayWizard.IncreaseSize(ref Pictures, index + 1);
			}
			
			Pictures[index] = picture;
			Size    = Pictures.Length;

			return picture;
		}
		
		public Picture AddPicture(Picture picture)
		{
            var pictureInSet = GetPictureByAliasAndIndex(picture.PictureSetAlias, picture.IndexInPictureSet);

			// If a picture with the same alias and index already exists, the set is left unchanged
			// and the argument is returned, not the stored instance.
			return pictureInSet == null ? AppendPicture(picture) : picture;
		}

        public Picture GetPictureByAliasAndIndex(string alias, int index)
		{
			// This is a linear scan over the first Size slots. Slots past the array end read as
			// null through _getPicture.
			if (Size > 0)
			{
				int idx = 0;
				do
				{
					Picture pic = _getPicture(idx);
					if (pic != null && pic.PictureSetAlias == alias && pic.IndexInPictureSet == index)
					{
						return pic;
					}
					idx++;
				}
				while (idx < Size);
			}

			return null;
		}

		private Picture _getPicture(int index)
		{
            return index >= 0 && index < Pictures.Length ? Pictures[index] : null;
		}

		public Picture GetAvailablePicture(int index)
		{
			if (_availableSize < 0)
			{
				UpdatePicturesAvailability();
			}

            // Non-regular sets treat index as a raw slot. Regular sets treat it as a visible
            // position: with only slots 1 and 3 visible, the map is {0:1, 1:3}, so index 1 returns
            // the picture in slot 3.
            if (!Content.IsSetRegular(Alias))
            {
                return _getPicture(index);
            }

			return index >= 0 && index < _availablePictures.Count ? GetPictureByAliasAndIndex(Alias, _availablePictures[index]) : null;
		}

		public int GetPictureIndexInAvailables(int index)
		{
            if (_availablePictures.ContainsValue(index))
			{
                // This is the reverse of the map above: slot 3 gives position 1. A slot that is
                // not visible gives 0, the same as the first position.
                return _availablePictures.FirstOrDefault(x => x.Value == index).Key;
			}

			return 0;
		}

		public void UpdateStatus()
		{
            if (PictureSetType == PictureSetType.REGULAR)
			{
				UpdatePurchaseStatus();

                // After this line Status is AVAILABLE or NOT_UNPACKED, so the next check
                // effectively turns "files missing and no archive" into NOT_DOWNLOADED. Found
                // files stay AVAILABLE even without the archive.
                Status = FilesFound ? PictureSetStatus.AVAILABLE : PictureSetStatus.NOT_UNPACKED;
				
				if (!isDownloaded && (Status == PictureSetStatus.UNPACKING || Status == PictureSetStatus.NOT_UNPACKED || Status == PictureSetStatus.NOT_PAID))
					Status = PictureSetStatus.NOT_DOWNLOADED;
				
				if (!DateFrame.IsActive)
				{
					// A paid set that can no longer be purchased gets a fresh default DateFrame
					// and stays AVAILABLE after its timeframe ends. Any other set becomes
					// OBSOLETE.
					if(IsPaid && !_couldBePurchased)
                    {
                        DateFrame = new DateFrame();
                        Status = PictureSetStatus.AVAILABLE;
                    }
                    else
						Status = PictureSetStatus.OBSOLETE;
				}
			}
			else
			{
				// Non-regular sets are always AVAILABLE, whatever is on disk.
				Status = PictureSetStatus.AVAILABLE;
				CoverIndexIsRandomized = false;
			}
			updateCreationDate();
		}
		
        private void updateCreationDate()
		{
			// The creation date is stamped only the first time the set is seen as AVAILABLE, and
			// later calls keep that first date.
			if (Status == PictureSetStatus.AVAILABLE && DateCreation == DateTime.MinValue)
			{
				DateCreation = DateTime.Now;
			}
		}
		
		public void UpdatePicturesAvailability()
		{
			_availableSize = 0;
			_availablePictures = new Dictionary<int, int>();
			foreach (Picture pic in Pictures)
			{
				if(pic == null)
					continue;
				
				// A picture counts as visible when its set is not purchasable, when its own or
				// visibility timeframe is active, or when the set resolved through Content is a
				// non-purchasable image-of-the-day set.
				if (!CouldBePurchased ||
				    pic.DateFrame.IsActive ||
				    pic.VisibilityDateFrame.IsActive ||
				    (pic.PictureSet != null && pic.PictureSet.IsImageOfTheDay && !pic.PictureSet.CouldBePurchased))
				{
                    // The keys are dense positions counted in array order, while the values are
                    // the pictures' own indices, which can have gaps.
                    _availablePictures.Add(_availableSize, pic.IndexInPictureSet);
					++_availableSize;
				}
			}
		}

		public void DeletePicture(Picture pic)
		{
			// Nothing is deleted while no picture is visible, and this includes a map that has
			// never been built (-1).
			if (_availableSize < 1)
			{
				return;
			}

			pic.DeleteSpriteAndCover();

			// Only the last slot shrinks the array. Any other slot is set to null, so the indices
			// of the remaining pictures stay valid.
			if (pic.IndexInPictureSet + 1 == Pictures.Length)
			{
				ArrayWizard.RemoveAt(ref Pictures, pic.IndexInPictureSet);
			}
			else
				Pictures[pic.IndexInPictureSet] = null;

			Size         = Pictures.Length;
			
			UpdatePicturesAvailability(); 
			// The related save data and the save file are removed only after the array and map are
			// updated, and the content is then saved.
			Profile.Saves.SaveInfoRegistry.Instance.Remove(pic);
			SavedGames.Utils.SavedGamesLoader.DeleteSaveFile(pic.PictureSetAlias, pic.IndexInPictureSet);
			ContentLoader.Save();
		}
		
		public void UpdatePurchaseStatus()
		{
		}

		public int GetPictureIndexBySingleID(string singleID)
		{
			var picture = GetPictureBySingleID(singleID);
			// If no picture matches, the result falls back to the last slot (Size-1), which is -1
			// for an empty set.
			return picture != null ? picture.IndexInPictureSet : Size - 1;
		}

		public Picture GetPictureBySingleID(string singleID)
		{
			foreach (Picture pic in Pictures)
			{
				// The comparison is exact and ordinal, and the first match in array order wins.
				if (pic != null && string.Compare(singleID, pic.SingleID, StringComparison.Ordinal) == 0)
				{
					return pic;
				}
			}
			return null;
		}

		public bool ContainsSingleId(string singleID)
		{
			return GetPictureBySingleID(singleID) != null;
		}
		
		public void BuyAllSinglePictures()
		{
			if (!IsPaid || IsImageOfTheDay)
				return;
			
			foreach(var picture in Pictures)
				picture.Give();
		}

		public void BuyIfAllSinglePicturesBought()
		{
			if(!IsPaid)
				return;
			
			bool areAllSinglesBought = true;
			foreach(var picture in Pictures)
			{
				if(!picture.IsBought())
				{
					areAllSinglesBought = false;
					break;
				}
			}

			if(areAllSinglesBought)
			{
			}
		}

		public override string ToString()
		{
			// With an empty or null alias, the default object text (the type name) is returned.
			return string.IsNullOrEmpty(Alias) ? base.ToString() : Alias;
		}

		public bool isSpecialEventPackage {   get { return PictureSetType == PictureSetType.SPECIAL_EVENT; } }
	}
}
