/// <summary>
/// Names the sounds to play, and in AudioMixType, music versus effects.
/// </summary>
public enum SoundType
{
    BalloonPop,
    TapToOpen,
    popUpIn,
    popUpOut,
    Bass_Affirm,
    Coin2,
    QuickPurchase,
    AutoClickerPurchased,
    idleCash1,
    idleCash2,
    buyNewShop1,
    buyNewShop2
}

public enum AudioMixType
{
    Music,
    SoundFX
}
