/*
 * Produces endless-mode patterns and emits grid rotation rules. RequestNextEntity builds a random
 * pattern whose size limit comes from the current difficulty, then counts it and recomputes the
 * difficulty. The difficulty rises with the number of patterns served, and a floor from the
 * player's endless games count can raise it further. RefreshContext stores the new context,
 * recomputes the difficulty and may raise OnGameRuleHasBeenEmitted. It sends a reset after a bad
 * answer at low difficulty, or a timed reset, rotate-and-reset or random rotation once a randomly
 * drawn delay has passed.
 */
using EvraVia.Models;
using TeltaVio.Utilities;
using UnityEngine;

public class InfiniteSequencer : Sequencer<Pattern, GameContext>
{
    public event GameRuleEvent OnGameRuleHasBeenEmitted;

    /// <summary>
    /// Patterns served so far. UpdateDifficulty may raise it to a floor set by the player's endless
    /// games count.
    /// </summary>
    private int mCount = 0;
    /// <summary>
    /// A whole number from 0 to 6 kept as a float. The lookup tables below switch on its int value.
    /// </summary>
    private float mDifficulty = 0.0f;
    private GameContext mGameContext;
    /// <summary>
    /// GetUnixTimestamp value of the last rotation rule, 0 until the first refresh. mRotationDelay
    /// caches the current wait, and 0 means a new wait must be drawn.
    /// </summary>
    private double mLastRotationTimestamp;
    private double mRotationDelay;

    public InfiniteSequencer(GameContext context)
    {
        mGameContext = context;
        // Computing the difficulty here makes the very first pattern reflect the games-count
        // floor.
        UpdateDifficulty();
    }

    public Pattern RequestNextEntity()
    {
        var pattern = new Pattern();
        // The count is bumped after generation, so a difficulty change only affects the next
        // pattern. At difficulty 2 the third argument is 5.
        pattern.Generate((int)mDifficulty, 1, GetMaximumTiles(mDifficulty));
        mCount += 1;
        UpdateDifficulty();
        return pattern;
    }

    public void RefreshContext(GameContext context)
    {
        mGameContext = context;
        UpdateDifficulty();
        EmitRulesIfNeeded(mDifficulty);
    }

    private void UpdateDifficulty()
    {
        var gamesCount = Player.Instance.EndlessGamesCount;

        // Once the budget difficult has been reached for a specific game number,
        // it can't go lower than that even though count is reset to 0.

        // This is the equivalent of player reaching a certain level of proficiency.

        if (gamesCount >= 20 && mDifficulty < 4)
        {
            // The checks run from the highest games threshold down, and only the first match
            // applies, each only while the difficulty is still below its level. With 12 games and
            // difficulty 0, the first two checks fail and the third sets mCount to 6, which gives
            // difficulty 2.
            mCount = 20;
        }
        else if (gamesCount >= 15 && mDifficulty < 3)
        {
            mCount = 10;
        }
        else if (gamesCount >= 10 && mDifficulty < 2)
        {
            mCount = 6;
        }
        else if (gamesCount >= 5 && mDifficulty < 1)
        {
            mCount = 3;
        }

        // Once the peak difficulty has been reached, nothing changes.

        if (mCount < 3)
        {
            // Count maps to difficulty as follows: below 3 gives 0, 3–5 gives 1, 6–9 gives 2,
            // 10–19 gives 3, 20–34 gives 4, 35–49 gives 5, and 50 or more gives 6. For example, a
            // count of 12 gives difficulty 3.
            mDifficulty = 0f;
        }
        else if (mCount < 6)
        {
            mDifficulty = 1f;
        }
        else if (mCount < 10)
        {
            mDifficulty = 2f;
        }
        else if (mCount < 20)
        {
            mDifficulty = 3f;
        }
        else if (mCount < 35)
        {
            mDifficulty = 4f;
        }
        else if (mCount < 50)
        {
            mDifficulty = 5f;
        }
        else
        {
            mDifficulty = 6f;
        }
    }

    private void EmitRule(GameRule rule)
    {
        // Checking for null avoids calling the event when it has no subscribers.
        if (OnGameRuleHasBeenEmitted != null)
        {
            OnGameRuleHasBeenEmitted(rule);
        }
    }

    private void EmitRulesIfNeeded(float difficulty)
    {
        // The first refresh only records a baseline time, so the first timed rule waits a full
        // delay.
        var timestamp = PRUtils.GetUnixTimestamp();

        if (mLastRotationTimestamp == 0)
        {
            mLastRotationTimestamp = PRUtils.GetUnixTimestamp();
        }

        // At difficulty 4 or below, a bad answer resets the grid at once and restarts the wait.
        // Clearing mRotationDelay makes the next check draw a new delay.
        if (mDifficulty <= 4 && mGameContext.ContextType == GameContext.Type.BadAnswer)
        {
            EmitRule(new RotateGameRule(RotateGameRule.Type.Reset));
            mLastRotationTimestamp = PRUtils.GetUnixTimestamp();
            mRotationDelay = 0;
        }

        // After the reset above, mLastRotationTimestamp is no earlier than timestamp and the delay
        // is at least 0.85 × 1.5. So a bad-answer reset blocks the timed rule in the same call.
        if (timestamp >= mLastRotationTimestamp + GetRotationMinimumDelay(difficulty))
        {
            var probability = UnityEngine.Random.Range(0, 1.0f);

            // A reset is only possible when the grid is turned, meaning its angle is not a
            // multiple of 360. Otherwise a second, independent roll chooses. At difficulty 3, a
            // turned grid resets 65% of the time, and the remaining cases give rotate-and-reset
            // 70% of the time and a random rotation otherwise.
            if (mGameContext.GridEulerAngle % 360 != 0 && probability <= GetResetProbability(difficulty))
            {
                EmitRule(new RotateGameRule(RotateGameRule.Type.Reset));
            }
            else if (UnityEngine.Random.Range(0, 1.0f) <= GetRotateAndResetProbability(difficulty))
            {
                EmitRule(new RotateGameRule(RotateGameRule.Type.RotateAndReset));
            }
            else
            {
                EmitRule(new RotateGameRule(RotateGameRule.Type.Random));
            }

            mLastRotationTimestamp = PRUtils.GetUnixTimestamp();
            mRotationDelay = 0;
        }
    }

