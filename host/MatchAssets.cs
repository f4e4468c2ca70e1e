// Registers the assets that Resources loads.
public static class MatchAssets
{
    public static void Register()
    {
    }

    /// <summary>Sets the tables' references to the match prefabs (heroes, weapons, skills).</summary>
    public static void Link(GameDB db)
    {
    }
}
