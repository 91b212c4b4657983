using System;
using System.IO;
using System.Linq;
using System.Threading;
using PopUps;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EmpirePenguins.Tests
{
    /// <summary>
    /// Loads the game through the host's scenes, from an empty persistent data folder, and drives it as a player does.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test, so no save carries over; Dispose deletes it.
        /// </summary>
        protected readonly string DataPath;
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter log = new StringWriter();
        private readonly TextWriter output;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "EmpirePenguinsTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Application.persistentDataPath = DataPath;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // The synchronized writer locks on itself, which is the lock Log takes.
            output = TextWriter.Synchronized(log);
            Console.SetOut(output);
            // Clears the previous test's objects before the scenes are registered again.
            Host.Reset();
            Scenes.Register();
        }

        public void Dispose()
        {
            // No cost thread may still be running when the host is reset and the folder deleted.
            Settle();
            Host.Reset();
            Console.SetOut(console);
            Directory.Delete(DataPath, true);
        }

        // the cost threads write while a test reads: it reads under the lock that their writes take
        protected string Log { get { lock (output) return log.ToString(); } }

        protected static PlayerData Player { get { return PlayerData.Instance; } }

        /// <summary>Starts the game scene and lets its first frames and cost calculations run.</summary>
        protected void StartGame()
        {
            SceneManager.LoadScene(1);
            Frames(2);
            Settle();
        }

        /// <summary>The app is paused (which saves) and its process ends.</summary>
        protected static void StopGame()
        {
            Settle();
            // Reset ends the run, and Register makes the scenes loadable for the next StartGame.
            Host.Pause(true);
            Host.Reset();
            Scenes.Register();
        }

        /// <summary>Stops the game and starts it again from the save.</summary>
        protected void Restart()
        {
            StopGame();
            StartGame();
        }

        /// <summary>
        /// Game time advances by count times deltaTime; Frames(30) moves it on 3 s.
        /// </summary>
        protected static void Frames(int count, float deltaTime = 0.1f)
        {
            for (int i = 0; i < count; i++)
                Host.Frame(deltaTime);
        }

        /// <summary>Runs frames until the shops' cost calculations (worker threads) that the frames start have ended, so that each price is current.</summary>
        protected static void Settle()
        {
            // At most 200 frames of 0.02 s, about 4 s of game time; after that it returns without
            // waiting further. Without a CostGenerator it returns at once.
            for (int i = 0; i < 200 && CostGenerator.Instance != null; i++)
            {
                Host.Frame(0.02f);
                // A cost whose thread is null counts as finished.
                if (!Field<System.Collections.Generic.Dictionary<RoomType, CostGenerator.RoomCost>>(CostGenerator.Instance, "roomCosts").Values
                    .Any(cost => Field<Thread>(cost, "calculationThread")?.IsAlive == true))
                    return;
                Thread.Sleep(5);
            }
        }

        protected static void Tap(Component target)
        {
            Tap(target.gameObject);
        }

        // the press, then the release and click at the end of the next frame, then a frame that shows the result
        protected static void Tap(GameObject target)
        {
            Host.Tap(target);
            Host.Frame(0.02f);
            Host.Frame(0.02f);
        }

        protected static T Field<T>(object target, string field)
        {
            return Scenes.Get<T>(target, field);
        }

        protected static Room RoomOf(RoomType type)
        {
            // GameRooms is indexed by the RoomType value.
            return Player.GameRooms[(int)type];
        }

        protected static void GiveMoney(double money)
        {
            // Adds the difference so the money becomes exactly the amount: from 30, GiveMoney(100)
            // adds 70.
            Player.UpdateMoney(money - Player.Money);
            // Prices are recalculated for the new money.
            Settle();
        }

        /// <summary>Stops every shop, so that none pays by the clock (DateTime.Now) while the test compares money exactly.</summary>
        protected static void StopShops()
        {
            foreach (var room in Player.GameRooms)
                room.enabled = false;
        }

        protected static void FinishTutorial()
        {
            Player.ChangeTutorialPhase(TutorialPhase.Finished);
            // The phase change takes effect in the next frame.
            Frames(1);
        }

        protected static bool Shown(PopUp popUp)
        {
            return popUp.gameObject.activeInHierarchy;
        }

        /// <summary>A finger on the screen over a sprite of the tower, for one frame.</summary>
        protected static void TapWorld(Transform target)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(target.position);
            Input.PressMouseButton(0);
            // The button is pressed for this one frame and not released here.
            Host.Frame(0.02f);
        }

        /// <summary>Opens the upgrades pop-up from its button; answers its tabs: upgrades, research, investors.</summary>
        protected static MultiPanelPopUp[] OpenUpgradesPopUp()
        {
            var alert = UnityEngine.Object.FindObjectsOfType<UpgradeAlert>()[0];
            // The alert's parent is the button that opens the pop-up.
            Tap(alert.transform.parent.gameObject);
            Frames(10);
            var popUp = Field<PopUp>(Field<MultiPanelPopUp>(alert, "tab"), "popup");
            return Field<MultiPanelPopUp[]>(popUp.GetComponent<MultiPanelPopUpManager>(), "panels");
        }

        /// <summary>The active object of that name.</summary>
        protected static GameObject Named(string name)
        {
            // Only active objects are searched; First throws when none matches.
            return UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
        }

        protected static void OpenShop()
        {
            Tap(Named("ShopButton"));
            Frames(5);
        }

        /// <summary>Opens the shop and buys the product there, the store confirming the payment.</summary>
        protected static void BuyPaid(IAPKey key)
        {
            // The approval has to come before the tap that starts the purchase.
            OnePF.OpenIAB.ApproveNextPurchase();
            OpenShop();
            Tap(Field<PressedDownButton>(UnityEngine.Object.FindObjectsOfType<ShopButton>().First(b => b.IAPKEY == key), "button"));
        }

        /// <summary>Taps a button that plays a video, and waits for the loader (0.5 s) and the AdColony ad, which grants its reward.</summary>
        protected static void Watch(Component button)
        {
            Host.Tap(button.gameObject);
            // Ten frames of 0.1 s give 1 s of game time, enough for the 0.5 s loader.
            Frames(10);
        }

        protected static GameObject Child(Component parent, string name)
        {
            // Only direct children are searched, not deeper ones.
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                if (parent.transform.GetChild(i).name == name)
                    return parent.transform.GetChild(i).gameObject;
            }
            throw new ArgumentException(parent.name + " has no child " + name);
        }

        protected static Button ButtonOf(object owner, string field)
        {
            return Field<Button>(owner, field);
        }

        protected static SaveData Save
        {
            get { return Scenes.Get<SaveData>(Player, "saveData"); }
        }
    }
}
