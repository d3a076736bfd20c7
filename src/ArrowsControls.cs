/*
 * Shows or hides the left and right picture-navigation arrows. The PictureSet overload hides both
 * for my-images sets and for purchasable image-of-the-day sets with an active date frame.
 * Otherwise each arrow shows only if a neighbouring index exists in the set.
 */
using UnityEngine;
using Game.UI;
using DLC;


public class ArrowsControls : MonoBehaviour {

    public GameObject ArrowLeft;
    public GameObject ArrowRight;
    public void SetActiveArrow(PictureSet set)
    {      
        if (set.IsImageOfTheDay && set.DateFrame.IsActive && set.CouldBePurchased)
            SetActiveArrow(false);
        else
            if (set.IsMyImages)
            SetActiveArrow(false);
        else
            SetActiveArrow(true);
    }
    public void SetActiveArrow(bool isActivate)
    {
        

        ArrowLeft.SetActive(isActivate);
        ArrowRight.SetActive(isActivate);
         
        if (isActivate)
        {
            SetActiveArrow();
        }
    }
    
    void SetActiveArrow() { 
        int current=0;
        int count=0;
        // If reading the current picture throws, current and count stay 0, so both arrows end up
        // hidden.
        try
        {
          current= MainController.CurrentPicture.IndexInPictureSet;
          count=MainController.CurrentPicture.PictureSet.AvailableSize;
        }
        catch{}
        ArrowLeft.gameObject.SetActive(current-1>=0);
        // Example: index 2 of 3 available pictures shows the left arrow and hides the right one.
        ArrowRight.gameObject.SetActive(current+1<count);
    }
    

}
