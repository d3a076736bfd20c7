using UnityEngine;

namespace Carosel
{
	/*
	 * @Description: This class is responsible to control a single carousel item. 
	 * Since maximum carousel size is resized to 1.3 item should be bigger, farther away should be smaller to imitate tunnel
	 * if alpha component not null - item should repond to changes and take opacity strength
	 */
	public class CaroselItem : MonoBehaviour
	{ 
        [SerializeField] protected AnimatedAlpha alpha;
		[SerializeField] private UIWidget widget;
		protected bool isAlphaExist;
		
		[SerializeField]
		private float scaleIncreaseBy = 0.3f;
		protected float _alphaMinValue = 0.5f;
		
		private Vector3 StartingScale = Vector3.zero;

		void Awake()
		{
			StartingScale = transform.localScale;
			isAlphaExist = alpha != null;
		}

		public void UpdateScale(float modifierStrength)
		{
			if (modifierStrength > 0)
			{
				widget.depth = Mathf.RoundToInt(modifierStrength * 10);
				transform.localScale = new Vector3(StartingScale.x + (scaleIncreaseBy * modifierStrength), 
					StartingScale.y + (scaleIncreaseBy * modifierStrength),
					StartingScale.z + (scaleIncreaseBy * modifierStrength));
			}
			else
			{
				widget.depth = 0;
				transform.localScale = StartingScale;
			}
			UpdateItemColor();
		}


		protected virtual void UpdateItemColor()
		{
			if (isAlphaExist)
			{
				float val = 1 - (transform.localScale.x - 1) * 6.0f;
				alpha.alpha = System.Math.Max(_alphaMinValue, val);
			}
		}
		
		public void LogInfo()
		{
			Debug.Log("Name = "+gameObject.name);
			Debug.Log("WORLD POS = " + transform.position);
		}
	}
}
