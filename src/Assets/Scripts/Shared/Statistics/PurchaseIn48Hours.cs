/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
namespace Assets.Scripts.Shared.Statistics
{
    public class PurchaseIn48Hours : MonoBehaviour
    {
    }
}
