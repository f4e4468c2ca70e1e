// Registers the assets that Resources loads.
public static class MatchAssets
{
    public static void Register()
    {
    }
}
