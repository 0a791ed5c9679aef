/*
 * Base for saved data that reports every assignment through OnDirty; child Saveables and
 * ObservableLists are hooked so their changes are raised again by the parent. For example, setting
 * SettingsData.SoundMuted raises SettingsData.OnDirty, which AntidoteData forwards as its own
 * OnDirty to AutoSave.
 */
using System;

namespace Persistence
{
    public abstract class Saveable
    {
        public event EventHandler OnDirty;

        protected void SetField<T>(ref T target, T value)
        {
            target = value;
            TriggerDirty();
        }

        protected void SetSaveableField<T>(ref T target, T value) where T : Saveable
        {
            target = value;
            // Fails on a null value, after the field has already been assigned.
            target.OnDirty += Target_OnDirty;
            TriggerDirty();
        }

        protected void SetField<T>(ref ObservableList<T> target, ObservableList<T> value)
        {
            target = value;
            target.OnAnyChange += Target_OnAnyChange;
            TriggerDirty();
        }

        private void Target_OnAnyChange(object sender, EventArgs e)
        {
            TriggerDirty();
        }

        private void Target_OnDirty(object sender, EventArgs e)
        {
            TriggerDirty();
        }

        private void TriggerDirty()
        {
            // The event is null while nothing is subscribed, as during construction.
            if (OnDirty != null)
            {
                OnDirty(this, new EventArgs());
            }
        }
    }
}
