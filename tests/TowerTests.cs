/*
 * Drives the tower screen through the shared game-test helpers and checks what the player sees of
 * it: the roof sprite picked from earlier rounds' best money, each shop's tier balls and unlock
 * panel, the camera's size on this screen, and how dragging scrolls the camera between soft and
 * hard caps. Each test starts its own game. The scrolling tests finish the tutorial first, because
 * until then a drag leaves the camera where it is. The caps are read as transforms from the first
 * TowerScrollClamp found, so the expected limits follow the scene rather than fixed numbers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class TowerTests : GameTest
    {
        /// <summary>
        /// Name of the sprite on the first TowerTiers' "topSprite" renderer, which the tests
        /// compare with "Roof" followed by a money amount.
        /// </summary>
        private static string Roof { get { return Field<SpriteRenderer>(Object.FindObjectsOfType<TowerTiers>()[0], "topSprite").sprite.name; } }

        private static float CameraY { get { return Camera.main.transform.position.y; } }

        // the top edge of the tower's view, 90 % up the screen
        private static float ViewTop { get { return Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.9f, 0)).y; } }

        /// <summary>
        /// World y of the named cap transform ("botSoftCap", "botHardCap", "topSoftCap" or
        /// "topHardCap") on the first scroll clamp.
        /// </summary>
        private static float Cap(string cap)
        {
            return Field<Transform>(Object.FindObjectsOfType<TowerScrollClamp>()[0], cap).position.y;
        }

        // a finger moving by dy pixels a frame, then lifted
        private static void Drag(float dy, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                // Each frame reports the same moved touch at a fixed point, so only dy matters. A
                // negative dy moves the finger down, and the tests expect the camera to go up.
                Input.SetTouches(new Touch { position = new Vector2(500, 900), deltaPosition = new Vector2(0, dy), phase = TouchPhase.Moved });
                Host.Frame(0.1f);
            }
        }

        [Fact]
        public void TheRoofFollowsTheBestMoneyOfEarlierRounds()
        {
            StartGame();
            GiveMoney(2e9);
            Frames(1);
            // 2e9 in the current round still gives Roof0, because only earlier rounds count.
            Assert.Equal("Roof0", Roof);

            Player.PrestigeReset(false);
            Frames(2);
            // After the reset the 2e9 is the best of earlier rounds, and the roof switches to the
            // Roof1000000000 sprite.
            Assert.Equal(2e9, Player.MaxMoneyFromPreviousRounds);
            Assert.Equal("Roof1000000000", Roof);
        }

        [Fact]
        public void EachShopsTierBallsUnlockPanelAndTheUnlockedCountFollowItsLevel()
        {
            StartGame();
            FinishTutorial();
            var cafe = Player.GetRoomPlayerData(RoomType.Cafe);
            // 100 cafes is level 5, and the panel asks for 25 more, so level 6 comes at 125.
            cafe.roomsOwned = 100;
            Frames(2);
            var balls = Field<System.Collections.Generic.List<Image>>(Object.FindObjectsOfType<TierUI>().Single(t => t.transform.parent.parent.name == "Cafe"), "unlockBallsInside");
            // level 5: the second tier's first panel, no ball lit
            Assert.All(balls, ball => Assert.Equal(Color.clear, ball.color));

            Tap(Object.FindObjectsOfType<Button>().Single(b => b.name == "UnlocksButton"));
            var unlock = Object.FindObjectsOfType<UnlockUI>().Single(u => u.name == "Cafe");
            Assert.Equal("Buy 25 more Cafes", Field<TMPro.TextMeshProUGUI>(unlock, "propertyNeededText").text);
            Assert.Equal("LVL 6", Field<TMPro.TextMeshProUGUI>(unlock, "level").text);
            var count = Object.FindObjectsOfType<UnlockedCountUI>().Single().GetComponent<Text>();
            Assert.Equal("5 / " + 10 * Unlock.unlockThresholds.Length, count.text);

            cafe.roomsOwned = 160;
            Frames(2);
            // At 160 cafes the level is 7, two past the tier's first panel at 5, so the first two
            // of four balls are lit. The 15 more needed put level 8 at 175.
            Assert.Equal(new[] { Color.white, Color.white, Color.clear, Color.clear }, balls.Select(ball => ball.color));
            Assert.Equal("Buy 15 more Cafes", Field<TMPro.TextMeshProUGUI>(unlock, "propertyNeededText").text);
            Assert.Equal("LVL 8", Field<TMPro.TextMeshProUGUI>(unlock, "level").text);
            Input.PressKey(KeyCode.Escape);
            Frames(5);
            Tap(Object.FindObjectsOfType<Button>().Single(b => b.name == "UnlocksButton"));
            // The count, read after closing with Escape and opening the panel again, now shows
            // level 7.
            Assert.Equal("7 / " + 10 * Unlock.unlockThresholds.Length, count.text);
        }

        [Fact]
        public void TheCameraFitsTheScreensAspect()
        {
            StartGame();
            // 1500 + 300 × (1920 / 1080 − 1) ≈ 1733.33, checked to two decimals.
            Assert.Equal(1500 + 300 * (1920f / 1080 - 1), Camera.main.orthographicSize, 2);
        }

        [Fact]
        public void AfterTheTutorialTheTowerScrollsWithADragAndSpringsBackAtTheEnds()
        {
            StartGame();
            Frames(40);
            float rest = CameraY;
            Drag(-50, 3);
            Assert.Equal(rest, CameraY);

            // the first 5 % of the screen's height tells a drag from a tap
            FinishTutorial();
            float unitsPerPixel = 2 * Camera.main.orthographicSize / Screen.height;
            Drag(-50, 3);
            // Three frames of −50 drag 150 pixels, yet the camera rises by only 100 pixels' worth;
            // the threshold above takes the rest.
            Assert.Equal(rest + 100 * unitsPerPixel, CameraY, 1);

            // past the bottom: slower, never beyond the hard cap, then back to the soft cap
            Drag(50, 30);
            // The rest position sits on the bottom soft cap, so the drop below it must be above
            // zero and no larger than the gap between soft and hard cap.
            Assert.InRange(rest - CameraY, 0.01f, Cap("botSoftCap") - Cap("botHardCap"));
            Frames(40);
            Assert.Equal(rest, CameraY, 1);

            // past the top likewise
            Drag(-50, 100);
            Assert.InRange(ViewTop, Cap("topSoftCap") + 0.01f, Cap("topHardCap"));
            Frames(40);
            Assert.Equal(Cap("topSoftCap"), ViewTop, 1);
        }

        [Fact]
        public void AFastFlingStopsTheViewAtTheHardCaps()
        {
            StartGame();
            FinishTutorial();
            Frames(40);
            float rest = CameraY;
            Drag(4000, 1);
            // A single 4000-pixel frame would overshoot by far, but the view stops exactly at the
            // bottom hard cap.
            Assert.Equal(Cap("botSoftCap") - Cap("botHardCap"), rest - CameraY, 1);
            Frames(40);
            Drag(-8000, 1);
            Assert.Equal(Cap("topHardCap"), ViewTop, 1);
        }
    }
}
