/*
 * A grid whose tiles the player toggles one at a time by position.
 */
namespace EvraVia.Models
{
    public class PlayerGrid : Grid
    {
        public PlayerGrid() : base() {
        }

        public void OnTouched(int x, int y)
        {
            mTiles[x, y].OnTouched();
        }
    }
}
