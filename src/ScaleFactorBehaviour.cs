/*
 * Computes a UI scale factor as the screen width divided by the reference widget's width. For
 * example, a 1080-pixel screen and a 540-wide widget give 2. The value is computed on first
 * request and cached. A UIRoot on the same object is required.
 */
using UnityEngine;

[RequireComponent(typeof (UIRoot))]
public class ScaleFactorBehaviour : MonoBehaviour
{
    private float scaleFactor;
    private UIRoot scaler;

    public UIWidget widjet; //reference widjet for calculate

    public static ScaleFactorBehaviour instance;

    private void Awake()
    {
        scaler = GetComponent<UIRoot>();
        ChangeScreenSize();
    }

    private void Start()
    {
        // Only the first instance to run Start becomes the static instance; later ones leave it
        // unchanged.
        if(instance == null)
        {
            instance = this;
        }
    }

    float SetScaleFactor()
    {
        float heightRatio = ((float) Screen.width)/Screen.height;
        float y = ((float) scaler.manualWidth)/scaler.manualHeight;
        scaleFactor = ((float) Screen.width)/widjet.width;
        return scaleFactor;
    }

    public float GetScaleFactor()
    {
        // Zero marks the factor as not yet computed, so the first call computes and stores it.
        return scaleFactor == 0 ? SetScaleFactor() : scaleFactor;
    }

    void ChangeScreenSize()
    {
    }
}