    /// <summary>
    /// The limit is difficulty + 3, capped at 9 for any larger value.
    /// </summary>
    private static int GetMaximumTiles(float difficulty)
    {
        switch ((int)difficulty) {
            case 0: return 3;
            case 1: return 4;
            case 2: return 5;
            case 3: return 6;
            case 4: return 7;
            case 5: return 8;
            case 6: return 9;
            default: return 9;
        }
    }

    /// <summary>
    /// The chance of rotate-and-reset falls as difficulty rises, so Random becomes the usual pick
    /// at high difficulty.
    /// </summary>
    private static float GetRotateAndResetProbability(float difficulty)
    {
        switch ((int)difficulty)
        {
            case 0: return 100.0f / 100.0f;
            case 1: return 100.0f / 100.0f;
            case 2: return 85.0f / 100.0f;
            case 3: return 70.0f / 100.0f;
            case 4: return 35.0f / 100.0f;
            case 5: return 10.0f / 100.0f;
            case 6: return 0;
            default: return 0;
        }
    }

    /// <summary>
    /// Gives a chance from 0 to 1 for each difficulty. Values outside 0–6 take the case-6 value.
    /// </summary>
    private static float GetRotationProbability(float difficulty)
    {
        var probability = 0.0f;

        switch ((int)difficulty)
        {
            case 0:
            case 1:
                probability = 0;
                break;
            case 2:
                probability = 5.0f / 100.0f;
                break;
            case 3:
                probability = 20.0f / 100.0f;
                break;
            case 4:
                probability = 30.0f / 100.0f;
                break;
            case 5:
                probability = 50.0f / 100.0f;
                break;
            case 6:
            default:
                probability = 100.0f / 100.0f;
                break;
        }

        return probability;
    }

    /// <summary>
    /// The chance of a reset falls from 1 at difficulties 0–1 to 0.025 at 6 and above.
    /// </summary>
    private static float GetResetProbability(float difficulty)
    {
        var probability = 0f;

        switch ((int)difficulty)
        {
            case 0:
            case 1:
                probability = 100.0f / 100.0f;
                break;
            case 2:
                probability = 90.0f / 100.0f;
                break;
            case 3:
                probability = 65.0f / 100.0f;
                break;
            case 4:
                probability = 35.0f / 100.0f;
                break;
            case 5:
                probability = 5.0f / 100.0f;
                break;
            case 6:
            default:
                probability = 2.5f / 100.0f;
                break;
        }

        return probability;
    }

    private double GetRotationMinimumDelay(float difficulty)
    {
        // The cached delay is returned until a rule fires and clears it, so one wait is drawn per
        // rotation interval.
        if (mRotationDelay != 0) { return mRotationDelay; }

        // At difficulty 0, 90% of draws fall in 10–12, scaled by 0.85 to 8.5–10.2. The rest fall
        // in 5–12, which becomes 4.25–10.2, in GetUnixTimestamp units.
        var factor = 0.85f;  // The rotation delay is reduced by 15%

        switch ((int)difficulty)
        {
            case 0:
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.9f) { mRotationDelay = factor * UnityEngine.Random.Range(10.0f, 12.0f); } else { mRotationDelay = factor * UnityEngine.Random.Range(5.0f, 12.0f); }
                break;
            case 1:
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.8f) { mRotationDelay = factor * UnityEngine.Random.Range(9.0f, 11.0f); } else { mRotationDelay = factor * UnityEngine.Random.Range(1.5f, 11.0f); }
                break;
            case 2:
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.8f) { mRotationDelay = factor * UnityEngine.Random.Range(7.0f, 10.0f); } else { mRotationDelay = factor * UnityEngine.Random.Range(1.5f, 10.0f); }
                break;
            case 3:
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.75f) { mRotationDelay = factor * UnityEngine.Random.Range(4.0f, 9.0f); } else { mRotationDelay = factor * UnityEngine.Random.Range(1.5f, 9.0f); }
                break;
            case 4:
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.7f) { mRotationDelay = factor * UnityEngine.Random.Range(3.0f, 7.0f); } else { mRotationDelay = factor * UnityEngine.Random.Range(1.5f, 7.0f); }
                break;
            case 5:
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.6f) { mRotationDelay = factor * UnityEngine.Random.Range(2.0f, 6.0f); } else { mRotationDelay = factor * UnityEngine.Random.Range(1.5f, 6.0f); }
                break;
            case 6:
            default:
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f) { mRotationDelay = factor * UnityEngine.Random.Range(1.5f, 5.0f); } else { mRotationDelay = factor * UnityEngine.Random.Range(1.5f, 3.0f); }
                break;
        }

        return mRotationDelay;
    }

    /// <summary>
    /// Rises from 2.0 at difficulty 0 to 8.0 at difficulty 6 and above.
    /// </summary>
    private double GetResetMinimumDelay(float difficulty)
    {
        switch ((int)difficulty)
        {
            case 0: return 2.0;
            case 1: return 2.5;
            case 2: return 3.0;
            case 3: return 4.0;
            case 4: return 5.5;
            case 5: return 7.0;
            case 6: return 8.0;
            default: return 8.0;
        }
    }
}
