/// <summary>
/// Animation names in the Spine skeletons.
/// </summary>
public static class SpineAnimationName
{
    public static class LootBox
    {
        public const string Idle = "idle";
        public const string Open = "open";
        public const string GetCard = "get_card";
        public const string ShopOpen = "shop_open";
        public const string ShopIdle = "shop_idle";
    }
}
