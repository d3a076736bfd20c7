/*
 * Adds nothing, so FillItem returns null and PickSetCondition stays null.
 */
namespace Game.UI.PictureSetBuilder
{
  public class StubPictureSetBuilder : PictureSetBuilder
  {
    
  }
}
