/*
 * Carries a read-only snapshot of the game: what just happened, the score, the time left and the
 * grid's Euler angle, all fixed by the constructor.
 */
namespace EvraVia.Models
{
    public struct GameContext
    {
        public enum Type
        {
            /// <summary>
            /// None is the type of a default-constructed GameContext.
            /// </summary>
            None,
            Start,
            Tick,
            GoodAnswer,
            BadAnswer
        }

        public GameContext(Type type, int score, int remainingTime, float gridEulerAngle)
        {
            this.ContextType = type;
            this.Score = score;
            this.RemainingTime = remainingTime;
            this.GridEulerAngle = gridEulerAngle;
        }

        public Type ContextType { get; private set; }

        public int Score { get; private set; }

        public int RemainingTime { get; private set; }

        public float GridEulerAngle { get; private set; }
    }
}
