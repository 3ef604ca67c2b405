/*
 * Passes a struct value across a scene transition through static storage that each type T keeps
 * apart; receiving a value consumes it.
 */
using System.Collections.Generic;

namespace TeltaVio.Utilities
{
    public enum Transition
    {
        HomeToGame,
        GameToGameOver
    }

    public static class Bridge<T> where T : struct
    {
        private static readonly Dictionary<Transition, T> sValues = new Dictionary<Transition, T>();

        public static void TransferTo(Transition transition, T value)
        {
            sValues[transition] = value;
        }

        public static T? ReceivedFrom(Transition transition)
        {
            T value;
            if (!sValues.TryGetValue(transition, out value))
            {
                return null;
            }

            // Removed on read, so a second ReceivedFrom for the same transition gives null.
            sValues.Remove(transition);
            return value;
        }
    }
}
