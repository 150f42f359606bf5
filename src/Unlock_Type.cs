/// <summary>
/// Unlock kinds; only a default value is defined.
/// </summary>
public enum Unlock_Type
{
    Unlock_Default,
}
