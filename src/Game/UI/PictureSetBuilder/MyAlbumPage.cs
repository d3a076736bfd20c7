/*
 * One page of the album pager. Init must run first to find the child UIGrid and create the item
 * list. AddItems only records items, and the builder reparents them. Reposition lays out the grid
 * one frame later. Dispose detaches the items before destroying the page, so Destroy does not take
 * them with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DLC;
using UnityEngine;
using Action = System.Action;

namespace Game.UI.PictureSetBuilder
{
    public class MyAlbumPage : MonoBehaviour
    {
        private UIGrid _grid;
        private List<IPictureSetItem> _albumItems;

        public Transform ItemsHolderTransform
        {
            get { return _grid.transform; }
        }

        public int PackagesCount
        {
            get { return _albumItems.Count; }
        }

        public void Init()
        {
            _grid = GetComponentInChildren<UIGrid>();
            _albumItems = new List<IPictureSetItem>();
        }

        public void AddItems(params IPictureSetItem[] packages)
        {
            _albumItems.AddRange(packages);
        }

        public void RemoveItems()
        {
            _albumItems.Clear();
        }

        public IEnumerator Reposition()
        {
            yield return null;
            _grid.Reposition();
        }


        public void Dispose()
        {
            foreach (IPictureSetItem albumItem in _albumItems)
            {
                // Detaching each item first keeps it out of the page hierarchy that Destroy
                // removes below.
                albumItem.Transform.SetParent(null);
            }

            _albumItems.Clear();
            _albumItems = null;
            Destroy(gameObject);
        }
    }
}
