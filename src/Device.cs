/*
 * Sorts the screen width into a resolution tier and a matching scale factor when the component
 * wakes, and stores both, with a fixed platform name, in static fields that any code reads through
 * the static properties. Until some instance's Awake has run, the properties report "unknown" and
 * a factor of 1.
 */
using UnityEngine;


public class Device: MonoBehaviour
{
    [Tooltip("Force a specific resolution. Overrides the default resolution logic.")]
    public string ForcedResolutionInEditor = string.Empty;

    static float		_resolutionFactor	= 1f;
    static  string		_resolution			= "unknown";
    static  string		_platformName		= "unknown";

    public static float ResolutionFactor
    {
        get {
            return _resolutionFactor;
        }
    }

    public static string Resolution
    {
        get { return _resolution; }
    }

    public static string PlatformName
    {
        get { return _platformName; }
    }

    void Awake()
    {
        string		description = SystemInfo.deviceName;
        description += " / " + SystemInfo.deviceType;
        description += " / " + SystemInfo.operatingSystem;

        DetectPlatform();
        description += " / " + _platformName;

        DetectResolution();
        description += " / " + _resolution;

        Debug.Log("Resolution is " + _resolution);
    }

    void DetectPlatform()
    {
        // Assume that the build's already been constrained to the target platform and keep going
        _platformName ="android";
    }

    /// <summary>
    /// Widths are checked from the top down, so 2560 gives "ud", 1280 gives "hd" and 640 gives
    /// "sd".
    /// </summary>
    void DetectResolution()
    {		
        if(Screen.width >= 2048)
        {
            _resolution					= "ud";
        }
        else if(Screen.width >= 800 /* test alpha targeted the 1280x720 'hd' image without stretching */)
        {
            _resolution					= "hd";
        }
        else
        {
            _resolution					= "sd";
        }

        _resolution = _resolution.ToLower();

        // This runs last because the factor is looked up from the tier just stored in _resolution.
        SetResolutionFactorForResolution();
    }

    /// <summary>
    /// "ud" maps to 2, "sd" to 0.5, and any other string, "hd" included, to 1.
    /// </summary>
    void SetResolutionFactorForResolution()
    {
        if(_resolution == "ud")
        {
            _resolutionFactor = 2;
        }
        else if(_resolution == "sd")
        {
            _resolutionFactor = .5f;
        }
        else
        {
            _resolutionFactor = 1;
        }
    }
}
