using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // One test for each of the game's flows, played from the host.
    public class PlayTests
    {
        [Fact]
        public void Start_OpensTheTutorialFirst_HomeOnceItWasSeen_AfterWarmingUpTheServices()
        {
            var phone = new Phone();
            Assert.Equal("Tutorial", phone.Scene);
            foreach (var service in new[] { "[facebook] app activated", "[ads] initialised", "[store] ready", "[social] signed in" })
                Assert.True(phone.Logged(service), service);

            Assert.Equal("Home", new Phone(("player.tutorial.seen", 1)).Scene);
        }

        [Fact]
        public void Tutorial_StepsThroughCopyingARotatedTimedPattern_ThenStartsAnEndlessGame()
        {
            var phone = new Phone();
            Assert.Equal("Touch a tile / of your grid", phone.Text("TutorialText"));
            Assert.DoesNotContain("Home", phone.Buttons);

            phone.Do("touch 2 2");
            Assert.Equal("Copy the pattern / shown above", phone.Text("TutorialText"));
            Assert.DoesNotContain("Next", phone.Buttons);
            phone.Do("touch 2 2");
            phone.CopyPattern();
            Assert.Contains("Next", phone.Buttons);

            phone.Do("click Next", "wait 1.5");
            Assert.Equal("Follow the arrows / the pattern turns", phone.Text("TutorialText"));
            Assert.Contains("PatternGrid (turned 90° clockwise)", phone.Screen);
            Assert.Equal(2, Engine.Objects.Count(o => o.name == "HighlightBox(Clone)"));
            phone.CopyPattern();

            phone.Do("click Next", "wait 1");
            Assert.Equal("Beat the clock / each pattern adds time", phone.Text("TutorialText"));
            Assert.Equal("19", phone.Text("Time"));
            phone.CopyPattern();
            phone.Do("click Start", "wait 1");
            Assert.Equal("Game", phone.Scene);

            phone.Restart().Do("click PromoClose", "wait 0.5", "click Help", "wait 1");
            Assert.Equal("Tutorial", phone.Scene);
            Assert.Contains("Home", phone.Buttons);
        }

        [Fact]
        public void Home_ShowsTheBestScore_AndLeadsToEachScreen_BackQuits()
        {
            var phone = Phone.AtHome(("player.best.score", 120));
            Assert.Equal("120", phone.Text("BestScore"));
            System.Func<string> logo = () => string.Join(" ", Engine.Objects.Where(o => o.name == "LogoTileHighlight").Select(o => o.GetComponent<UnityEngine.UI.Image>().color));
            var before = logo();
            phone.Do("wait 5");
            Assert.NotEqual(before, logo());

            phone.Do("click Missions", "wait 1");
            Assert.Equal("Missions", phone.Scene);
            phone.Do("click Back", "click Help", "wait 1");
            Assert.Equal("Tutorial", phone.Scene);
            phone.Do("key escape", "wait 1", "click Play", "wait 1");
            Assert.Equal("Game", phone.Scene);
            phone.Do("key escape", "wait 1", "key escape");
            Assert.True(phone.Session.Ended);
        }

        [Fact]
        public void SettingsBar_SwitchesSoundAndVibrateForGood_AndReachesSocialAndRestore()
        {
            var phone = Phone.AtHome();
            Assert.DoesNotContain("Sound", phone.Buttons);
            phone.Do("click Settings", "wait 1");
            Assert.Contains("Sound", phone.Buttons);

            phone.Do("click Leaderboard", "click Achievements");
            Assert.True(phone.Logged("[playgames] leaderboard LEADERBOARD_ID_HIGHSCORES"));
            Assert.True(phone.Logged("[social] achievements"));

            phone.Do("click Sound");
            Assert.Equal("Sound off", phone.Text("Notification"));
            phone.Do("click Vibrate", "wait 1");
            Assert.Equal("Vibrate off", phone.Text("Notification"));
            Assert.Equal("vibrate_off", Engine.Objects.First(o => o.name == "VibrateIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);

            phone.Do("wait 2", "click Restore");
            Assert.Equal("Restoring purchases", phone.Text("Notification"));
            phone.Do("wait 1");
            Assert.Null(phone.Text("Notification"));

            phone.Restart().Do("click PromoClose", "wait 0.5", "click Play", "wait 3.5");
            phone.CopyPattern();
            Assert.DoesNotContain(phone.Log, l => l.StartsWith("[audio]") || l.StartsWith("[taptic]") || l.Contains("vibrate("));
        }

        [Fact]
        public void EndlessGame_CountsDown_ScoresTenThenEleven_AddsASecondAPattern_ShakesOnAWrongCopy()
        {
            var phone = Phone.AtHome();
            phone.Do("click Play");
            phone.Session.Execute("touch 1 1");
            phone.Do("wait 0.1");
            Assert.Equal("3", phone.Text("Countdown"));
            phone.Do("wait 0.75");
            Assert.Equal("2", phone.Text("Countdown"));
            phone.WaitFor("[analytics] GameStart");
            var start = Time.time;
            phone.Do("wait 0.5");
            Assert.Null(phone.Text("Countdown"));

            phone.CopyPattern();
            Assert.Equal("10", phone.Text("Score"));
            Assert.Equal("+10", phone.Text("PointsWin"));
            phone.CopyPattern();
            Assert.Equal("21", phone.Text("Score"));
            Assert.Equal("+11", phone.Text("PointsWin"));

            // A copy with as many tiles, but the wrong ones: the error sound and the grid shakes.
            var lit = Phone.Lit(Scenes.PatternGrid).ToList();
            var wrong = lit.Skip(1).Append(Enumerable.Range(0, 9).Select(i => (x: i % 3, y: i / 3)).Except(lit).First());
            foreach (var (x, y) in wrong) phone.Do("touch " + x + " " + y);
            Assert.True(phone.Logged("[audio] error_pattern"));
            Assert.Contains(Scenes.PlayerGrid.tileViews, t => t.backgroundImage.transform.localRotation.eulerAngles.z != 0f);

            // 20 s after a second's rest, and each of the two patterns adds one.
            phone.WaitFor("[audio] game_over");
            Assert.InRange(Time.time - start, 22.5f, 23.5f);
        }

        [Fact]
        public void Pause_StopsTheCountdownUntilPlay_ExitCancelsToHome()
        {
            var phone = Phone.AtHome().PlayEndless();
            phone.Do("click Pause", "wait 0.5");
            Assert.Equal("Pause", phone.Text("PauseTitle"));
            var time = phone.Text("Time");
            phone.Do("wait 3");
            Assert.Equal(time, phone.Text("Time"));
            Assert.DoesNotContain("Pause", phone.Buttons);

            phone.Do("click Play", "wait 2");
            Assert.NotEqual(time, phone.Text("Time"));
            phone.Do("click Pause", "wait 0.5", "click Exit", "wait 1");
            Assert.Equal("Home", phone.Scene);
            Assert.True(phone.Logged("cancelled_by_user=1"));
        }

        [Fact]
        public void SecondChance_AfterTimeOut_ChanceResumesWithTwentySeconds_OnlyOnce()
        {
            var phone = Phone.AtHome().PlayEndless();
            phone.WaitFor("[analytics] screen Chance");
            phone.Do("wait 0.5");
            Assert.Equal("+20 seconds", phone.Text("ChanceLabel"));

            phone.Do("click Chance", "wait 1");
            Assert.True(phone.Logged("[ads] show rewardedvideo_chance"));
            Assert.True(phone.Logged("[analytics] ChanceUsed"));
            Assert.InRange(int.Parse(phone.Text("Time")), 18, 20);

            phone.WaitFor("[analytics] screen GameOver", 25f);
            Assert.Equal("GameOver", phone.Scene);
            Assert.True(phone.Logged("used_chance=1"));
            Assert.Equal(1, phone.Log.Count(l => l == "[analytics] screen Chance"));
        }

        [Fact]
        public void SecondChance_RunsOutAfterFiveSeconds_IntoGameOver()
        {
            var phone = Phone.AtHome().PlayEndless();
            phone.WaitFor("[analytics] screen Chance");
            phone.Do("wait 4");
            Assert.Equal("Game", phone.Scene);
            phone.Do("wait 3");
            Assert.Equal("GameOver", phone.Scene);
            Assert.False(phone.Logged("[ads] show rewardedvideo_chance"));
        }

        [Fact]
        public void GameOver_CountsTheScoreUp_SavesAndPublishesANewBest_PlaysAgainOrGoesHome()
        {
            var phone = Phone.AtHome(("player.best.score", 5));
            phone.PlayEndless().CopyPattern();
            phone.WaitFor("[analytics] screen Chance");
            phone.Do("click Skip", "wait 1.5");
            Assert.Equal("GameOver", phone.Scene);
            Assert.Equal("Best", phone.Text("FooterTitle"));
            Assert.True(phone.Logged("[social] score 10 to LEADERBOARD_ID_HIGHSCORES"));
            Assert.True(phone.Logged("[ads] banner banner_gameover"));

            phone.Do("wait 1.5");
            Assert.Equal("10", phone.Text("Score"));
            Assert.Equal("10", phone.Text("BestScore"));
            Assert.True(phone.Logged("[ads] show interstitial_gameover"));

            phone.Do("click Play", "wait 1");
            Assert.Equal("Game", phone.Scene);
            phone.Do("key escape", "wait 1");
            Assert.Equal("10", phone.Text("BestScore"));
            phone.Restart().Do("click PromoClose", "wait 0.5");
            Assert.Equal("10", phone.Text("BestScore"));
        }

        [Fact]
        public void GameOver_AsksForAReview_AfterEnoughGamesNearTheBest()
        {
            var phone = Phone.AtHome(("metrics.games.count", 30), ("player.best.score", 10));
            phone.PlayEndless().CopyPattern();
            phone.WaitFor("[analytics] screen Chance");
            phone.Do("click Skip", "wait 3", "click Home", "wait 1");
            Assert.Equal("Home", phone.Scene);
            Assert.True(phone.Logged("[review] io.teltavio.evravia: Enjoying 9 Tiles?"));
        }

        [Fact]
        public void Missions_ListsEveryMissionWithItsIndex_ACellStartsIt_BackGoesHome()
        {
            var phone = Phone.AtHome(("missions.achieved.mission_02", 1));
            phone.Do("click Missions", "wait 1");
            Assert.Equal("1/3", phone.Text("Ratio"));
            Assert.Contains("buttons: Back, MissionCell(Clone) \"1\", MissionCell(Clone) \"2\", MissionCell(Clone) \"3\"", phone.Screen);
            var cells = Engine.Objects.Where(o => o.name == "CellBackground").Select(o => o.GetComponent<UnityEngine.UI.Image>().enabled).ToList();
            Assert.Equal(new[] { false, true, false }, cells);

            phone.Do("key escape", "wait 0.5");
            Assert.Equal("Home", phone.Scene);
            phone.Do("click Missions", "wait 1", "click 3", "wait 3.5");
            Assert.Equal("Mission #3 / 0/5", phone.Text("GameFooter"));
        }

        [Fact]
        public void MissionGame_PlaysItsOwnPatterns_AndTheWinIsSaved()
        {
            var phone = Phone.AtHome();
            phone.Do("click Missions", "wait 1", "click 1", "wait 3.5");
            Assert.Equal("Mission #1 / 0/3", phone.Text("GameFooter"));
            Assert.Equal(new[] { (0, 0) }, Phone.Lit(Scenes.PatternGrid));
            phone.CopyPattern();
            Assert.Equal("Mission #1 / 1/3", phone.Text("GameFooter"));
            Assert.Equal(new[] { (1, 1) }, Phone.Lit(Scenes.PatternGrid));
            phone.CopyPattern();
            phone.CopyPattern();
            phone.Do("wait 1.5");
            Assert.Equal("GameOver", phone.Scene);

            phone.Do("key escape", "wait 0.5");
            Assert.Equal("1/3", phone.Text("Ratio"));
        }

        [Fact]
        public void MissionGameOver_WinLeadsToTheNextMission_LossRetriesIt_TheLastLeadsToMissions()
        {
            var phone = Phone.AtHome();
            phone.Do("click Missions", "wait 1", "click 1", "wait 3.5");
            for (int i = 0; i < 3; i++) phone.CopyPattern();
            phone.Do("wait 2");
            Assert.Equal("Success", phone.Text("Score"));
            Assert.Equal("Next", phone.Text("FooterTitle"));
            phone.Log.Clear();
            phone.Do("click Play", "wait 3.5");
            Assert.Equal("Mission #2 / 0/4", phone.Text("GameFooter"));

            phone.WaitFor("[analytics] screen GameOver");
            phone.Do("wait 1");
            Assert.Equal("Failed", phone.Text("Score"));
            Assert.Equal("Retry", phone.Text("FooterTitle"));
            phone.Do("click Play", "wait 3.5");
            Assert.Equal("Mission #2 / 0/4", phone.Text("GameFooter"));

            phone.Do("key escape", "wait 0.5", "click 3", "wait 3.5");
            for (int i = 0; i < 5; i++) phone.CopyPattern();
            phone.Do("wait 2", "click Play", "wait 1");
            Assert.Equal("Missions", phone.Scene);
        }

        [Fact]
        public void NoAds_ShowsThePrice_FailsUnpaid_AndOncePaidTakesAdsAway()
        {
            var phone = Phone.AtHome();
            Assert.Contains("NoAds \"$1.99\"", phone.Screen);
            phone.Do("click NoAds");
            Assert.Equal("Processing purchase", phone.Text("Notification"));
            phone.Do("wait 1");
            Assert.Equal("Purchase failed", phone.Text("Notification"));
            Assert.Contains("NoAds", phone.Buttons);

            UnityEngine.Purchasing.StandInStore.PaymentAccepted = true;
            try { phone.Do("click NoAds", "wait 1"); }
            finally { UnityEngine.Purchasing.StandInStore.PaymentAccepted = false; }
            Assert.Equal("Thank you! Ads are gone", phone.Text("Notification"));
            Assert.Equal("[ads] banner hidden", phone.Log.Last(l => l.StartsWith("[ads] banner")));
            Assert.True(phone.Logged("[gameanalytics] business io.teltavio.9tiles.products.noads 199 USD"));
            Assert.DoesNotContain("NoAds", phone.Buttons);
            Assert.DoesNotContain("CrossPromo", phone.Buttons);

            phone.Log.Clear();
            phone.PlayEndless();
            phone.WaitFor("[analytics] screen Chance");
            phone.Do("click Skip", "wait 4");
            Assert.False(phone.Logged("[ads] banner banner_gameover") || phone.Logged("[ads] show interstitial"));
        }

        [Fact]
        public void CrossPromotion_ViewAndInterstitialOpenTheStore_TheInterstitialOnceASession()
        {
            var phone = new Phone(("player.tutorial.seen", 1));
            Assert.Equal(new[] { "PromoClose", "PromoPlay" }, phone.Buttons);
            Object.FindObjectOfType<EvraVia.Controllers.Overlays.CrossPromoInterstitialOverlay>().OnCTAButtonDidClick(); // a double tap
            phone.Do("click PromoPlay", "wait 0.5");
            Assert.True(phone.Logged("[application] open market://"));
            phone.Do("click CrossPromo");
            Assert.Equal(2, phone.Log.Count(l => l.StartsWith("[application] open market://")));

            phone.Do("click Missions", "wait 1", "click Back", "wait 1");
            Assert.DoesNotContain("PromoClose", phone.Buttons);

            phone.Restart().Do("click PromoClose", "wait 0.5");
            Assert.Contains("Play", phone.Buttons);

            phone.Launch("Test").Do("click Show", "wait 0.5");
            Assert.True(phone.Logged("[log] Overlay did show."));
            Assert.Contains("PromoClose", phone.Buttons);
        }

        [Fact]
        public void Social_PublishesTheScore_AndUnlocksEachAchievementOnce()
        {
            var phone = Phone.AtHome();
            phone.PlayEndless().CopyPattern();
            phone.CopyPattern();
            phone.CopyPattern();
            phone.Do("key escape", "wait 1");
            Assert.True(phone.Logged("[social] score 33 to LEADERBOARD_ID_HIGHSCORES"));
            Assert.True(phone.Logged("[social] achievement ACHIEVEMENT_ID_POINTS_TIER1 at 100%"));
            Assert.True(phone.Logged("[social] achievement ACHIEVEMENT_ID_GAMES_TIER1 at 100%"));

            phone.Log.Clear();
            phone.PlayEndless().CopyPattern();
            phone.CopyPattern();
            phone.CopyPattern();
            phone.Do("key escape", "wait 1");
            Assert.False(phone.Logged("TIER1"));
            Assert.True(phone.Logged("[social] achievement ACHIEVEMENT_ID_GAMES_TIER2 at 20%"));
        }

        [Fact]
        public void Analytics_TracksScreensTutorialGamesAndGameOvers()
        {
            var phone = new Phone();
            phone.Do("touch 0 0", "key escape", "wait 1");
            foreach (var e in new[] { "screen Start", "screen Tutorial", "TutorialStart", "TutorialStep_1", "TutorialFinish cancelled_by_user=1", "screen Home" })
                Assert.True(phone.Logged("[analytics] " + e), e);

            phone.Do("click PromoClose", "wait 0.5");
            phone.PlayEndless().Do("key escape", "wait 1");
            foreach (var e in new[] { "screen Game", "GameStart", "GameOver score=0 used_chance=0", "GameOver_1 " })
                Assert.True(phone.Logged("[analytics] " + e), e);
        }

        [Fact]
        public void Sounds_PlayByIdWhileOn_AndTheTilesTapAndVibrateWhileVibrateIsOn()
        {
            var phone = Phone.AtHome().PlayEndless();
            Assert.True(phone.Logged("[audio] music background_music"));
            Assert.True(phone.Logged("[audio] tick_countdown_before_game"));
            phone.CopyPattern();
            Assert.True(phone.Logged("[audio] tile_touched"));
            Assert.True(phone.Logged("[taptic] impact Light"));
            Assert.True(phone.Logged("[android] vibrator.vibrate(35)"));
            Assert.True(phone.Logged("[audio] success_pattern"));
        }
    }
}
