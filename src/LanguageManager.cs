/// <summary>
/// No language table ships with the game, so every text is returned as given.
/// </summary>
public class LanguageManager
{
    public static string Get(string text)
    {
        return text;
    }
}
