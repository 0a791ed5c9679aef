/*
 * Copies a Saveable between a local synchronous store and a remote asynchronous one: UseLocal
 * pushes the locally read data to the remote, and UseRemote pulls remote data and writes it
 * locally. Either way the outcome arrives as OnSynchronizationSuccess or OnSynchronizationFailed,
 * possibly before the call returns, as with AntidoteServerDataAccess.
 */
using Persistence;
using UnityEngine;

namespace Persistence
{
    public class Synchronizer<Data> where Data : Saveable
    {
        public delegate void SynchronizationFailedEventHandler();
        public event SynchronizationFailedEventHandler OnSynchronizationFailed = () => {} ;
        public delegate void SynchronizationSuccessEventHandler();
        public event SynchronizationSuccessEventHandler OnSynchronizationSuccess = () => { };

        private IGenericDataAccess<Data> localDataAccess;
        private IGenericAsyncDataAccess<Data> remoteDataAccess;

        public Synchronizer(IGenericDataAccess<Data> local, IGenericAsyncDataAccess<Data> remote)
        {
            localDataAccess = local;
            remoteDataAccess = remote;
        }

        public void UseLocal()
        {
            Data localData = localDataAccess.Read();
            remoteDataAccess.Write(localData, WriteRemoteComplete);
        }

        public void UseRemote()
        {
            remoteDataAccess.Read(ReadRemoteComplete);
        }

        private void WriteRemoteComplete(bool status)
        {
            if (status)
            {
                OnSynchronizationSuccess();
            }
            else
            {
                OnSynchronizationFailed();
            }
        }

        private void ReadRemoteComplete(bool status, Data data)
        {
            // The && skips the local write when the remote read failed; success needs both the
            // remote status and a confirmed local write. Only the stored data changes, not any
            // object already in memory.
            if (status && localDataAccess.Write(data))
            {
                OnSynchronizationSuccess();
            }
            else
            {
                OnSynchronizationFailed();
            }
        }
    }
}
