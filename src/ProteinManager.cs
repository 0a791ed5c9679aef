using System;
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// The player's protein and the state of the protein silo, as last reported by the server.
/// </summary>
public class ProteinManager : Singleton<ProteinManager>, INotifyPropertyChanged
{
	/// <summary>
	/// Silo state from the player stats. Silo and ProgressForNext run on locally in real time at
	/// the server's rate, base × (1 + buff), so the progress slider moves between requests.
	/// </summary>
	public class ProteinGeneration
	{
		public float RateBuffMultiplier;
		public uint SiloMax;
		public float RegenerationRate;
		public float CollectionMinLimit;
		public uint RegenerationAmount;

		private uint silo;
		private float progress;
		private float progressTime;

		public uint Silo
		{
			get { return Math.Min(SiloMax, silo + (uint)Mathf.Floor(Batches) * RegenerationAmount); }
			set { silo = value; }
		}

		/// <summary>
		/// Fraction (0 to 1) of the batch that is filling.
		/// </summary>
		public float ProgressForNext
		{
			get { return Batches - Mathf.Floor(Batches); }
			set
			{
				progress = value;
				progressTime = Time.realtimeSinceStartup;
			}
		}

		private float Batches
		{
			get { return progress + (Time.realtimeSinceStartup - progressTime) * RegenerationRate * (1 + RateBuffMultiplier); }
		}
	}

	private uint protein;
	private uint proteinMax;

	public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// Zero values until ItemManager fills them in from the player stats.
	/// </summary>
	public readonly ProteinGeneration Generation = new ProteinGeneration();

	public uint Protein
	{
		get { return protein; }
		set
		{
			protein = value;
			OnPropertyChanged(nameof(Protein));
		}
	}

	public uint ProteinMax
	{
		get { return proteinMax; }
		set
		{
			proteinMax = value;
			OnPropertyChanged(nameof(ProteinMax));
		}
	}

	/// <summary>
	/// Asks the server to move the silo's protein to the player; the server ignores it while the
	/// silo is below its collection limit.
	/// </summary>
	public void CollectSilo()
	{
		Singleton<ServerManager>.Instance.CollectProtein(response =>
		{
			if (response.OperationSuccess)
			{
				Protein = response.ProteinAmount;
				Generation.Silo = response.SiloProteinAmount;
				Generation.ProgressForNext = response.SiloProteinNextBatchProgress;
			}
		});
	}

	private void OnPropertyChanged(string propertyName)
	{
		if (PropertyChanged != null)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
