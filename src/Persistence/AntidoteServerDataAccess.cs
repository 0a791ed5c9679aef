/*
 * Answers every read and write at once through the callback with a failure status, and a read also
 * passes null data.
 */
using System;
using UnityEngine;

namespace Persistence
{
    public class AntidoteServerDataAccess : IGenericAsyncDataAccess<AntidoteData>
    {
        public void Read(Action<bool, AntidoteData> callback)
        {
            callback(false, null);
        }

        public void Write(AntidoteData data, Action<bool> callback)
        {
            callback(false);
        }
    }
}
