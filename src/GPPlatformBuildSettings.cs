/*
 * Android signing, expansion-file and SDK fields extending the shared build asset.
 */
using UnityEngine;
public class GPPlatformBuildSettings : IPlatformBuildSettings
{
    public string KeystoreName;

    public string KeyAliasPass;

    public string KeyAliasName;

    public string KeystorePass;

    public bool UseAPKExpansionFiles;

    /// <summary>
    /// The Inspector slider limits values to 19 through 28.
    /// </summary>
    [Range(19, 28)]
    public byte TargetSdkVersions = 19;

    public string FilePrefix = "main";
}
