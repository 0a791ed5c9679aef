/*
 * Holds loadout and protein-silo values: the item array, protein amounts and limits, the loadout
 * limit, a silo regeneration multiplier and the last silo collection time. Each setter raises
 * OnDirty through SetField.
 */
using System;

namespace Persistence
{
    public class LoadoutData : Saveable
    {
        /// <summary>
        /// Starts as an empty array rather than null. Items uses the plain SetField overload, so
        /// only assigning a new array raises OnDirty; writing Items[0] changes the stored array
        /// without any event.
        /// </summary>
        private AntidoteServer.ItemPersistenceData[] items = new AntidoteServer.ItemPersistenceData[] { };
        /// <summary>
        /// Unsigned, so these amounts can never hold a negative value.
        /// </summary>
        private uint protein;
        private uint proteinMax;
        private uint siloProteinMax;
        private uint loadoutMax;
        private float siloProteinRegenMultiplier;
        /// <summary>
        /// Holds the UTC time of construction until a value is assigned.
        /// </summary>
        private DateTime siloLastCollection = DateTime.UtcNow;

        public AntidoteServer.ItemPersistenceData[] Items
        {
            get
            {
                return items;
            }
            set
            {
                SetField(ref items, value);
            }
        }

        public uint Protein
        {
            get
            {
                return protein;
            }
            set
            {
                SetField(ref protein, value);
            }
        }

        public uint ProteinMax
        {
            get
            {
                return proteinMax;
            }
            set
            {
                SetField(ref proteinMax, value);
            }
        }

        public uint SiloProteinMax
        {
            get
            {
                return siloProteinMax;
            }
            set
            {
                SetField(ref siloProteinMax, value);
            }
        }

        public uint LoadoutMax
        {
            get
            {
                return loadoutMax;
            }
            set
            {
                SetField(ref loadoutMax, value);
            }
        }

        public float SiloProteinRegenMultiplier
        {
            get
            {
                return siloProteinRegenMultiplier;
            }
            set
            {
                SetField(ref siloProteinRegenMultiplier, value);
            }
        }

        public DateTime SiloLastCollection
        {
            get
            {
                return siloLastCollection;
            }
            set
            {
                SetField(ref siloLastCollection, value);
            }
        }
    }
}
