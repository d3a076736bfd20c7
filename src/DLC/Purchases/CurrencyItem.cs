/*
 * Shows one currency pack's description and price, and keeps its id for lookup through ItemId.
 */
using UnityEngine;

namespace DLC.Purchases
{
    public class CurrencyItem : MonoBehaviour
    {
		[SerializeField] private UILabel description;
		[SerializeField] private UILabel price;
        private string ID;

        public string ItemId
        {
            get { return ID; }
        }

        public void Init(string id, string Dscr, string price)
        {
			ID = id;
			description.text = Dscr;
			// The price label may be left unassigned in the prefab; then only the description is
			// set.
			if(this.price != null)
			{
				this.price.text = string.Format ("{0:C}", price);
			}
        }
    }
}
