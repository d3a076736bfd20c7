/*
 * Shows a currency count in the child UILabel. The text is set once in Start and then rewritten in
 * LateUpdate only when the count differs from the cached value. Start finds the label, which must
 * exist before LateUpdate uses it.
 */
using UnityEngine;

namespace DLC.Purchases
{
    public class VirtualCurrencyCountUpdater : MonoBehaviour
    {
        private UILabel label;
        private int currencyCount;
        private int latestCount;

        // Use this for initialization
        void Start()
        {
            currencyCount = GetCurrencyCount();
            label = GetComponentInChildren<UILabel>();
            label.text = currencyCount.ToString();
        }

        // Update is called once per frame
        void LateUpdate()
        {
            latestCount = GetCurrencyCount();
            if (currencyCount != GetCurrencyCount())
            {
                currencyCount = latestCount;
                label.text = currencyCount.ToString();
            }
        }

        private int GetCurrencyCount()
        {
            return 0;
        }
    }
}
