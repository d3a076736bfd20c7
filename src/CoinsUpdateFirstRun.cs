/*
 * Handles a one-shot panel that destroys itself on the first click of its child button. The
 * listener is added on enable and removed on disable.
 */
using UnityEngine;

public class CoinsUpdateFirstRun : MonoBehaviour
{
    
    GameObject btn;
    
    void Awake()
    {
        btn = GetComponentInChildren<UIButtonColor>().gameObject;
    }
    
    void OnEnable()
    {
        UIEventListener.Get(btn).onClick += onClick;
    }

    void OnDisable()
    {
        if (btn != null)
            UIEventListener.Get(btn).onClick -= onClick;
    }

    void onClick(GameObject sender)
    {
        // The handler unsubscribes and clears btn before DestroyImmediate, so the OnDisable that
        // destruction triggers skips its own removal.
        UIEventListener.Get(btn).onClick -= onClick;
        btn = null;
        DestroyImmediate(this.gameObject);
    }
}
