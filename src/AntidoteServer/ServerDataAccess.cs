using UnityEngine;
using Persistence;

namespace AntidoteServer
{
    public class ServerDataAccess : IGenericDataAccess<Persistence.LoadoutData>
	{
		private const string prefsKey = "antidoteServerLoadoutData";

        public void Empty()
        {
            PlayerPrefs.DeleteKey(prefsKey);
        }

        /// <summary>
        /// An empty, missing or unreadable key yields no stored object, so a fresh LoadoutData is
        /// returned instead.
        /// </summary>
        public Persistence.LoadoutData Read()
        {
            var jsonFromDevice = PlayerPrefs.GetString(prefsKey);
            Persistence.LoadoutData previousData = null;
            try
            {
                previousData = LitJson.JsonMapper.ToObject<Persistence.LoadoutData>(jsonFromDevice);
            }
            catch (LitJson.JsonException)
            {
                // A corrupt or outdated string is read as nothing stored.
            }
            if (previousData != null)
			{
                AntidoteAnalyticLogger.Log(AntidoteEventType.SavedLoadoutData);
				return previousData;
			}
			Debug.Log("New loadout data");

			return new Persistence.LoadoutData();
        }

        public bool Write(Persistence.LoadoutData data)
        {
            var json = LitJson.JsonMapper.ToJson(data);
            PlayerPrefs.SetString(prefsKey, json);

			// Reports success by reading the value back and comparing it with what was written.
			return (PlayerPrefs.GetString(prefsKey) == json);
        }
    }
}
