/*
 * Saves AntidoteData to local storage once changes settle: each OnDirty from the root restarts a
 * real-time countdown, Update writes when it expires, and OnDestroy writes any change still
 * waiting. The component also follows Reload, moving its OnDirty subscription from the replaced
 * root to the new one.
 */
using Persistence;
using System;
using UnityEngine;

namespace Persistence
{
    public class AutoSave : MonoBehaviour
    {
        [Tooltip("Time that is waited before saving. If new changes are made during wait, the timer resets.")]
        public float SaveWaitDuration = 1f;
        private PersistenceSingleton persistence;
        private ObdeliaTimer timer;

        /// <summary>
        /// Pending state is the timer itself: setting true starts a fresh timer, which is what
        /// restarts the wait, and false drops it. With a 1 second wait and changes at 0, 0.5 and
        /// 0.9 seconds, the save happens near 1.9 seconds.
        /// </summary>
        private bool SaveRequired
        {
            get
            {
                return (timer != null);
            }
            set
            {
                timer = value ? ObdeliaTimer.StartRealtimeTimer(SaveWaitDuration) : null;
            }
        }

        private void Start()
        {
            StartListeningChanges();
            StartListeningDataReload();
            persistence = PersistenceSingleton.Instance;
        }

        private void OnDestroy()
        {
            if (SaveRequired)
            {
                Save();
            }

            StopListeningDataReload();
            StopListeningChanges();
        }

        private void Data_OnDirty(object sender, System.EventArgs e)
        {
            SaveRequired = true;
        }

        private void Update()
        {
            if (SaveRequired && timer.TimerHasExpired)
            {
                Debug.Log("Autosaving...");
                Save();
            }
        }

        private void Save()
        {
            // Cleared before writing, so a change raised after this point starts a new wait
            // instead of being lost.
            SaveRequired = false;

            persistence.LocalDataAccess.Write(AntidoteData.Instance);
            Debug.Log("Saved data.");
        }

        private void StartListeningDataReload()
        {
            AntidoteData.OnReloaded += AntidoteData_OnReloaded;
        }

        private void StopListeningDataReload()
        {
            AntidoteData.OnReloaded -= AntidoteData_OnReloaded;
        }

        /// <summary>
        /// After a reload the instance is a new object, so the component leaves the old one and
        /// listens to the new one.
        /// </summary>
        private void AntidoteData_OnReloaded(AntidoteData oldInstance)
        {
            if (oldInstance != null)
            {
                oldInstance.OnDirty -= Data_OnDirty;
            }
            StartListeningChanges();
        }

        private void StartListeningChanges()
        {
            // Removing first keeps repeated calls from adding the handler twice.
            StopListeningChanges();
            AntidoteData.Instance.OnDirty += Data_OnDirty;
        }

        private void StopListeningChanges()
        {
            AntidoteData.Instance.OnDirty -= Data_OnDirty;
        }
    }

}
