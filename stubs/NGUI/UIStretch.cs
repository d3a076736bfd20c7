// Stand-in for NGUI's UIStretch: the container it stretches to, kept as a field (nothing is drawn here).
using UnityEngine;

public class UIStretch : MonoBehaviour
{
	// Optional in NGUI (null: none, or found at run time), so the prefab stand-in leaves it empty.
	[System.NonSerialized] public GameObject container;
}
