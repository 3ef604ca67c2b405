/*
 * Pattern holds a SIZE by SIZE map of tiles that should be active. It can be filled from JSON row
 * data, from a flat bool array, or by Generate. Generate picks one of sixteen fixed easy maps with
 * a chance that falls as difficulty rises. Otherwise it lights a random number of distinct tiles
 * within the given bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Models;
using UnityEngine;

namespace EvraVia.Models
{
	[Serializable]
	public class Pattern
	{
		/// <summary>
		/// This per-instance list is built from static arrays declared below it. Static fields are
		/// initialized before any instance is created, so its entries are filled.
		/// </summary>
		private List<bool[,]> PATTERNS_EASY = new List<bool[,]>() { 
			PATTERN_EASY_1, PATTERN_EASY_2, PATTERN_EASY_3, PATTERN_EASY_4,
			PATTERN_EASY_5, PATTERN_EASY_6, PATTERN_EASY_7, PATTERN_EASY_8,
			PATTERN_EASY_9, PATTERN_EASY_10, PATTERN_EASY_11, PATTERN_EASY_12,
			PATTERN_EASY_13, PATTERN_EASY_14, PATTERN_EASY_15, PATTERN_EASY_16
		};

		private static bool[,] PATTERN_EASY_1 = new bool[,] {
			{ true, false, false },
			{ false, false, false }, 
			{ false, false, false }
		};

		private static bool[,] PATTERN_EASY_2 = new bool[,] {
			{ false, false, false },
			{ false, true, false }, 
			{ false, false, false }
		};

		private static bool[,] PATTERN_EASY_3 = new bool[,] {
			{ false, false, false },
			{ false, false, false }, 
			{ false, false, true }
		};

		private static bool[,] PATTERN_EASY_4 = new bool[,] {
			{ true, false, false },
			{ false, true, false }, 
			{ false, false, false }
		};

		private static bool[,] PATTERN_EASY_5 = new bool[,] {
			{ true, false, false },
			{ false, true, false }, 
			{ false, false, true }
		};

		private static bool[,] PATTERN_EASY_6 = new bool[,] {
			{ false, true, false },
			{ false, true, false }, 
			{ true, false, false }
		};

		private static bool[,] PATTERN_EASY_7 = new bool[,] {
			{ true, true, false },
			{ true, true, false }, 
			{ false, false, false }
		};

		private static bool[,] PATTERN_EASY_8 = new bool[,] {
			{ true, true, false },
			{ true, true, false }, 
			{ false, false, true }
		};

		private static bool[,] PATTERN_EASY_9 = new bool[,] {
			{ true, false, false },
			{ false, true, true }, 
			{ false, true, true }
		};

		private static bool[,] PATTERN_EASY_10 = new bool[,] {
			{ true, true, true },
			{ true, false, false }, 
			{ true, false, false }
		};

		private static bool[,] PATTERN_EASY_11 = new bool[,] {
			{ false, true, false },
			{ false, false, false }, 
			{ false, false, false }
		};

		private static bool[,] PATTERN_EASY_12 = new bool[,] {
			{ false, false, false },
			{ true, false, false }, 
			{ false, false, false }
		};

		private static bool[,] PATTERN_EASY_13 = new bool[,] {
			{ true, true, false },
			{ false, false, false }, 
			{ false, false, false }
		};

		private static bool[,] PATTERN_EASY_14 = new bool[,] {
			{ true, false, false },
			{ true, false, false }, 
			{ false, false, false }
		};

		private static bool[,] PATTERN_EASY_15 = new bool[,] {
			{ false, false, false },
			{ false, false, true }, 
			{ false, true, true }
		};

		private static bool[,] PATTERN_EASY_16 = new bool[,] {
			{ true, true, false },
			{ true, false, false }, 
			{ false, false, false }
		};

		public Pattern()
		{
			this.ActivateTiles = new bool[Grid.SIZE, Grid.SIZE];

			for (var i = 0; i < Grid.SIZE; i++)
			{
				for (var j = 0; j < Grid.SIZE; j++)
				{
					ActivateTiles[i, j] = false;
				}
			}
		}

		public bool[,] ActivateTiles { get; private set; }

		/// <summary>
		/// Each row array writes into the second index: row1[j] goes to [j,0], row2[j] to [j,1] and
		/// row3[j] to [j,2]. A row shorter than SIZE leaves the remaining tiles as they were.
		/// </summary>
		public void SetActivateTiles(PatternData patternData) {
			
			for (int j = 0; j < patternData.row1.Length; j++) {
				ActivateTiles [j, 0] = patternData.row1 [j];
			}
			for (int j = 0; j < patternData.row2.Length; j++) {
				ActivateTiles [j, 1] = patternData.row2 [j];
			}
			for (int j = 0; j < patternData.row3.Length; j++) {
				ActivateTiles [j, 2] = patternData.row3 [j];
			}
		}

		/// <summary>
		/// Difficulty 0 and 1 always give an easy pattern and 2 gives 0.8, falling to 0.1 at 5.
		/// Difficulty 6, any higher value and any negative value give 0.
		/// </summary>
		private float GetEasyPatternProbability(int difficulty) {
			switch (difficulty) {
			case 0:
				return 1;
			case 1:
				return 1;
			case 2:
				return 0.8f;
			case 3:
				return 0.6f;
			case 4:
				return 0.25f;
			case 5:
				return 0.1f;
			case 6:
				return 0;
			default:
				return 0.0f;
			}
		}

		/// <summary>
		/// Generates a EVRAVIA pattern.
		/// </summary>
		/// <param name="difficulty">Difficulty level; higher values lower the chance of an easy pattern.</param>
        /// <param name="minTiles">Min amount of activated tiles.</param>
        /// <param name="maxTiles">Max amount of activated tiles, all if not specified.</param>
		public void Generate(int difficulty, int minTiles = 1, int maxTiles = 9){
			// The != 0 test is needed because Random.Range(0f, 1f) can return exactly 0, which
			// would pass the <= check even at probability 0. At difficulty 2, a roll of 0.75 picks
			// an easy pattern and a roll of 0.85 does not.
			if (GetEasyPatternProbability (difficulty) != 0 && UnityEngine.Random.Range(0f, 1f) <= GetEasyPatternProbability (difficulty)) {
				int rnd = UnityEngine.Random.Range(0, PATTERNS_EASY.Count);
				ActivateTiles = PATTERNS_EASY.ElementAt(rnd);
			}
			else {
	            // Setup boundaries
	            int min = Mathf.Min(Grid.SIZE * Grid.SIZE, Mathf.Max(1, minTiles));
	            int max = Mathf.Max(1, Mathf.Min(Grid.SIZE * Grid.SIZE, maxTiles));
	            // The int overload excludes its upper bound, so max + 1 lets max itself be drawn.
	            int nActivatedTiles = UnityEngine.Random.Range(min, max + 1);
	            List<Vector2> positions = new List<Vector2>();
	            for (var i = 0; i < Grid.SIZE; i++)
	            {
	                for (var j = 0; j < Grid.SIZE; j++)
	                {
	                    positions.Add(new Vector2(i, j));
	                }
	            }

	            System.Random rnd = new System.Random();
	            // Sorting by random keys shuffles the nine positions. Taking the first
	            // nActivatedTiles then gives that many distinct tiles.
	            positions = positions.OrderBy(item => rnd.Next()).ToList();
	            for (var i = 0; i < nActivatedTiles; i++)
	            {
	                Vector2 pos = positions.ElementAt(i);
	                this.ActivateTiles[(int) pos.x, (int) pos.y] = true;
	            }
			}
		}

		/// <summary>
		/// Values are read row by row into [i, j] using index i * SIZE + j. A 4-element array sets
		/// [0,0], [0,1], [0,2] and [1,0] and leaves the rest unchanged. Elements past the ninth are
		/// ignored.
		/// </summary>
		public void Feed(bool[] values)
		{
			for (var i = 0; i < Grid.SIZE; i++)
			{
				for (var j = 0; j < Grid.SIZE; j++)
				{
					// Determine index order
					int index = i * Grid.SIZE + j;
					// Don't access outside boundaries
					if (index < 0 || index >= values.Length) continue;

					ActivateTiles[i, j] = values[index];
				}
			}
		}
	}
}
