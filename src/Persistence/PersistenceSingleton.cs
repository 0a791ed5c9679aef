namespace Persistence
{
    /// <summary>
    /// The one place that hands out the data accesses. Created on first use, so it works before any
    /// scene object exists.
    /// </summary>
    public class PersistenceSingleton
    {
        private static PersistenceSingleton instance;

        public static PersistenceSingleton Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PersistenceSingleton();
                }

                return instance;
            }
        }

        public IGenericDataAccess<AntidoteData> LocalDataAccess { get; private set; }

        private PersistenceSingleton()
        {
            LocalDataAccess = new AntidoteLocalDataAccess();
        }
    }
}
