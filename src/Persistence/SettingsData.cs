/*
 * Holds the sound and music mute flags; each assignment raises OnDirty through SetField.
 */
namespace Persistence
{
    public class SettingsData : Saveable
    {
        [LitJson.JsonIgnore]
        private bool soundMuted;
        [LitJson.JsonIgnore]
        private bool musicMuted;

        public bool SoundMuted
        {
            get
            {
                return soundMuted;
            }
            set
            {
                SetField(ref soundMuted, value);
            }
        }
        public bool MusicMuted
        {
            get
            {
                return musicMuted;
            }
            set
            {
                SetField(ref musicMuted, value);
            }
        }
    }
}
