/*
 * Serves a mission's predefined patterns in order and emits forced random rotations. Each Tick
 * context advances the elapsed time by GameController.mCountdownTimeStep. Every refresh then takes
 * the rotation frequency from the latest keyframe reached and emits a ForceRandom rule once that
 * interval has passed since the last one. The constructor calls InitPatterns before any pattern is
 * read.
 */
using App.Models;
using EvraVia.Models;
using TeltaVio.Utilities;
using UnityEngine;

public class MissionSequencer : Sequencer<Pattern, GameContext>
{
    public event GameRuleEvent OnGameRuleHasBeenEmitted;

    private int mIndex = 0;
    private App.Models.Mission mMission;
    private GameContext mGameContext;
    private double mLastRotationTimestamp;
    private float mElapsedTime;
    private float mRotationFrequency;

    public MissionSequencer(App.Models.Mission mission)
    {
        mMission = mission;
        mMission.InitPatterns();
    }

    public Pattern RequestNextEntity()
    {
        // Returns null when no patterns are loaded or all of them have been served, so callers
        // must handle null.
        if (mMission.patterns == null) return null;
        if (mIndex < 0 || mIndex >= mMission.patterns.Length) return null;

        Pattern pattern = mMission.patterns[mIndex];
        mIndex++;

        return pattern;
    }

    // Tick

    public void RefreshContext(GameContext context)
    {
        mGameContext = context;
        if (mGameContext.ContextType == GameContext.Type.Tick)
        {
            // Only Tick contexts advance the elapsed time, but every context type still runs the
            // rule check.
            mElapsedTime += GameController.mCountdownTimeStep;
        }
        EmitRulesIfNeeded();
    }

    private void EmitRulesIfNeeded()
    {
        // Scans from the last keyframe backwards, which relies on keyframes being ordered by time.
        // With keyframes at 0 and 30 and an elapsed time of 45, the frequency of the keyframe at
        // 30 is used. If no keyframe has been reached, the previous frequency is kept.
        for (var i = mMission.rotationKeyframes.Length - 1; i >= 0; i--)
        {
            if (mElapsedTime >= mMission.rotationKeyframes[i].time)
            {
                mRotationFrequency = mMission.rotationKeyframes[i].frequency;
                break;
            }
        }

        // The first call only records the starting time, so no rule is emitted on it.
        if (mLastRotationTimestamp == 0)
        {
            mLastRotationTimestamp = PRUtils.GetUnixTimestamp();
        }
        else if (mLastRotationTimestamp + mRotationFrequency <= PRUtils.GetUnixTimestamp())
        {
            EmitRule(new RotateGameRule(RotateGameRule.Type.ForceRandom));
            mLastRotationTimestamp = PRUtils.GetUnixTimestamp();
        }
    }

    private void EmitRule(GameRule rule)
    {
        if (OnGameRuleHasBeenEmitted != null)
        {
            OnGameRuleHasBeenEmitted(rule);
        }
    }
}
