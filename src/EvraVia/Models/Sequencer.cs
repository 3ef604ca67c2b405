/*
 * Produces entities on request, absorbs context updates, and announces emitted game rules.
 */
namespace EvraVia.Models
{
    public delegate void GameRuleEvent(GameRule rule);

    public interface Sequencer<T, C>
    {
        event GameRuleEvent OnGameRuleHasBeenEmitted;

        T RequestNextEntity();

        void RefreshContext(C context);
    }
}
