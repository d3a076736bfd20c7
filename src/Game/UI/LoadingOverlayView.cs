/*
 * An empty view type for the loading overlay prefab.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
    public class LoadingOverlayView : ViewBase
    {
    }
}
