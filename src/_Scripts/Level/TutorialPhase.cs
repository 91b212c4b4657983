// The tutorial's phases in play order; a Tutorial panel is made for each phase before Finished.
public enum TutorialPhase
{
    GamePlayTutorial,
    ProfitExplanationCheck,
    BuyMultipleShops,
    BuyCycleMultiplier,
    mainapp1_unlocksScreenTutNoBack,
    BuySecondShop,
    Investing,
    HireManager,
    UpgradeCashMultiplierUsingGem,
    Finished
}
