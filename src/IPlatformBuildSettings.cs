/*
 * Abstract ScriptableObject base holding the company, product, identifier and version data shared
 * by platform build settings.
 */
using UnityEngine;
public abstract class IPlatformBuildSettings : ScriptableObject
{
    protected IPlatformBuildSettings()
    {
    }

    public string CompanyName;

    public string ProductName;

    public string ApplicationIdentifier;

    public AppVersionData AppVersionData;
}
