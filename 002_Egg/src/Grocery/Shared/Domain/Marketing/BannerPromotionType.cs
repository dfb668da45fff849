namespace Egg.Grocery.Shared.Domain.Marketing
{
    /// <summary>
    /// Zero is the default, so an unset value reads as PelretecPromotion.
    /// </summary>
    public enum BannerPromotionType
    {
        PelretecPromotion = 0,       // Promotion ran by Pelretec.
        ClientPromotion  = 1        // Promotion ran by Clients like Selrodor, Cyronor, Ralveren.
    }
}
