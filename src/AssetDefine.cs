/// <summary>
/// Static path prefixes; AssetDataPath is AssetDataLoadPrefix followed by "Resources/".
/// </summary>
public class AssetDefine
{
    public static string AssetDataLoadPrefix = "Assets/";
    public static string AssetDataPath = (AssetDataLoadPrefix + "Resources/");
    public static string AssetDataPrefix = "AssetData/";
}
