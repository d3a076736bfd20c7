/*
 * Named set filters: each one pairs a display name with a predicate that rejects null sets. The
 * all-album and IOTD names are looked up through LanguageManager on every read, so they follow the
 * current language, while a store section's name is taken once at construction.
 */
namespace Game.UI.PictureSetBuilder.Predicates
{
  using DLC;
  using SmartLocalization;

  public abstract class PictureSetsPredicatesBase
  {
    public abstract string Name { get; }
    
    public abstract bool Predicate(PictureSet set);
  }
  
  public class AllMyAlbumPredicate : PictureSetsPredicatesBase
  {
    public override string Name
    {
      get
      {
        return LanguageManager.Instance.GetTextValue("My_Album_Sorting_All");
      }
    }

    public override bool Predicate(PictureSet pictureSet)
    {
      if (pictureSet == null)
      {
        return false;
      }

      return (pictureSet.PictureSetType == PictureSetType.REGULAR ||
              pictureSet.PictureSetType == PictureSetType.IMAGE_OF_THE_DAY) &&
             pictureSet.isAvailable;
    }
  }
  
  public class IotdPredicate : PictureSetsPredicatesBase
  {
    public override string Name
    {
      get
      {
        return LanguageManager.Instance.GetTextValue("Images_Of_day_Key");
      }
    }

    public override bool Predicate(PictureSet pictureSet)
    {
      if (pictureSet == null)
      {
        return false;
      }

      // The currently active picture set is left out.
      return pictureSet.PictureSetType == PictureSetType.IMAGE_OF_THE_DAY &&
             pictureSet.isAvailable &&
             pictureSet.Alias != Content.GetActivePictureSet().Alias;
    }
  }
  
  public class StoreSectionPredicate : PictureSetsPredicatesBase
  {
    private string SectionKey;
    private string SectionName;

    public StoreSectionPredicate(StoreSection section)
    {
      this.SectionKey = section.SectionID;
      this.SectionName = section.TranslatedSectionName;
    }

    public override string Name
    {
      get
      {
        return this.SectionName;
      }
    }

    public override bool Predicate(PictureSet pictureSet)
    {
      // The section is looked up by key on every call; once it is no longer in StoreSections, no
      // set matches.
      if (pictureSet == null || !Content.Instance.StoreSections.ContainsKey(this.SectionKey))
      {
        return false;
      }

      // Membership is checked against the section's own list, and the active set is excluded as in
      // IotdPredicate.
      return Content.Instance.StoreSections[this.SectionKey].PictureSets.Contains(pictureSet) &&
             pictureSet.isAvailable &&
             pictureSet.Alias != Content.GetActivePictureSet().Alias;
    }
  }
}
