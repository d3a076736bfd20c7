/*
 * Saves and restores the last viewed picture set alias and picture index for each builder type,
 * using SettingsManager keys built from the builder type's name. The setters also copy each value
 * into GameState. The static helper lets other code read a builder's saved alias without creating
 * an instance.
 */
using System;

namespace Game.UI.PagesBuilder
{
    public class LastPageSafekeeper
    {
        public LastPageSafekeeper(IPagesBuilder builder)
        {
            PictureSetKey = getPictureSetKey(builder.GetType());
            PictureIndexKey = getPictureIndexKey(builder.GetType());
        }

        private readonly string PictureSetKey;
        private readonly string PictureIndexKey;

        #region SafeKeeping Properties

        public string LastPictureSetAlias
        {
            get { return SettingsManager.GetString(PictureSetKey, String.Empty); }
            private set { SettingsManager.SetString(PictureSetKey, value); }
        }

        public int LastPictureIndex
        {
            // Returns 0 when the key was never saved; ClearLastPicture stores -1 instead, so
            // "never saved" and "cleared" stay distinct.
            get { return SettingsManager.GetInt(PictureIndexKey, 0); }
            private set { SettingsManager.SetInt(PictureIndexKey, value); }
        }

        #endregion

        public void SetLastPictureSetAlias(string alias)
        {
            GameState.LastPictureSetAlias = alias;
            LastPictureSetAlias = alias;
        }

        public void SetLastPictureIndex(DLC.Picture pic)
        {
            GameState.LastUsedPicture = pic;
            // The chained assignment saves the index to settings first, then copies the same value
            // into GameState.
            GameState.LastUsedPictureIndex = LastPictureIndex = pic.IndexInPictureSet;
        }

        public void ClearLastPicture()
        {
            GameState.LastUsedPicture = null;
            GameState.LastUsedPictureIndex = LastPictureIndex = -1;
        }

        public static string GetLastPictureSetAliasForBuilder(Type builderType)
        {
            return SettingsManager.GetString(getPictureSetKey(builderType), String.Empty);
        }

        private static string getPictureSetKey(Type builderType)
        {
            // For example, IOTDPagesBuilder gives the key "IOTDPagesBuilderLastPictureSet", so
            // each builder type keeps its own saved values.
            return builderType.Name + "LastPictureSet";
        }

        private static string getPictureIndexKey(Type builderType)
        {
            return builderType.Name + "LastPictureIndex";
        }
    }
}
