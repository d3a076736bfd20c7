/*
 * Empty view component for the pop-up screen that PatternViewController loads.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
    public class PatternView : ViewBase
    {
    }
}
