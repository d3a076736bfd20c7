/*
 * Scales each CaroselItem child every frame by its distance from the centre of the scroll view's
 * panel. Init reads the UIGrid arrangement to pick the axis, sets maxOffset to cell size times
 * childsInvolved, and then collects the items. ScaleItems does nothing until Init has run, or
 * after Dispose. Call UpdateItems again when children are added or removed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Carosel
{
	/*
	 * Responsible for scaling items, which were added to the game object. 
	 * Items are scaled by main parameter = distance from the carousel, relative to other items in carousel
	 * */
	public class UICarosel : MonoBehaviour
	{
		/// <summary>
		/// The distance from the centre at which the scale strength falls to zero.
		/// </summary>
		private float maxOffset;
		[SerializeField] private int childsInvolved = 1;
		private bool scrollViewIsHorizontal;

		[SerializeField] private UIScrollView mDrag;
		public bool isInit;
		private List<CaroselItem> CaroselItemsList = new List<CaroselItem>();

		private bool _isDebugLog = false;

		public void Init()
		{
			UIGrid grid = GetComponent<UIGrid>();
			if (grid.arrangement == UIGrid.Arrangement.Horizontal)
			{
				maxOffset = grid.cellWidth * childsInvolved;
				scrollViewIsHorizontal = true;
			}
			else
			{
				scrollViewIsHorizontal = false;
				maxOffset = grid.cellHeight * childsInvolved;
			}
			UpdateItems();
			isInit = true;
		}

		void Update()
		{
			ScaleItems();
		}

		public void UpdateItems()
		{
			// Includes inactive children.
			CaroselItemsList = GetComponentsInChildren<CaroselItem>(true).ToList();
		}

		public void Dispose()
		{
			isInit = false;
			CaroselItemsList.Clear();
		}

		private void ScaleItems()
		{
			if (mDrag.panel == null || !isInit) 
				return;
			
			Transform panelTransform = mDrag.panel.cachedTransform;
			
			// The panel centre in its local space. Subtracting it from the panel position gives an
			// offset that, added to an item's local position, measures the item's distance from
			// the visible centre.
			float realCenterX = mDrag.panel.localCorners[0].x + mDrag.panel.width/2f;
			float realCenterY = mDrag.panel.localCorners[0].y + mDrag.panel.height/2f;
			var localCenter = mDrag.panel.cachedTransform.position - new Vector3(realCenterX, realCenterY);
			
			if (_isDebugLog)
			{
                Debug.Log("Corners=" + mDrag.panel.localCorners[0].x + " other corners=" + mDrag.panel.localCorners[3].x);
                Debug.Log("realCenterX=" + realCenterX);
                Debug.Log("realCenterY=" + realCenterY);
                Debug.Log("local position=" + mDrag.panel.cachedTransform.position.x);
                Debug.Log("new Center=" + localCenter);
                _isDebugLog = false;
			}

            Transform catchedThisTransform = transform;
			foreach (CaroselItem item in CaroselItemsList)
			{
				if (item == null) continue;
				
				float offsetStrength = (scrollViewIsHorizontal) 
					? Mathf.Abs(localCenter.x + item.transform.localPosition.x) 
					: Mathf.Abs(localCenter.y + item.transform.localPosition.y);

                // For example, with a cell width of 200 and childsInvolved 1, an item 50 units
                // from the centre gets 1 - 50/200 = 0.75. At 200 units or more the value is zero
                // or negative, and CaroselItem then keeps the starting scale.
                float scaleStrength = 1 - offsetStrength / maxOffset;
				
				item.UpdateScale(scaleStrength);
			}
		}
	}
}
