/*
 * Fades the attached panel out as the scrollbar moves away from its start.
 */
using UnityEngine;

namespace Assets.Scripts.Shared
{
	public class PackageScrollTipShower : MonoBehaviour
	{
		public UIScrollBar _scrollBar;
		private UIPanel _parentPanel;

		private void Awake()
		{
			_parentPanel = GetComponent<UIPanel>();
			_parentPanel.alpha = 1;
		}
	
		void LateUpdate ()
		{
			// Alpha falls linearly over the first tenth of the bar: a value of 0.05 gives 1 - 0.5
			// = 0.5, and anything above 0.1 hides the panel.
			if (_scrollBar.value <= 0.1f)
			{
				_parentPanel.alpha = 1 - (_scrollBar.value * 10);
			}
			else
			{
				_parentPanel.alpha = 0;
			}
		}
	}
}
