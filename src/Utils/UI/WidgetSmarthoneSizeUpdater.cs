/*
 * On Start, multiplies the attached UIWidget's height by a serialized factor, but only when
 * ScreenSizeHelper reports a smartphone. A factor of exactly 1 skips the work and the component
 * lookup. Anchored and unanchored widgets end in the same resize, and width is never touched.
 */
using UnityEngine;

namespace Utils.UI
{
    /// <summary>
    /// This script scales the height of current widget for smartphones
    /// </summary>
    public class WidgetSmarthoneSizeUpdater : MonoBehaviour
    {
        /// <summary>
        /// Looked up only inside the smartphone branch, so it stays null on other devices.
        /// </summary>
        private UIWidget _widget;

        [SerializeField]
        private float _smartphoneSize = 1;

        private void Start()
        {
            // update size only for smartphones
            if (_smartphoneSize != 1 && ScreenSizeHelper.isSmartphone())
            {
                _widget = GetComponent<UIWidget>();

                if (_widget.isAnchored)
                {
                    Transform left = _widget.leftAnchor.target;
                    Transform right = _widget.leftAnchor.target;
                    Transform top = _widget.leftAnchor.target;
                    Transform bottom = _widget.leftAnchor.target;

                    setNewSize();
                }
                else
                {
                    setNewSize();
                }
            }

        }

        private void setNewSize()
        {
            // The cast truncates, e.g. height 100 with factor 0.855 gives 85.5 and becomes 85.
            _widget.height = (int)(_widget.height * _smartphoneSize);
        }

        /// <summary>
        /// Replaces all four anchor targets at once; any target left out is cleared to null.
        /// </summary>
        private void setAnchors(Transform left = null, Transform right = null, Transform top = null, Transform bottom = null)
        {
            _widget.leftAnchor.target = left;
            _widget.rightAnchor.target = right;
            _widget.topAnchor.target = top;
            _widget.bottomAnchor.target = bottom;
        }
    }
}
