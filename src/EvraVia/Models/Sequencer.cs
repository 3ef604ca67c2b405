namespace EvraVia.Models
{
    public delegate void GameRuleEvent(GameRule rule);

    // Feeds a game its entities (patterns) and emits rules from the game's context.
    public interface Sequencer<T, C>
    {
        event GameRuleEvent OnGameRuleHasBeenEmitted;

        T RequestNextEntity();

        void RefreshContext(C context);
    }
}
