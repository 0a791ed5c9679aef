namespace Persistence
{
    /// <summary>
    /// Reads and writes one kind of data at once. Empty deletes what is stored.
    /// </summary>
    public interface IGenericDataAccess<T>
    {
        T Read();

        bool Write(T data);

        void Empty();
    }
}
