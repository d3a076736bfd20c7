/*
 * Converts a list of picture sets into an OrderedMap keyed by Alias, adding them in list order so
 * that order is kept.
 */
using DLC;
using System.Collections.Generic;

namespace Assets.Scripts.Shared
{
    public static class OrderedMapExtension
    {
        public static OrderedMap<string, PictureSet> listToOrderedMap(this List<PictureSet> list)
        {
            var result = new OrderedMap<string, PictureSet>();
            foreach (var picset in list)
            {
                result.Add(picset.Alias, picset);
            }
            return result;
        }
    }
}
