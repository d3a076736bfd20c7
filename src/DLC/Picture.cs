/*
 * Describes one picture within a set and adds, to the file paths it inherits, its per-mode
 * progress, price, free and visibility timeframes, and like state. Progress is kept in two
 * dictionaries split by whether rotation is on. They are excluded from XML and created lazily, so
 * every status accessor calls createStatusDictionary first. Set-level questions, such as
 * image-of-the-day or blocked state, go through the owning PictureSet, which is looked up by alias
 * on each access. Equality and hashing use PictureName, so two instances with the same alias and
 * image index count as the same picture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Assets.Scripts.Shared;
using SimpleJSON;
using UnityEngine;

namespace DLC
{
	public class Picture : PictureFile, IComparableByUserLike
	{
		private bool                   _UpdateCover     = false;
		public SerializableDictionary<int, PictureStatusState> Status;
		public SerializableDictionary<int, bool>               PieceRotation;
		/// <summary>
		/// These two are not serialized, and the parameterless constructor leaves them null, so
		/// after XML loading they stay null until createStatusDictionary fills them.
		/// </summary>
		[XmlIgnore]
		public Dictionary<int, PictureStatusState> StatusRotationOff;
		[XmlIgnore]
		public Dictionary<int, PictureStatusState> StatusRotationOn;
		
		public string TranslationDescriptionKey = string.Empty;

		public string Description = string.Empty;
		
		[XmlElement("DateCreation")]
		public DateTime DateCreation = DateTime.MinValue;

		[XmlAttribute("free")]
		public bool IsStrictlyFree = false;

		public DateFrame DateFrame = new DateFrame();
		public DateFrame VisibilityDateFrame = new DateFrame();
		/// <summary>
		/// _updatePicturesList replaces this default only when the JSON entry has a free_timeframe.
		/// </summary>
		public DateFrame FreeDateFrame = DateFrame.Expired;

		private int cost = Content.SinglePictureCost;

		public enum LIKE_PICTURE_STATES
		{
			DISLIKED = -1,
			UNDEFINED = 0,
			LIKED = 1
		};

		public PictureSet SingleSet;

		public Picture()
		{
		}

		public Picture(string alias, int index, string packageID, int cost)
		{
            PictureSetAlias = alias;
            IndexInPictureSet = index;
			ImageFileIndex = index;
			// The ID is the package ID plus the 1-based slot: packageID "pack" with index 0 gives
			// "pack_1".
			SingleID = packageID + string.Format("_{0}", IndexInPictureSet + 1);
			Status = new SerializableDictionary<int, PictureStatusState>();
			PieceRotation = new SerializableDictionary<int,bool>();
			StatusRotationOff = new Dictionary<int, PictureStatusState>();
			StatusRotationOn = new Dictionary<int, PictureStatusState>();
			Cost = cost;
		}

		/// <summary>
		/// The image file may differ from the slot. Index 2 with image 5 gives PictureName alias_6,
		/// while SingleID still ends in _3.
		/// </summary>
		public Picture(string alias, int index, string packageID, int image, int cost)
			: this(alias, index, packageID, cost)
		{
			ImageFileIndex = image;
		}

		[XmlIgnore]
		public LIKE_PICTURE_STATES PicturesLikeState
		{
			// The value is stored in settings under Filename. A key that was never set reads as 0,
			// which is UNDEFINED.
			get { return (LIKE_PICTURE_STATES)SettingsManager.GetInt(Filename, 0); }
			set { SettingsManager.SetInt(Filename, (int)value); }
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
		public bool IsFree { get { return IsStrictlyFree || FreeDateFrame.IsActive; } }

        [XmlIgnore]
        public PictureSet PictureSet { get { return Content.GetPictureSet(PictureSetAlias); } }

        public string TranslatedDescription
        {
            get
            {
                var translatedDescription = SmartLocalization.LanguageManager.Instance.GetTextValue(TranslationDescriptionKey);
                // If the localization lookup gives null or empty, the plain Description is
                // returned instead.
                return !string.IsNullOrEmpty(translatedDescription) ? translatedDescription : Description;
            }
        }

		[XmlIgnore]
		public bool IsActiveTodayForImageOFTheDay
		{
			get
			{
				// True when the image number matches today's day of the month: ImageFileIndex 14
				// is active on the 15th. Sets of size 1 never qualify.
				return PictureSet.PictureSetType == PictureSetType.IMAGE_OF_THE_DAY && PictureSet.Size > 1 && ImageFileIndex + 1 == DateTime.Now.Day;
			}
		}
		
		[XmlIgnore]
		public bool IsPrevPictureForImageOftheDay
		{
			get
			{
				// True for image-of-the-day pictures from earlier days of the current month, such
				// as ImageFileIndex 3 on the 10th.
				return PictureSet.PictureSetType == PictureSetType.IMAGE_OF_THE_DAY && PictureSet.Size > 1 && ImageFileIndex + 1 < DateTime.Now.Day;
			}
		}
		
		[XmlIgnore]
		public bool isBlockedPicture
		{
			get
			{
				// A picture is blocked only while its set is still purchasable, and then only if
				// the set's timeframe is inactive or the picture is a past image of the day.
				return (!PictureSet.DateFrame.IsActive || IsPrevPictureForImageOftheDay) && PictureSet.CouldBePurchased;
			}
		}

        [XmlIgnore]
        public string SingleID { get; private set; }

		public void SetSingleID(string id)
		{
			SingleID = id;
		}

		[XmlIgnore]
		public int Cost 
		{
			get { return cost; }
			private set { cost = value; }
		}

		/// <summary>
		/// Unlike the constructor, this uses index as given, so pass the 1-based number to get the
		/// same "pack_1" form.
		/// </summary>
		public void SetSingleID(string packageID, int index)
		{
			SingleID = packageID + string.Format("_{0}", index);
		}

		public bool GetRotationState(int mode)
		{
			createStatusDictionary();

			// Off is checked first, so a mode recorded in both dictionaries reports false. A mode
			// that was never recorded also reports false.
			if (StatusRotationOff.ContainsKey(mode))
			{
				return false;
			}

			if (StatusRotationOn.ContainsKey(mode))
			{
				return true;
			}

			return false;
		}

		public override string ToString()
		{
			return CoverPath;
		}

		public PictureStatusState GetStatus(int mode, bool isRotation)
		{
			createStatusDictionary();

			if (isRotation)
			{
				// A mode with no recorded entry reads as UNDEFINED rather than throwing.
				return StatusRotationOn.ContainsKey(mode) ? StatusRotationOn[mode] : PictureStatusState.UNDEFINED;
			}

			return StatusRotationOff.ContainsKey(mode) ? StatusRotationOff[mode] : PictureStatusState.UNDEFINED;
		}

		public void SetStatus(int mode, bool isRotation, PictureStatusState status)
		{
			createStatusDictionary();

			if (isRotation)
			{
				StatusRotationOn[mode] = status;
			}
			else
			{
				StatusRotationOff[mode] = status;
			}
		}

		private void createStatusDictionary()
		{
			if (StatusRotationOff == null)
			{
				StatusRotationOff = new Dictionary<int, PictureStatusState>();
			}
			if (StatusRotationOn == null)
			{
				StatusRotationOn = new Dictionary<int, PictureStatusState>();
			}
		}

		public void DeleteSpriteAndCover()
		{
			if (File.Exists(SpritePath))
			{
				File.Delete(SpritePath);
			}
			if (File.Exists(CoverPath))
			{
				File.Delete(CoverPath);
			}
		}
		
		public void Give()
		{
		}

		public bool IsBought()
		{
			return true;
		}
		
		public override bool Equals(object obj)
		{
			var pic = obj as Picture;
			// Pictures compare by PictureName. Any other type falls back to reference equality.
			return pic != null ? PictureName.Equals(pic.PictureName) : base.Equals(obj);
		}
		
		public override int GetHashCode()
		{
			return PictureName.GetHashCode();
		}
	}
}
