/*
 * Scene-wide singleton that exposes the UI cameras and root and runs coroutines for other code.
 * The last instance to Awake becomes sharedInstance; before that, the static accessors throw
 * NullReferenceException.
 */
using System.Collections;
using UnityEngine;

public class ServiceLocator : MonoBehaviour
{
    public static ServiceLocator sharedInstance;
    public Camera MainCamera;
    public Camera GameCamera;
    public Camera OverlayCamera;

    public GameObject root;

    private UIRoot _root;
    void Awake()
    {
        sharedInstance = this;
        MainCamera = GetComponent<Camera>();
        _root = root.GetComponent<UIRoot>();
    }

    void OnDestroy()
    {
        base.StopAllCoroutines();
    }

    /// <summary>
    /// Hides MonoBehaviour.StopAllCoroutines so callers cannot stop coroutines started for others;
    /// OnDestroy reaches the real method through base.
    /// </summary>
    public void StopAllCoroutines()
    {
        Debug.LogError("Do not do it! Use StopCoroutine");
    }

    public static void StartCoroutineFunc(IEnumerator coroutine)
    {
        // Coroutines are skipped with a log while the holder is missing or inactive, since an
        // inactive object cannot start them.
        if ( sharedInstance == null || !sharedInstance.gameObject.activeInHierarchy)
        {
            Debug.Log("gameObject ServiceLocator not active");
            return;
        }
        sharedInstance.StartCoroutine(coroutine);

    }

    public float getScaleFactor()
    {
        // For example, orthographic sizes 5 and 10 give 0.5.
        return MainCamera.orthographicSize / GameCamera.orthographicSize;
    }

    public static GameObject RootGameObject
    {
        get { return sharedInstance.root; }
    }

    public static UIRoot Root
    {
        get { return sharedInstance._root; }
    }
}
