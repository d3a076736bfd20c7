// Stand-in for NGUI's UIButton: a UIButtonColor whose enabled state follows its collider.
using UnityEngine;

/// <summary>
/// Has no onClick list or sprite swaps; NGUI's UIButton runs onClick from OnClick.
/// </summary>
public class UIButton : UIButtonColor
{
	public override bool isEnabled
	{
		get
		{
			if (!enabled)
				return false;
			Collider col = GetComponent<Collider>();
			if (col && col.enabled)
				return true;
			Collider2D c2d = GetComponent<Collider2D>();
			return c2d && c2d.enabled;
		}
		set
		{
			if (isEnabled == value)
				return;
			Collider col = GetComponent<Collider>();
			Collider2D c2d = GetComponent<Collider2D>();
			if (col != null)
				col.enabled = value;
			else if (c2d != null)
				c2d.enabled = value;
			else
			{
				enabled = value;
				return;
			}
			foreach (UIButton btn in GetComponents<UIButton>())
				btn.SetState(value ? State.Normal : State.Disabled, false);
		}
	}
}
