/*
 * Asset holding the current Android and iOS bundle version strings alongside saved versions that
 * default to "1.0.0".
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AppVersionData", menuName = "Crosswords/App Version Data", order = 52)]
public class AppVersionData : ScriptableObject
{
    public string BundleVersionAndoid;
    public string BundleVersionIOS;
    
    [Header("Saved data")]
    public string SavedBundleVersionAndoid = "1.0.0";
    public string SavedBundleVersionIos = "1.0.0";

}
