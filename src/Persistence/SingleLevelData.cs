/*
 * Holds one level's saved id, lock state, completion and score; every setter writes through
 * Saveable's SetField rather than assigning the field directly.
 */
using System;
using UnityEngine;

namespace Persistence
{
    /// <summary>
    /// Saved state of one level. Data is the level's asset: it is not saved, and LevelManager links
    /// it again after loading.
    /// </summary>
    [Serializable]
    public class SingleLevelData : Saveable
    {
        [LitJson.JsonIgnore]
        public LevelData Data;

        /// <summary>
        /// SerializeField keeps these private fields in Unity's serialization; JsonIgnore keeps
        /// them out of LitJson's output, so the public properties below carry the values there.
        /// </summary>
        [SerializeField, LitJson.JsonIgnore]
        private string id;
        [SerializeField, LitJson.JsonIgnore]
        private bool locked;
        [SerializeField, LitJson.JsonIgnore]
        private bool completed;
        [SerializeField, LitJson.JsonIgnore]
        private int score;

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                SetField(ref id, value);
            }
        }

        public bool Locked
        {
            get
            {
                return locked;
            }
            set
            {
                SetField(ref locked, value);
            }
        }

        public bool Completed
        {
            get
            {
                return completed;
            }
            set
            {
                SetField(ref completed, value);
            }
        }

        public int Score
        {
            get
            {
                return score;
            }
            set
            {
                // Score has no range check; any int, negative included, is stored as given.
                SetField(ref score, value);
            }
        }
    }
}
