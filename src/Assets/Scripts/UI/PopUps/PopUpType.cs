namespace PopUps
{
    // Layers in the order Escape closes them: the topmost layer first.
    public enum PopUpType
    {
        Advert,
        ScreenOverlay,
        Prestige,
        InGameNoAd
    }
}
