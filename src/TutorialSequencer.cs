/*
 * Serves three fixed tutorial patterns in order and never raises its rule event. RefreshContext
 * ignores every context it receives.
 */
using EvraVia.Models;
using UnityEngine;

public class TutorialSequencer : Sequencer<Pattern, GameContext>
{
    public event GameRuleEvent OnGameRuleHasBeenEmitted;

    private int mIndex = 0;

    public TutorialSequencer()
    {
        mIndex = 0;
    }

    public Pattern RequestNextEntity()
    {
        // From the fourth call on, no case matches and an unfed Pattern is returned, while the
        // index keeps advancing.
        var pattern = new Pattern();

        switch (mIndex)
        {
            case 0:
                // The nine values are laid out as three rows of three. The three patterns have 3,
                // 4 and 5 true cells in turn.
                pattern.Feed(
                    new bool[] {
                        false, true,  false,
                        true,  true,  false,
                        false, false, false,
                    });
                break;
            case 1:
                pattern.Feed(
                    new bool[] {
                        true,  true,  false,
                        true,  true,  false,
                        false, false, false,
                    });
                break;
            case 2:
                pattern.Feed(
                    new bool[] {
                        false, true,  false,
                        true,  true,  true,
                        false, true,  false,
                    });
                break;
        }

        mIndex++;

        return pattern;
    }

    public void RefreshContext(GameContext context)
    {

    }
}
