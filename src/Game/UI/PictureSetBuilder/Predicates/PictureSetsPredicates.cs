/*
 * Static filters used as builder PickSetCondition values; each one returns false for a null set.
 */
namespace Game.UI.PictureSetBuilder.Predicates
{
  using System;
  using DLC;

  public static class PictureSetsPredicates
  {
    public static bool MainMenuPredicate(PictureSet pictureSet)
    {
      if (pictureSet == null)
      {
        return false;
      }

      // Main menu: regular sets whose status is AVAILABLE.
      return pictureSet.PictureSetType == PictureSetType.REGULAR &&
             pictureSet.Status == PictureSetStatus.AVAILABLE;
    }

    public static bool MyAlbumPredicate(PictureSet pictureSet)
    {
      if (pictureSet == null)
      {
        return false;
      }

      // Regular or image-of-the-day sets whose isAvailable flag is set.
      return (pictureSet.PictureSetType == PictureSetType.REGULAR ||
              pictureSet.PictureSetType == PictureSetType.IMAGE_OF_THE_DAY) &&
             pictureSet.isAvailable;
    }

    public static bool MyPictureSetsPredicate(PictureSet pictureSet)
    {
      if (pictureSet == null)
      {
        return false;
      }

      // Regular sets need only isAvailable; image-of-the-day sets also must not be purchasable.
      return (pictureSet.PictureSetType == PictureSetType.REGULAR && pictureSet.isAvailable) ||
             (pictureSet.PictureSetType == PictureSetType.IMAGE_OF_THE_DAY && pictureSet.isAvailable &&
              !pictureSet.CouldBePurchased);
    }

    public static bool IOTDPredicate(PictureSet pictureSet)
    {
      if (pictureSet == null)
      {
        return false;
      }

      // Excludes the "DefaultImageOfTheDay" alias and any set whose end date is DateTime.MaxValue.
      return pictureSet.IsImageOfTheDay &&
             pictureSet.Alias != "DefaultImageOfTheDay" &&
             pictureSet.DateFrame.EndDate != DateTime.MaxValue &&
             pictureSet.Availability;
    }
  }
}
