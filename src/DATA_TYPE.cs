/// <summary>
/// Type prefix of a key in the player's online data, e.g. "INT:GOLD".
/// </summary>
public enum DATA_TYPE
{
    STRING,
    INT,
    FLOAT,
    BOOL
}
