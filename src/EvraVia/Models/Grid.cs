/*
 * Grid holds a SIZE by SIZE array of tiles and compares grids by whether each tile is active.
 * Equality, hashing and the == operators all look only at IsActive. Two grids with the same lit
 * tiles therefore compare equal even when they are different objects.
 */
using UnityEngine;

namespace EvraVia.Models
{
	public class Grid
	{
		public static int SIZE = 3;

		protected Tile[,] mTiles;

		public Grid()
		{
			this.InitTiles();
		}

		public Tile[,] Tiles { get { return mTiles; } }

		private void InitTiles()
		{
			mTiles = new Tile[SIZE, SIZE];

			for (var i = 0; i < SIZE; i++)
			{
				for (var j = 0; j < SIZE; j++)
				{
					mTiles[i, j] = new Tile(false);
				}
			}
		}

		public void Reset()
		{
			for (var i = 0; i < SIZE; i++)
			{
				for (var j = 0; j < SIZE; j++)
				{
					mTiles[i, j].Reset();
				}
			}
		}

		/// <summary>
		/// This compares only how many tiles are active, not where they are. For example, 2 active
		/// tiles here and 3 in other returns -1.
		/// </summary>
		public int ActiveTilesIsEquals(Grid other)
		{
			int meCount = 0;
			int otherCount = 0;

			for (var i = 0; i < SIZE; i++)
			{
				for (var j = 0; j < SIZE; j++)
				{
					if (mTiles[i, j].IsActive) meCount++;
					if (other.mTiles[i, j].IsActive) otherCount++;
				}
			}

			if (meCount < otherCount)
				return -1;
			else if (meCount == otherCount)
				return 0;
			else
				return 1;
		}

		// Overrides

		public override int GetHashCode()
		{
			int hash = 0;
			// Foreach walks the array with the last index changing fastest and shifts in one bit
			// per tile. With only [0,0] active, the hash is 256.
			foreach (var tile in mTiles) hash = hash * 2 + (tile.IsActive ? 1 : 0);
			return hash;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Grid)) return false;
			return Equals( (Grid) obj);
		}

		public bool Equals(Grid other)
		{
			if (ReferenceEquals(other, null)) return false;

			for (var i = 0; i < SIZE; i++)
			{
				for (var j = 0; j < SIZE; j++)
				{
					if (other.mTiles[i, j].IsActive != mTiles[i, j].IsActive) return false;
				}
			}

			return true;
		}

		public static bool operator ==(Grid grid1, Grid grid2)
		{
			return ReferenceEquals(grid1, null) ? ReferenceEquals(grid2, null) : grid1.Equals(grid2);
		}

		public static bool operator !=(Grid grid1, Grid grid2)
		{
			return !(grid1 == grid2);
		}
	}
}
