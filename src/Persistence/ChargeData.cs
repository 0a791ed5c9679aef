/*
 * Holds the saved charge state: a float charge level, a last-update time kept both as a DateTime
 * and as a string, and an unlock flag. Every setter goes through SetField, so any assignment, even
 * of the same value, raises OnDirty.
 */
using System;

namespace Persistence
{
    public class ChargeData : Saveable
    {
        [LitJson.JsonIgnore]
        private string lastUpdateTimeString;
        [LitJson.JsonIgnore]
        private float currentCharge = 8.0001f;
        [LitJson.JsonIgnore]
        private DateTime lastUpdateTime = DateTime.UtcNow;
        [LitJson.JsonIgnore]
        private bool hasUnlockedEnergyGen = false;

        public float CurrentCharge
        {
            get
            {
                return currentCharge;
            }
            set
            {
                SetField(ref currentCharge, value);
            }
        }

        public string LastUpdateTimeString
        {
            get
            {
                return lastUpdateTimeString;
            }
            set
            {
                SetField(ref lastUpdateTimeString, value);
            }
        }

        public DateTime LastUpdateTime
        {
            get
            {
                return lastUpdateTime;
            }
            set
            {
                SetField(ref lastUpdateTime, value);
            }
        }

        public bool HasUnlockedEnergyGen
        {
            get
            {
                return hasUnlockedEnergyGen;
            }
            set
            {
                SetField(ref hasUnlockedEnergyGen, value);
            }
        }
    }
}
