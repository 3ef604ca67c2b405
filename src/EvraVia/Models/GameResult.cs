using System.Collections.Generic;
using UnityEngine;

namespace EvraVia.Models
{
	/// <summary>
	/// Value type: a copy has its own score and flags, but shares the same Metrics dictionary with
	/// the original.
	/// </summary>
	public struct GameResult
	{
		public enum Metric
		{
			ValidatedPatterns
		}

		public GameResult(GameConfig config, int previousHighscore)
		{
			this.Config             = config;
			this.Score              = 0;
			this.PointsWin          = 0;
			this.Metrics            = new Dictionary<Metric, int>(1);
			this.GameOver           = false;
			this.SucceededGoal      = false;
			this.CancelledByUser    = false;
			this.UsedChance         = false;
			this.StartTimestamp     = 0.0;
			this.StopTimestamp      = 0.0;
			this.StartChanceTimestamp = 0.0;
			this.StopChanceTimestamp = 0.0;
			this.SelectedTint		= new Tint();
			this.PreviousHighscore  = previousHighscore;
		}

		/// <summary>
		/// Game config used for this result.
		/// </summary>
		public GameConfig Config { get; private set; }

		/// <summary>
		/// Result score in points.
		/// </summary>
		public int Score { get; private set; }

		/// <summary>
		/// Amount of points the player won for validating a pattern.
		/// </summary>
		public int PointsWin { get; private set; }

		/// <summary>
		/// Gets all recorded metrics dictionary.
		/// </summary>
		public Dictionary<Metric, int> Metrics { get; private set; }

		/// <summary>
		/// Game is over.
		/// </summary>
		public bool GameOver { get; private set; }

		/// <summary>
		/// When using MissionGameMode, tells if the player succeeded that level's goal.
		/// </summary>
		public bool SucceededGoal { get; private set; }

		/// <summary>
		/// Will be true if player prevented the game to start again after game over.
		/// </summary>
		public bool CancelledByUser { get; private set; }

		/// <summary>
		/// Will be true if player used a chance to get back into the game after game over.
		/// </summary>
		public bool UsedChance { get; private set; }

		/// <summary>
		/// Game time start timestamp.
		/// </summary>
		public double StartTimestamp { get; private set; }
		
		/// <summary>
		/// Game time finish timestamp.
		/// </summary>
		public double StopTimestamp { get; private set; }
		
		/// <summary>
		/// Chance game time start timestamp.
		/// </summary>
		public double StartChanceTimestamp { get; private set; }

		/// <summary>
		/// Chance game time finish timestamp.
		/// </summary>
		public double StopChanceTimestamp { get; private set; }

		/// <summary>
		/// Tint selected by the player.
		/// </summary>
		public Tint SelectedTint { get; private set; }

		/// <summary>
		/// Gets normal game time until game over or cancelled event.
		/// </summary>
		/// <returns>Game time.</returns>
		 public double GameTime { get { return StopTimestamp - StartTimestamp; } }

		/// <summary>
		/// Gets chance game time until game over or cancelled event.
		/// </summary>
		/// <returns>Chance game time.</returns>
		public double ChanceGameTime { get { return StopChanceTimestamp - StartChanceTimestamp; } }

		/// <summary>
		/// Gets normal total game time including chance game time.
		/// </summary>
		/// <returns>Total game time.</returns>
		public double TotalGameTime { get { return UsedChance ? GameTime + ChanceGameTime : GameTime; } }

		/// <summary>
		/// Previous player high score excluding this result.
		/// </summary>
		public int PreviousHighscore { get; private set; }

		/// <summary>
		/// Amounts after game over are ignored. PointsWin keeps the raw amount, while Score only
		/// grows. For example, -5 sets PointsWin to -5 and leaves Score unchanged.
		/// </summary>
		public void IncrementScore(int amount)
		{
			// Nothing to do
			if (GameOver) return;

			// Update score
			PointsWin = amount;
			Score += Mathf.Max(0, amount);
		}

		public void TickStart()
		{
			StartTimestamp = PRUtils.GetUnixTimestamp();
		}

		public void TickStartChance()
		{
			StartChanceTimestamp = PRUtils.GetUnixTimestamp();
		}

		/// <summary>
		/// Only the first call counts. After a chance it stops the chance timer, otherwise the main
		/// one. For example, main 40 s plus chance 15 s gives TotalGameTime 55.
		/// </summary>
		public void FlagGameOver(bool cancelled)
		{
			// Already flagged as game over
			if (GameOver) return;
			GameOver = true;
			CancelledByUser = cancelled;

			// Mark time stop
			if (UsedChance)
				StopChanceTimestamp = PRUtils.GetUnixTimestamp();
			else
				StopTimestamp = PRUtils.GetUnixTimestamp();
		}

		public void FlagGoal(bool succeeded)
		{
			SucceededGoal = succeeded;
		}

		/// <summary>
		/// Usable once per result. Clearing GameOver lets the next FlagGameOver record
		/// StopChanceTimestamp.
		/// </summary>
		public void FlagChance()
		{
			// Already flagged as chance
			if (UsedChance) return;
			UsedChance = true;

			// Reset game over status so we can keep playing
			GameOver = false;
		}

		public void SelectTint(Tint tint)
		{
			SelectedTint = tint;
		}

		public int GetMetric(Metric metric, int defaultValue = 0)
		{
			return Metrics.ContainsKey(metric) ? Metrics[metric] : defaultValue;
		}

		/// <summary>
		/// A missing metric starts at amount rather than defaultValue.
		/// </summary>
		public void IncrementMetric(Metric metric, int amount = 1)
		{
			if (Metrics.ContainsKey(metric))
			{
				Metrics[metric] += amount;
			}
			else
			{
				Metrics[metric] = amount;
			}
		}

		public void SetMetric(Metric metric, int amount)
		{
			Metrics[metric] = amount;
		}
	}
}
