/*
 * Gives an immutable snapshot of the player's protein, capacity limits and protein silo state.
 * Silo values are computed by the caller at build time, so the amount and batch progress do not
 * advance afterwards.
 */
using UnityEngine;

namespace AntidoteServer.Responses
{
	public class PlayerStatResponse : Response
	{
		public readonly uint ProteinAmount;
		public readonly uint ProteinMaxAmount;
		public readonly uint MaxComplexity;
		public readonly uint MaxBackpack;
		public readonly uint MaxLoadout;
		public readonly float SiloProteinRegenRateMultiplier;
		public readonly uint SiloProteinAmount;
		/// <summary>
		/// Fraction from 0 up to 1 of the next regeneration batch.
		/// </summary>
		public readonly float SiloProteinNextBatchProgress;
		/// <summary>
		/// Minimum fill ratio of the silo, against SiloProteinMax, that a non-forced collection
		/// needs.
		/// </summary>
		public readonly float SiloProteinCollectionMin;
		public readonly uint SiloProteinRegenAmount;
		public readonly float SiloProteinRegenRateBase;
		public readonly uint SiloProteinMax;

		/// <summary>
		/// Failure form; every stat is left at zero.
		/// </summary>
		public PlayerStatResponse(bool operationSuccess)
			: base(operationSuccess)
		{
		}

        public PlayerStatResponse(bool operationSuccess, uint protein, uint proteinMax, uint complexity, uint backpack, uint loadout, float proteinRegenMultiplier, uint siloProteinAmount, float siloProteinNextBatchProgress, float siloProteinCollectionMin, uint siloProteinRegenAmount, float siloProteinRegenRateBase, uint siloProteinMax)
			: this (operationSuccess)
		{
			ProteinAmount = protein;
			ProteinMaxAmount = proteinMax;
			MaxComplexity = complexity;
			MaxBackpack = backpack;
			MaxLoadout = loadout;
			SiloProteinRegenRateMultiplier = proteinRegenMultiplier;
			SiloProteinAmount = siloProteinAmount;
			SiloProteinNextBatchProgress = siloProteinNextBatchProgress;
			SiloProteinCollectionMin = siloProteinCollectionMin;
			SiloProteinRegenAmount = siloProteinRegenAmount;
			SiloProteinRegenRateBase = siloProteinRegenRateBase;
			SiloProteinMax = siloProteinMax;
		}
	}
}
