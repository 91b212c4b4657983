// Stand-in for the OpenIAB billing plug-in (OnePF): the options init is given.
using System.Collections.Generic;

namespace OnePF
{
    /// <summary>
    /// Lacks the plug-in's VERIFY_SKIP and VERIFY_ONLY_KNOWN modes.
    /// </summary>
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING
    }

    public enum SearchStrategy
    {
        INSTALLER, INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public int discoveryTimeoutMs = 5000;
        public bool checkInventory = true;
        public int checkInventoryTimeoutMs = 10000;
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER;
        public string[] prefferedStoreNames = new string[0];
        public string[] availableStoreNames = new string[0];
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }
}
