/*
 * Records which encyclopedia pages are unlocked and which have been seen, as two observable lists.
 */
namespace Persistence
{
    public class EncyclopediaData : Saveable
    {
        [LitJson.JsonIgnore]
        private ObservableList<Encyclopedia.PageNames> unlockedPages;
        [LitJson.JsonIgnore]
        private ObservableList<Encyclopedia.PageNames> seenPages;

        public EncyclopediaData()
        {
            // Assigned through the properties, not the fields, so the ObservableList overload of
            // SetField subscribes to each list and any later change to its contents raises
            // OnDirty.
            UnlockedPages = new ObservableList<Encyclopedia.PageNames>();
            SeenPages = new ObservableList<Encyclopedia.PageNames>();
        }

        public ObservableList<Encyclopedia.PageNames> UnlockedPages
        {
            get
            {
                return unlockedPages;
            }
            set
            {
                SetField(ref unlockedPages, value);
            }
        }

        public ObservableList<Encyclopedia.PageNames> SeenPages
        {
            get
            {
                return seenPages;
            }
            set
            {
                SetField(ref seenPages, value);
            }
        }
    }
}
