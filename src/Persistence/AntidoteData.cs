/*
 * Keeps the whole save as one object tree: a root holding five Saveable sections, each assigned
 * through SetSaveableField so that a change inside any section is raised again as the root's
 * OnDirty. The shared root sits in a static field that is filled from the local data access on the
 * first read of Instance, and Reload or Reset swap in a new object. A swap leaves existing OnDirty
 * subscriptions on the old object, so OnReloaded hands that old object to listeners so they can
 * move across.
 */
using LitJson;

namespace Persistence
{
    public class AntidoteData : Saveable
    {
        public delegate void ReloadEventHandler(AntidoteData oldInstance);
        /// <summary>
        /// Starts with an empty handler, so Reload can invoke it without a null check; the argument
        /// is null on the first load.
        /// </summary>
        public static event ReloadEventHandler OnReloaded = (AntidoteData oldInstance) => { };

        [JsonIgnore]
        private static AntidoteData instance;
        [JsonIgnore]
        private StageData levelData;
        [JsonIgnore]
        private UnitData unitData;
        [JsonIgnore]
        private EncyclopediaData encyclopediaData;
        [JsonIgnore]
        private SettingsData settingsData;
        [JsonIgnore]
        private ChargeData chargeData;

        [JsonIgnore]
        public static AntidoteData Instance
        {
            get
            {
                // Reload always leaves a non-null instance, so this load runs only on the first
                // access.
                if (instance == null)
                {
                    Reload();
                }

                return instance;
            }
        }

        public AntidoteData()
        {
            LevelData = new StageData();
            UnitData = new UnitData();
            EncyclopediaData = new EncyclopediaData();
            SettingsData = new SettingsData();
            ChargeData = new ChargeData();
        }

        public static void Reload()
        {
            AntidoteData oldInstance = instance;

            // Falls back to a default-constructed tree when the store returns null, as
            // AntidoteLocalDataAccess does for JSON it cannot parse.
            instance = PersistenceSingleton.Instance.LocalDataAccess.Read() ?? new AntidoteData();

            AntidoteAnalyticLogger.Log(AntidoteEventType.ReloadedDataToInstance);

            OnReloaded(oldInstance);
        }

        public static void Reset()
        {
            PersistenceSingleton.Instance.LocalDataAccess.Empty();
            Reload();
        }

        public StageData LevelData
        {
            get
            {
                return levelData;
            }

            set
            {
                SetSaveableField(ref levelData, value);
            }
        }

        public UnitData UnitData
        {
            get
            {
                return unitData;
            }

            set
            {
                SetSaveableField(ref unitData, value);
            }
        }

        public EncyclopediaData EncyclopediaData
        {
            get
            {
                return encyclopediaData;
            }

            set
            {
                SetSaveableField(ref encyclopediaData, value);
            }
        }

        public SettingsData SettingsData
        {
            get
            {
                return settingsData;
            }

            set
            {
                SetSaveableField(ref settingsData, value);
            }
        }

        public ChargeData ChargeData
        {
            get
            {
                return chargeData;
            }

            set
            {
                SetSaveableField(ref chargeData, value);
            }
        }
    }
}
