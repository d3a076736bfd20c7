/*
 * Raises the bottom anchor of this object's UIWidget to make room for an ad banner when no-ads has
 * not been purchased. Awake applies it at once, and the static wrapper lets other code reapply it
 * later through the stored instance, doing nothing if no instance exists. With no-ads purchased,
 * the anchor is left untouched.
 */
using System.Collections;
using Ads;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RectTransformChanger : MonoBehaviour
{
	public static RectTransformChanger Instance
	{
		get
		{
			return _instance;
		}
	}
			
	[HideInInspector]
    public float bottomPositionWithAds;

    private static RectTransformChanger _instance = null;
    private UIWidget _widget;

	[HideInInspector]
	public bool IsAds;

    void Awake()
    {
		_instance = this;
		_widget = gameObject.GetComponent<UIWidget>();
        changePosition();
    }

    private IEnumerator Start()
	{
		yield return new WaitForSeconds(0.21f);
	}
		
	public static void СhangePosition()
	{
		if (_instance != null)
		{
            _instance.changePosition();
		}
	}

	public void changePosition()
	{
		var isNoAds = AdsManager.isNoAdsPurchased;
		if (!isNoAds)
        {
			ChangeBottomPositionWithADS();
			IsAds = !isNoAds;

			// The reserved height in pixels is 178 plus 80 dp converted for the device. If
			// DpToPixel(80) returned 240, the offset would be 418.
			var height = 178 + DisplayUtils.DpToPixel(80);

			// Inside this branch isNoAds is false, so the offset passed is always the banner
			// height.
			changeOffsetMin(isNoAds ? ((SceneManager.GetActiveScene().buildIndex == 1)
                ? 0f
                : 0.14f) : height);
        }
	}

    private void ChangeBottomPositionWithADS()
    {

        if (ScreenSizeHelper.isSmartphone())
        {
            // bottomPositionWithAds becomes 0.22 only in the scene with build index 2 and is
            // otherwise left at its previous value.
            if (SceneManager.GetActiveScene().buildIndex == 2)
            {
                bottomPositionWithAds = 0.22f;
            }
        }
        else //tablet
        {
            if (SceneManager.GetActiveScene().buildIndex == 2)
            {
                bottomPositionWithAds = 0.22f;
            }
        }

    }

    void changeOffsetMin(float position)
    {
        if (_widget != null)
        {
            _widget.bottomAnchor.Set(0, position);
            _widget.ResetAndUpdateAnchors();
        }
    }
}
