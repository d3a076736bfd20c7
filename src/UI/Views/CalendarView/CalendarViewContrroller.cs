/*
 * Builds the calendar screen listing picture sets that match PickSetCondition and were created
 * within the last 365 days. The constructor instantiates the view under the shared UI root and
 * filters the sets. OnViewConstructed then creates one tinted tile per set, up to the number of
 * cover colours, sorts them with a custom creation-date comparison and schedules a reposition. The
 * close button and back action both pop this controller, and DisposeView releases the tiles before
 * the base class destroys the view.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI;
using Game.UI.PictureSetBuilder.Predicates;
using UnityEngine;

namespace UI.Views.CalendarView
{
    public class CalendarViewContrroller: ViewControllerBase
    {
        private CalendarView calendarView;
        
        private OrderedMap<string, PictureSet> pictureSets;
        
        private List<DLC.PictureSet> pictureSetList = new List<DLC.PictureSet>();
        
        private List<CalendarItemView> calendarItems;

        /// <summary>
        /// Twelve cover tints, assigned in list order. Their count also caps how many tiles
        /// CreateTable creates.
        /// </summary>
        private Color32[] coverColors = new[]
        {
            new Color32(0x00, 0xcc, 0xd5, 0xff),
            new Color32(0x00, 0x7a, 0xc1, 0xff),
            new Color32(0x3a, 0x26, 0xb4, 0xff),
            new Color32(0x80, 0x48, 0x9c, 0xff),
            new Color32(0xde, 0x45, 0x91, 0xff),
            new Color32(0xff, 0x0f, 0x4f, 0xff),
            new Color32(0xff, 0x52, 0x2a, 0xff),
            new Color32(0xff, 0x83, 0x27, 0xff),
            new Color32(0xff, 0xc4, 0x09, 0xff),
            new Color32(0xbb, 0xcf, 0x02, 0xff),
            new Color32(0x60, 0xbd, 0x3c, 0xff),
            new Color32(0x00, 0x9f, 0x6a, 0xff)
        };
        public CalendarViewContrroller() : base(typeof(CalendarViewContrroller))
        {
            // Requires SetUIRoot to have run. With a null root, reading gameObject throws.
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject,PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.CALENDAR_VIEW));
            calendarView = viewObject.GetComponent<CalendarView>();

            pictureSets = DLC.Content.GetPackagesByPredicate(this.PickSetCondition);
            foreach (var pictureSet in pictureSets)
            {
                // Keeps sets younger than 365 days: one created 364.5 days ago stays, one created
                // 365 days ago is dropped.
                if ((DateTime.Now - pictureSet.DateCreation).TotalDays < 365)
                {
                    pictureSetList.Add(pictureSet);
                }
            }

            calendarItems = new List<CalendarItemView>();
            
        }

        public Predicate<PictureSet> PickSetCondition
        {
            get
            {
                return PictureSetsPredicates.IOTDPredicate;
            }    
        }

        public Comparison<Transform> SortingComparision
        {
            get
            {
                return SortingComparison.SortByCreationPictureSetTimeReverse;
            }
        }

        /// <summary>
        /// For a purchased image-of-the-day set that is already active, the top controller is
        /// marked quick-popped before popping, so its disposal logs no error. Any other such set is
        /// built, and the stack unwinds to MainController.
        /// </summary>
        private void onPackagePurchased(string productId)
        {
            PictureSet set = DLC.Content.GetPictureSetByProductID(productId);

            if (set != null && set.IsImageOfTheDay)
            {
                if (set.Alias == Content.GetActivePictureSet().Alias)
                {
                    NavigationController.TopViewController.MarkViewAsQuickPopped();
                    NavigationController.PopViewController();
                }
                else
                {
                    buildSet(set);
                }
            }
        }
        

        public override void HandleBackAction()
        {
            PopView();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            // The close handler is attached on show and removed on hide, so clicks reach
            // HandleBackAction only while the view is shown.
            UIEventListener.Get(calendarView.CloseButton).onClick = OnBtnCloseClick;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(calendarView.CloseButton).onClick = null;
        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();
            CreateTable();
            calendarView.Reposition();
        }

        private void CreateTable()
        {
            // Custom sorting makes the table order tiles with SortingComparision whenever it
            // repositions.
            calendarView.PictureSetsHolderTable.sorting = UITable.Sorting.Custom;
            calendarView.PictureSetsHolderTable.onCustomSort = SortingComparision;
            
            int i = 0;
            foreach (var pictureSet in pictureSetList)
            {
                var go = NGUITools.AddChild(calendarView.PictureSetsHolderTable.gameObject,
                    PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.CALENDAR_ITEM));
                var c = go.GetComponent<CalendarItemView>();
                c.Init(pictureSet, onPackageClick, coverColors[i]);

                calendarItems.Add(c);
                i++;
                // Stops after the last colour: with 15 qualifying sets, only the first 12 in list
                // order get tiles.
                if (i >= coverColors.Length)
                {
                    break;
                }
            }
        }

        private void onPackageClick(DLC.PictureSet set)
        {
        }

        public override void ShowView()
        {
            base.ShowView();                
            calendarView.ViewTweenAlpha.PlayForward();
        }

        private void buildSet(DLC.PictureSet set)
        {
            if (set != null)
            {
                MainController.BuildPictureSet(set);
            }
            NavigationController.PopViewControllerToView(typeof(MainController));
        }

        private void OnBtnCloseClick(GameObject sender)
        {
            HandleBackAction();
        }

        public override void DisposeView()
        {
            // Disposes tiles from the front until the list is empty, clearing each click handler
            // before the view and its children are destroyed.
            while (calendarItems.Count > 0)
            {
                calendarItems[0].Dispose();
                calendarItems.RemoveAt(0);
            }

            // Finished-tween callbacks are cleared before base.DisposeView destroys the view
            // object.
            calendarView.ViewTweenAlpha.onFinished.Clear();
            base.DisposeView();
        }

        protected override void PopView()
        {
            NavigationController.PopViewController();
        }
    }
}
