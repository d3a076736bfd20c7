/*
 * Holds a setup callback that Init runs; IsActive becomes true once something assigns SdKStorage.
 */
using UnityEngine;

public class ExternalSDKFeature : IFeature
{
    public GameObject SdKStorage;
    private InitFunc _anonymFunc;

    public void InitDelegate(InitFunc func)
    {
        _anonymFunc = func;
    }

    public bool IsActive
    {
        get
        {
            if(SdKStorage != null)
                return true;

            return false;
        }
    }

    public void Init()
    {
        // InitDelegate must be called first, or this call throws.
        _anonymFunc();
    }
}
