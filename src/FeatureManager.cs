/*
 * Sets up build settings and starts external SDK prefabs when the scene starts. Start stores this
 * component in the static sharedInstance and registers the ADS_MANAGER feature in a static
 * dictionary. It then calls Init on every registered feature, and each Init loads that feature's
 * prefab from Resources and instantiates it into the feature's SdKStorage. The static Platform,
 * ProjectName and skin accessors read serialized fields through sharedInstance, so they work only
 * after Start has run. Because of ExecuteInEditMode, this also happens in the editor outside play
 * mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class FeatureManager : MonoBehaviour
{
    public static FeatureManager sharedInstance;


    public enum AVAILABLE_SDK
    {
        ADCOLONY,
        ONE_SIGNAL,
        APP_FLYER,
        FLURRY,
        ADS_MANAGER
    }

    public enum PLATFORM
    {
        ANDROID,
        IOS,
        AMAZON
    }

    public enum PROJECT_NAME
    {
        GOOD_OLD_QUABETO,
        GOOD_OLD_NORNERIX,
        CRAFT
    }

    public enum SKIN
    {
        GOOD_OLD_SKIN,
        CRAFT_SKIN
    }

    public bool isFakeGoodOldIos;
    public bool IsShowSharedSection;
    public bool IsDebugBuild;
    public bool IsOldFabricPostProcess;
    [SerializeField]
    PROJECT_NAME _projectName;
    [SerializeField]
    PLATFORM _platform;
    [SerializeField]
    SKIN skin;

    /// <summary>
    /// Reading this or the other static accessors before Start has assigned sharedInstance throws
    /// NullReferenceException.
    /// </summary>
    public static PLATFORM Platform
    {
        get
        {
            return sharedInstance._platform;
        }
    }

    public static PROJECT_NAME ProjectName
    {
        get
        {
            return sharedInstance._projectName;
        }
    }

    public static string ProjectSkinDefine
    {
        get
        {
            // The g format yields the member name, so CRAFT_SKIN gives "CRAFT_SKIN".
            return sharedInstance.skin.ToString("g");
        }
    }
    public static string ProjectNameDefine
    {
        get {
            return ProjectName.ToString("g");
        }
    }

    static Dictionary<AVAILABLE_SDK,IFeature> _usedFeature = new Dictionary<AVAILABLE_SDK, IFeature>();

    void Start()
    {
        // Assigned first, so the static accessors work for anything reached from here on.
        sharedInstance = this;
        // Registration has to come before _initialization, which starts only features already in
        // _usedFeature.
        _prepareFeatureList();
        _initialization();
    }

    public static void SetPlatform(PLATFORM platform){
        sharedInstance._platform = platform;
    }

    void _prepareFeatureList()
    {
        AddFeature(AVAILABLE_SDK.ADS_MANAGER);
    }
    /// <summary>
    /// Every declared SDK member has a case here, so only a value outside them gets an empty path
    /// and therefore a null feature.
    /// </summary>
    ExternalSDKFeature GetExternalSDKFeature(AVAILABLE_SDK CurrentSdk){
        string path = string.Empty;
        switch (CurrentSdk)
        {
            case AVAILABLE_SDK.ONE_SIGNAL: path = "Prefabs/PushController";
                break;
            case AVAILABLE_SDK.APP_FLYER: path = "Prefabs/AppsFlyer";
                break;
            case AVAILABLE_SDK.FLURRY:path = "Prefabs/FlurryReporter";
                break;
            case AVAILABLE_SDK.ADS_MANAGER:path = "Prefabs/AdsManager";
                break;
            case AVAILABLE_SDK.ADCOLONY:path = "Prefabs/AdColony";
                break;
            default:
                path = string.Empty;
                break;
        }

        return GenerateExternalSDKFeature(path);
    }

    ExternalSDKFeature GenerateExternalSDKFeature(string path){
        if(string.IsNullOrEmpty(path))
            return null;

        ExternalSDKFeature sdkFeature = new ExternalSDKFeature();
        // The lambda captures sdkFeature and passes its SdKStorage field by ref. When Init later
        // runs, the instantiated object is written into this feature's own field, which is what
        // makes IsActive true. Nothing is loaded at this point.
        sdkFeature.InitDelegate(() => { InstantiateSdk(path, ref sdkFeature.SdKStorage); });
        return sdkFeature;
    }


    void InstantiateSdk(string path, ref GameObject SdkStorage){
        // With no asset at the path the field is left unassigned and the feature stays inactive;
        // an asset that is not a GameObject also leaves null through the as cast.
        if(Resources.Load(path)!= null)
        SdkStorage = Instantiate(Resources.Load(path)) as GameObject;
    }

    void _initialization()
    {
        foreach (var sdk in _usedFeature.Values)
            sdk.Init();
    }
    void AddFeature(AVAILABLE_SDK sdk)
    {
        _usedFeature.Add(sdk, GetExternalSDKFeature(sdk));
    }

    void SetupGoodOldQuabeto()
    {
    }
}
