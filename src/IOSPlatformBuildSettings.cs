/// <summary>
/// Adds an iOS minimum OS version and a developer team ID field.
/// </summary>
public class IOSPlatformBuildSettings : IPlatformBuildSettings
{
    public string TargetOSVersionString = "8.0";

    public string appleDeveloperTeamID;
}
