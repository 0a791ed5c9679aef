using System;

namespace Persistence
{
    /// <summary>
    /// Reads and writes one kind of data, answering through callbacks that tell success.
    /// </summary>
    public interface IGenericAsyncDataAccess<T>
    {
        void Read(Action<bool, T> callback);

        void Write(T data, Action<bool> callback);
    }
}
