/*
 * Builds pages for the picture set stored under the "CatClones" key. Each page is a
 * RegularPageItem spawned from the pages pool under the grid.
 */
using System;
using DLC;
using UnityEngine;
using Utils.Timer;
using Object = UnityEngine.Object;

namespace Game.UI.PagesBuilder
{
    public class RegularPagesBuilder : PagesBuilder
    {
        public override bool IsCanPlay { get { return true; } }
        public override Type BuilderType { get { return typeof(RegularPagesBuilder); } }

        public override void Build()
        {
            var imgSet = Content.Instance.PictureSets["CatClones"];

            Build(imgSet);
        }

        public override void Rebuild(PictureSet pictureSet)
        {
            base.Rebuild(pictureSet);
        }

        protected override IMainPageItem SpawnItem()
        {
            return pagesPool.Spawn(grid.transform).GetComponent<RegularPageItem>();
        }

        public override void AddItem(Picture picture)
        {
            // Each item is spawned, initialized with its picture, and then recorded in
            // buildedItems. The base builder's rebuild and delete logic depends on that list.
            IMainPageItem item = SpawnItem();
            item.Init(picture);

            buildedItems.Add(item);
        }
    }
}
