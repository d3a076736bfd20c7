// Stand-in for NGUI's UIDrawCall: only its types; the stand-in draws nothing, so no draw call is ever made.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip,
	}

	public delegate void OnRenderCallback(Material mat);

	public OnRenderCallback onRender;
}
