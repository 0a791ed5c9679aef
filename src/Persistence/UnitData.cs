/*
 * Keeps the unit upgrades in an observable list, hooked in the constructor so list changes raise
 * OnDirty.
 */
namespace Persistence
{
    public class UnitData : Saveable
    {
        [LitJson.JsonIgnore]
        private ObservableList<Upgrade> upgrades;

        public ObservableList<Upgrade> Upgrades
        {
            get
            {
                return upgrades;
            }
            set
            {
                SetField(ref upgrades, value);
            }
        }

        public UnitData()
        {
            Upgrades = new ObservableList<Upgrade>();
        }

        public void ResetUnlocks()
        {
            // Locks every upgrade in the list without removing any; an empty list is left as is.
            foreach (Upgrade upgrade in Upgrades)
            {
                upgrade.IsLocked = true;
            }
        }
    }
}
