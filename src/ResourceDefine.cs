/// <summary>
/// Folder prefixes under Resources; callers append an asset name, as SoundControl does with Sounds.
/// </summary>
public class ResourceDefine
{
    public const string UIPath = "UIPrefab/";
    public const string Image = "Image/";
    public const string TablePath = "Tables/";
    public const string Spinners = "Spinners/";
    public const string CustomSpinner = "CustomSpinner/";
    public const string Sounds = "Sounds/";
    public const string Ad = "AD/";
}
