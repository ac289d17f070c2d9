using System;

public interface IDataService
{
    /// <summary>
    /// Creates the type's table if missing; must be called before the type is read or written.
    /// </summary>
    void Register<T>(DataCacheType cacheType) where T : Model;

    /// <summary>
    /// Null when no model with this id is stored.
    /// </summary>
    T Get<T>(string id) where T : Model;

    void ExecuteDataBatch(DataBatch dataBatch, Action onSuccess);
}
