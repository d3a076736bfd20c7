/*
 * Sets the attached UIWidget's depth to the serialized Depth each time the object is enabled.
 */
using UnityEngine;

public class WidgetDepthChager : MonoBehaviour
{
    [SerializeField]
    private int Depth = 2;

    private void OnEnable()
    {
        var widget = GetComponent<UIWidget>();
        widget.depth = Depth;
    }
}
