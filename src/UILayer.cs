/// <summary>
/// Values are canvas sorting orders; a top panel adds its index among the top panels.
/// </summary>
public enum UILayer
{
    Normal = 0,
    Top = 100,
}
