/*
 * A grid whose tiles are replaced by new Tile objects copied from a Pattern's ActivateTiles map,
 * position for position.
 */
namespace EvraVia.Models
{
    public class PatternGrid : Grid
    {
		public PatternGrid() : base() {
		}

        public void SetGrid(Pattern pattern)
        {
            for (var i = 0; i < SIZE; i++)
            {
                for (var j = 0; j < SIZE; j++)
                {
					mTiles[i, j] = new Tile(pattern.ActivateTiles[i, j]);
                }
            }
        }
    }
}
