/*
 * Keeps the saved per-level records in an observable list, hooked in the constructor so list
 * changes raise OnDirty.
 */
namespace Persistence
{
    public class StageData : Saveable
    {
        [LitJson.JsonIgnore]
        private ObservableList<SingleLevelData> levels;

        public StageData()
        {
            Levels = new ObservableList<SingleLevelData>();
        }

        public ObservableList<SingleLevelData> Levels
        {
            get
            {
                return levels;
            }
            set
            {
                SetField(ref levels, value);
            }
        }

        public void ResetScores()
        {
            // Does nothing on an empty list; entries stay in place and only their Score is set to
            // 0.
            foreach (SingleLevelData level in Levels)
            {
                level.Score = 0;
            }
        }
    }
}
