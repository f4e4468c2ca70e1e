/// <summary>
/// Hero ids.
/// </summary>
public enum UnitType
{
    Remi = 5
}
