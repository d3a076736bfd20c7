/*
 * A single tile in the calendar list. It shows a picture set's name, picture count, purchase
 * marker and cover tint, and reports clicks to its owner through a callback. It also exposes the
 * set's creation date so the table can sort tiles by it.
 */
using System;
using Assets.Scripts.Shared;
using UnityEngine;

namespace UI.Views.CalendarView
{
    public class CalendarItemView : MonoBehaviour, IComparableByCreationDate
    {
        public UILabel PictureSetNameLabel;
        public UILabel CountPicturesLabel;
        private UIWidget widget;

        public UISprite CoverSprite;

        public GameObject UnboughtSprite;

        private DLC.PictureSet pictureSet;
        private Action<DLC.PictureSet> clickCallback;
        
        private void Awake()
        {
            widget = GetComponent<UIWidget>();
            // Fixed tile height, set in Awake before Init fills the tile: 380 on smartphones, 415
            // otherwise.
            if (ScreenSizeHelper.isSmartphone())
            {
                widget.height = 380;    
            }
            else
            {
                widget.height = 415;         
            }
            
        }

        public void Init(DLC.PictureSet set, Action<DLC.PictureSet> clickCallback, Color color)
        {
            PictureSetNameLabel.text = set.TranslatedName;
            CountPicturesLabel.text = set.Size.ToString();
            UIEventListener.Get(gameObject).onClick = onPackageClick;
      
            pictureSet = set;
            
            // The unbought marker is visible exactly when the set can still be purchased.
            UnboughtSprite.gameObject.SetActive(set.CouldBePurchased);
            this.clickCallback = clickCallback;

            CoverSprite.color = color;
        }

        private void onPackageClick(GameObject go)
        {
            clickCallback.CallActionIfNotNull(pictureSet);
        }

        public void Dispose()
        {
            // Clearing onClick drops the listener's reference to this tile's handler.
            UIEventListener.Get(gameObject).onClick = null;
        }

        public DateTime CreationDateTime
        {
            get
            {
                if (pictureSet != null)
                {
                    return pictureSet.DateCreation;
                }
                // Before Init there is no set, so the tile reports DateTime.MinValue, the earliest
                // representable date.
                return DateTime.MinValue;
            }
        }
    }
}
