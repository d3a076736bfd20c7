/*
 * Switches one container object on or off in a single call.
 */
using UnityEngine;

public class StartedStateView : MonoBehaviour
{
    public GameObject ViewContainer;

    public void ChangeState(bool isAstive)
    {
        ViewContainer.SetActive(isAstive);
    }
}
