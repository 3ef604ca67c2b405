/*
 * Exercises the game's rules as xUnit facts: grid equality and lit-tile counts, pattern feeding
 * and generation, the rules the endless and mission sequencers emit, score and timing in a game
 * result, player records, mission order, localization fallback, ad rewards and the notification
 * queue. Small static helpers build patterns, grids, sequencers and results, so each fact reads as
 * a scenario. Most facts start with Phone.Blank, which takes stored values as key-value pairs and
 * returns a list of log lines that some facts read. Engine.Run is given seconds and advances the
 * clock that the timed checks depend on.
 */
using System.Collections.Generic;
using System.Linq;
using App.Managers;
using App.Models;
using EvraVia.Managers;
using EvraVia.Models;
using TeltaVio.Components.UX;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The rules the game rests on, part by part.
    public class RuleTests
    {
        /// <summary>
        /// Builds a pattern from tile indices. A nine-entry flag array is true at each listed
        /// index, so indices outside 0–8 are dropped: Fed(1, 5, 12) lights only two tiles.
        /// </summary>
        static Pattern Fed(params int[] lit)
        {
            var pattern = new Pattern();
            pattern.Feed(Enumerable.Range(0, 9).Select(lit.Contains).ToArray());
            return pattern;
        }

        /// <summary>
        /// Copies a pattern onto a PatternGrid so it can be compared with a PlayerGrid.
        /// </summary>
        static PatternGrid Shown(Pattern pattern)
        {
            var grid = new PatternGrid();
            grid.SetGrid(pattern);
            return grid;
        }

        /// <summary>
        /// Builds a player grid by replaying OnTouched for each (x, y) in order, repeats included.
        /// </summary>
        static PlayerGrid Touched(params (int x, int y)[] tiles)
        {
            var grid = new PlayerGrid();
            foreach (var (x, y) in tiles) grid.OnTouched(x, y);
            return grid;
        }

        /// <summary>
        /// Counts lit tiles by flattening the two-dimensional flag array.
        /// </summary>
        static int Count(Pattern pattern) { return pattern.ActivateTiles.Cast<bool>().Count(t => t); }

        [Fact]
        public void Grids_AreEqualTileForTile_AndCompareTheirLitCounts()
        {
            var pattern = Shown(Fed(1, 3));
            // The lit set {(1,0),(0,1)} is symmetric, so this check holds whichever axis comes
            // first.
            Assert.True(Touched((1, 0), (0, 1)).Equals(pattern));
            // Extra touches, one of them repeated, make the grids unequal.
            Assert.False(Touched((1, 0), (0, 1), (2, 2), (2, 2), (1, 1)).Equals(pattern));
            // ActiveTilesIsEquals compares only how many tiles are lit, not which ones. One lit
            // against two gives -1, two different tiles against two give 0, and three against two
            // give 1.
            Assert.Equal(-1, Touched((1, 0)).ActiveTilesIsEquals(pattern));
            Assert.Equal(0, Touched((2, 2), (0, 0)).ActiveTilesIsEquals(pattern));
            Assert.Equal(1, Touched((2, 2), (0, 0), (1, 1)).ActiveTilesIsEquals(pattern));

            var reset = Touched((0, 0));
            // Reset must bring a touched grid back to the state of a fresh PlayerGrid.
            reset.Reset();
            Assert.True(reset.Equals(new PlayerGrid()));

            Grid none = null;
            // Null is checked on both sides of the operators and in Equals, and none of these may
            // throw.
            Assert.True(none == null && pattern != none && !pattern.Equals(none));
        }

        [Fact]
        public void Patterns_AreFedInOrder_ReadFromMissionRows_AndGeneratedWithinTheirBounds()
        {
            var fed = Fed(1, 5, 12);
            // Feed places index i at [i / 3, i % 3], so index 1 lands on [0, 1] and index 5 lands
            // on [1, 2].
            Assert.True(fed.ActivateTiles[0, 1] && fed.ActivateTiles[1, 2]);
            Assert.Equal(2, Count(fed));

            var row = new Pattern();
            // Row data is laid out differently: rowN[c] lands on [c, N - 1], so row1[1] becomes
            // [1, 0] and row3[2] becomes [2, 2].
            row.SetActivateTiles(new PatternData { row1 = new[] { false, true, false }, row2 = new bool[3], row3 = new[] { false, false, true } });
            Assert.True(row.ActivateTiles[1, 0] && row.ActivateTiles[2, 2]);
            Assert.Equal(2, Count(row));

            // The loop runs 200 times so that every generated pattern, not just one, must fall in
            // the asserted range.
            for (int i = 0; i < 200; i++)
            {
                var hard = new Pattern();
                hard.Generate(6, 2, 4);
                Assert.InRange(Count(hard), 2, 4);
                var easy = new Pattern();
                easy.Generate(0, 7, 9);
                Assert.InRange(Count(easy), 1, 5);
            }
        }

        static List<RotateGameRule.Type> Rules(Sequencer<Pattern, GameContext> sequencer)
        {
            var rules = new List<RotateGameRule.Type>();
            // The cast assumes every emitted rule is a RotateGameRule. The list fills as events
            // fire, so callers inspect it or clear it after each RefreshContext.
            sequencer.OnGameRuleHasBeenEmitted += rule => rules.Add(((RotateGameRule)rule).CurrentType);
            return rules;
        }

        /// <summary>
        /// Only the context type and the angle vary across facts; the other two arguments stay
        /// fixed.
        /// </summary>
        static GameContext Context(GameContext.Type type, float angle = 0f) { return new GameContext(type, 0, 20, angle); }

        [Fact]
        public void EndlessSequencer_ResetsTheGridOnBadAnswersUntilDifficultyFive_SoonerForSeasonedPlayers()
        {
            foreach (var (gamesPlayed, resetAfterFifteen) in new[] { (0, true), (20, false) })
            {
                // The stored games count is the only difference between the two runs. With zero
                // games the reset still happens after fifteen entities; with twenty games it no
                // longer does.
                Phone.Blank(("metrics.games.count", gamesPlayed));
                var sequencer = new InfiniteSequencer(Context(GameContext.Type.None));
                var rules = Rules(sequencer);
                sequencer.RefreshContext(Context(GameContext.Type.BadAnswer));
                Assert.Equal(new[] { RotateGameRule.Type.Reset }, rules);

                // Each request must return an entity, and fifteen of them move the sequencer on
                // before the second bad answer.
                for (int i = 0; i < 15; i++) Assert.NotNull(sequencer.RequestNextEntity());
                rules.Clear();
                sequencer.RefreshContext(Context(GameContext.Type.BadAnswer));
                Assert.Equal(resetAfterFifteen, rules.Contains(RotateGameRule.Type.Reset));
            }
        }

        [Fact]
        public void EndlessSequencer_TurnsTheGridOnceItsDelayHasPassed_BackWhenItIsTurned()
        {
            Phone.Blank();
            var sequencer = new InfiniteSequencer(Context(GameContext.Type.None));
            var rules = Rules(sequencer);
            sequencer.RefreshContext(Context(GameContext.Type.Tick));
            // A tick after 4 seconds still emits nothing.
            Engine.Run(4f);
            sequencer.RefreshContext(Context(GameContext.Type.Tick));
            Assert.Empty(rules);

            Engine.Run(7f);
            // After a further 7 seconds, with the context reporting an angle of 90, the only rule
            // emitted is Reset.
            sequencer.RefreshContext(Context(GameContext.Type.Tick, 90f));
            Assert.Equal(new[] { RotateGameRule.Type.Reset }, rules);
            Engine.Run(11f);
            // Back at angle 0, after another 11 seconds, the latest rule is RotateAndReset.
            sequencer.RefreshContext(Context(GameContext.Type.Tick));
            Assert.Equal(RotateGameRule.Type.RotateAndReset, rules.Last());
        }

        /// <summary>
        /// Creates an in-memory mission asset whose rotation keyframes pair a start time with a
        /// frequency.
        /// </summary>
        static Mission MissionOne(params (float time, float frequency)[] keyframes)
        {
            var mission = ScriptableObject.CreateInstance<Mission>();
            mission.identifier = "mission_01";
            mission.rotationKeyframes = keyframes.Select(k => new RotationKeyframe { time = k.time, frequency = k.frequency }).ToArray();
            return mission;
        }

        [Fact]
        public void MissionSequencer_ForcesATurnAtTheFrequencyOfTheKeyframeInForce()
        {
            Phone.Blank();
            // Sets a shared static that stays set after this fact.
            GameController.mCountdownTimeStep = 0.1f;
            var sequencer = new MissionSequencer(MissionOne((0, 3), (1, 0.5f)));
            var rules = Rules(sequencer);
            // The keyframe at time 0 with frequency 3 is in force here. Nothing is emitted at 2
            // seconds, and exactly one ForceRandom is emitted by 3.2 seconds.
            sequencer.RefreshContext(Context(GameContext.Type.Start));
            Engine.Run(2f);
            sequencer.RefreshContext(Context(GameContext.Type.Start));
            Assert.Empty(rules);
            Engine.Run(1.2f);
            sequencer.RefreshContext(Context(GameContext.Type.Start));
            Assert.Equal(new[] { RotateGameRule.Type.ForceRandom }, rules);

            // Ten ticks make a second: the faster keyframe takes over.
            for (int i = 0; i < 10; i++) sequencer.RefreshContext(Context(GameContext.Type.Tick));
            // With the 0.5 keyframe in force, 0.6 seconds is enough for one more rule.
            Engine.Run(0.6f);
            sequencer.RefreshContext(Context(GameContext.Type.Tick));
            Assert.Equal(2, rules.Count);
        }

        [Fact]
        public void GameResult_KeepsScoreMetricsChanceAndTimes()
        {
            Phone.Blank();
            var result = new GameResult(new GameConfig(GameConfig.GameMode.Endless, null), 40);
            result.TickStart();
            // Score ignores the negative increment and stays at 10. PointsWin holds the latest
            // increment, -5, not the sum.
            result.IncrementScore(10);
            result.IncrementScore(-5);
            Assert.Equal(10, result.Score);
            Assert.Equal(-5, result.PointsWin);
            result.IncrementMetric(GameResult.Metric.ValidatedPatterns);
            // Metric increments add up: the default step of one plus two gives 3.
            result.IncrementMetric(GameResult.Metric.ValidatedPatterns, 2);
            Assert.Equal(3, result.GetMetric(GameResult.Metric.ValidatedPatterns));

            Engine.Run(5f);
            // Once game over is flagged, further score increments are ignored.
            result.FlagGameOver(false);
            result.IncrementScore(11);
            Assert.Equal(10, result.Score);
            // Flagging the chance and starting its clock clears GameOver, so play resumes.
            result.FlagChance();
            result.TickStartChance();
            Assert.False(result.GameOver);
            Engine.Run(2f);
            result.FlagGameOver(true);
            Assert.True(result.UsedChance && result.CancelledByUser);
            // GameTime stops at the first game over, about 5 seconds. TotalGameTime also counts
            // the 2 seconds played on the chance. Both checks allow a 0.1 tolerance.
            Assert.InRange(result.GameTime, 4.9, 5.1);
            Assert.InRange(result.TotalGameTime, 6.9, 7.1);
        }

        [Fact]
        public void Player_KeepsTheBestScore_AndCountsGamesByMode()
        {
            var log = Phone.Blank(("player.best.score", 30));
            SocialManager.Instance.Authenticate();
            var player = Player.Instance;
            // A score of 120 beats the stored 30, so the endless game sets a new high score.
            player.TrackPlayedGame(new GameConfig(GameConfig.GameMode.Endless, null), Result(120));
            Assert.True(player.HasNewHighScore);
            // A mission game scoring 10 leaves the best at 120 but still counts as one mission
            // game.
            player.TrackPlayedGame(new GameConfig(ScriptableObject.CreateInstance<Mission>()), Result(10));
            Assert.Equal(120, player.GetBestScore());
            Assert.Equal((1, 1), (player.EndlessGamesCount, player.MissionsGamesCount));
            Assert.Contains("[social] score 120 to LEADERBOARD_ID_HIGHSCORES", log);
            // At 120 points the tier-two points achievement is reported at 100%, and nothing is
            // reported for tier three.
            Assert.Contains("[social] achievement ACHIEVEMENT_ID_POINTS_TIER2 at 100%", log);
            Assert.DoesNotContain(log, l => l.Contains("POINTS_TIER3"));

            log.Clear();
            // Saving a lower score clears HasNewHighScore. The leaderboard is still sent the kept
            // best of 120 rather than 100.
            player.SaveBestScore(100);
            Assert.False(player.HasNewHighScore);
            Assert.Contains("[social] score 120 to LEADERBOARD_ID_HIGHSCORES", log);
        }

        static GameResult Result(int score)
        {
            var result = new GameResult(new GameConfig(GameConfig.GameMode.Endless, null), 0);
            result.IncrementScore(score);
            return result;
        }

        [Fact]
        public void Missions_ComeInBundleOrder()
        {
            Phone.Blank();
            var missions = MissionManager.Instance.AvailableMissions;
            // Missions keep their bundle order, checked by identifier.
            Assert.Equal(new[] { "mission_01", "mission_02", "mission_03" }, missions.Select(m => m.identifier));
            // GetIndex is one-based: the third mission gives 3.
            Assert.Equal(3, MissionManager.Instance.GetIndex(missions[2]));
        }

        [Fact]
        public void Strings_ComeFromThePhonesLanguage_EnglishWhenItHasNoFile_TheKeyWhenMissing()
        {
            var log = Phone.Blank();
            var culture = System.Globalization.CultureInfo.CurrentUICulture;
            // The private static mShared is cleared through reflection both before and after the
            // checks. This puts the culture set here in effect when Localizer next builds its
            // shared instance, and later facts don't inherit it.
            var shared = typeof(Localizer).GetField("mShared", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            try
            {
                System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("fr-FR");
                shared.SetValue(null, null);
                // French has no strings file, so lookups fall back to English.
                Assert.Equal("Next", Localizer.String("btn.next"));
                Assert.Equal("English", Localizer.Shared.CurrentLocale);
                // A missing key comes back as the key itself and is logged as a warning.
                Assert.Equal("no.such.key", Localizer.String("no.such.key"));
                Assert.Contains(log, l => l.StartsWith("[warning]") && l.Contains("no.such.key"));
            }
            finally
            {
                // Restores the culture and clears the cache even if an assertion failed.
                System.Globalization.CultureInfo.CurrentUICulture = culture;
                shared.SetValue(null, null);
            }
        }

        [Fact]
        public void Ads_StillRewardVideosOnceNoAdsIsOwned()
        {
            Phone.Blank();
            AdsManager.Instance.Warmup();
            // Owning no-ads still leaves the rewarded video available.
            Player.Instance.ActivateProductNoAds();
            Assert.True(AdsManager.Instance.HasAvailableRewardedVideo());

            var rewards = new List<string>();
            AdsManager.RewardEvent onReward = (placement, amount) => rewards.Add(placement + " " + amount);
            AdsManager.OnRewardedVideoDidReward += onReward;
            // The handler is removed in finally, so the static event does not keep it for later
            // facts if showing the video throws.
            try { AdsManager.Instance.ShowRewardedVideo("rewardedvideo_chance"); }
            finally { AdsManager.OnRewardedVideoDidReward -= onReward; }
            // One reward of amount 1 is reported for the placement that was shown.
            Assert.Equal(new[] { "rewardedvideo_chance 1" }, rewards);
        }

        [Fact]
        public void Notifications_ShowOneAfterAnother_WhileALoaderWaitsItsTurn()
        {
            Phone.Blank();
            var hud = FeedbackHUD.Instance;
            // Returns the text of the object named Notification while one is active, or null when
            // none is.
            System.Func<string> shown = () => Engine.Objects.Any(o => o.name == "Notification" && o.activeInHierarchy)
                ? Engine.Objects.First(o => o.name == "Notification").GetComponent<TMPro.TextMeshProUGUI>().text : null;

            hud.PushNotification("one", null, Color.white, true, 1f);
            hud.PushNotification("two", null, Color.white, true, 1f);
            // The loader is queued between the second and third notifications, each of which is
            // given one second.
            EvraVia.Appendix.AppHelpers.DisplayLoader("loading");
            hud.PushNotification("three", null, Color.white, true, 1f);
            Engine.Run(2f);
            // After 2 seconds the loader is on screen, ahead of "two".
            Assert.Equal("loading", shown());
            hud.DismissLoader();
            // Dismissing the loader brings back "two", and dismissing that shows "three".
            Assert.Equal("two", shown());
            hud.DismissCurrentNotification();
            Assert.Equal("three", shown());
            Engine.Run(1.1f);
            // Once "three" runs past its one second, nothing is shown.
            Assert.Null(shown());
        }
    }
}
