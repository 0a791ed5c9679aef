/*
 * Stores the entire AntidoteData tree as one JSON string under a single PlayerPrefs key, so each
 * write replaces the whole save and Empty removes all of it.
 */
using UnityEngine;

namespace Persistence
{
    public class AntidoteLocalDataAccess : IGenericDataAccess<AntidoteData>
    {
        private const string prefsKey = "antidoteLocalData";

        public void Empty()
        {
            PlayerPrefs.DeleteKey(prefsKey);
        }

        public AntidoteData Read()
        {
            string json = PlayerPrefs.GetString(prefsKey);
            AntidoteData data;
            try
            {
                data = LitJson.JsonMapper.ToObject<AntidoteData>(json);
            }
            catch (LitJson.JsonException)
            {
                // A corrupt or outdated string reads as nothing stored, so the caller starts
                // from the defaults.
                return null;
            }
            return data;
        }

        public bool Write(AntidoteData data)
        {
            string json = LitJson.JsonMapper.ToJson(data);
            PlayerPrefs.SetString(prefsKey, json);
            // Reports success only when reading the key back returns exactly the string just
            // written.
            return PlayerPrefs.GetString(prefsKey) == json;
        }
    }
}
