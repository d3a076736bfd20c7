// Stand-in for NGUI's UIDragDropContainer: a drop surface; an item released over it goes under its reparentTarget (else under it).
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}
