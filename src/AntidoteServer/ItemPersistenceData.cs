/*
 * Holds one owned item in a JSON-serializable form, plus an array wrapper for lists of them. The
 * stabilization start is kept as a string of seconds counted from DateTime.MinValue.
 * StabilizationLastStartDate turns that string into a DateTime and back.
 */
using UnityEngine;
using System;

namespace AntidoteServer
{
    [Serializable]
	public class ItemPersistenceData
    {
        [SerializeField]
        public Loadout.ItemType TypeIdentifier;
		[SerializeField]
        public string ServerInstanceIdentifier;
		[SerializeField]
		public float Seed;
		[SerializeField]
		public bool Stabilized;
		[SerializeField]
		public string StabilizationLastStart;

		public ItemPersistenceData()
		{
		}

		public ItemPersistenceData(Loadout.ItemType typeIdentifier, string serverInstanceIdentifier, float seed, bool stabilized, string stabilizationLastStart)
		{
			TypeIdentifier = typeIdentifier;
			ServerInstanceIdentifier = serverInstanceIdentifier;
			Seed = seed;
			Stabilized = stabilized;
			// An empty string becomes "0", so the date getter always has a number to parse and
			// reads it as DateTime.MinValue.
			StabilizationLastStart = (stabilizationLastStart.Length > 0) ? stabilizationLastStart : "0";
		}

		public DateTime StabilizationLastStartDate {
			get {
				// For example, "60" gives DateTime.MinValue plus one minute.
				return DateTime.MinValue.AddSeconds(Convert.ToDouble(StabilizationLastStart));
			}

			set {
                StabilizationLastStart = value.Subtract(DateTime.MinValue).TotalSeconds.ToString();
			}
		}
    }

	[Serializable]
    public class ItemPersistenceCollection
    {
        [SerializeField]
        public ItemPersistenceData[] Items;

        public ItemPersistenceCollection()
        {
        }

        public ItemPersistenceCollection(ItemPersistenceData[] items)
        {
            Items = items;
        }
    }
}
