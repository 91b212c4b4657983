using System.Linq;
using OnePF;
using UnityEngine;
using UnityEngine.UI;

namespace EmpirePenguins.Tests
{
    /// <summary>What the tests of ads and plug-ins share.</summary>
    public static class AdHelpers
    {
        /// <summary>Taps a button that plays a video, and waits for the loader (0.5 s) and the AdColony ad, which grants its reward.</summary>
        public static void Watch(Component button)
        {
            Host.Tap(button.gameObject);
            for (int i = 0; i < 10; i++)
                Host.Frame(0.1f);
        }

        /// <summary>Opens the shop and buys the product there, the store confirming the payment.</summary>
        public static void Buy(IAPKey key)
        {
            OpenIAB.ApproveNextPurchase();
            Tap(UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == "ShopButton"));
            Tap(Scenes.Get<PressedDownButton>(UnityEngine.Object.FindObjectsOfType<ShopButton>().First(b => b.IAPKEY == key), "button"));
        }

        private static void Tap(Component target)
        {
            Host.Tap(target.gameObject);
            Host.Frame(0.02f);
            Host.Frame(0.02f);
        }
    }
}
