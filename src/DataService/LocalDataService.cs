/*
 * Stores each model as JSON text in a local file and applies a batch of changes as one
 * transaction. Register must run for a type before Get or a batch touches it, because both look
 * the type up in _modelInfos and a missing entry throws. A Memory type is loaded whole when it is
 * registered, and its cache entries change only after a batch commits. Other types deserialize a
 * fresh object from the file on every Get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataService.Internal;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps each model type in a table named after the type, one JSON text per Id, in one file under
/// Application.persistentDataPath.
/// </summary>
public class LocalDataService : Service<LocalDataService>, IDataService
{
    private const string FileName = "data.db";

    private IDataConnection _connection = new DataConnection();
    private Dictionary<Type, ModelInfo> _modelInfos = new Dictionary<Type, ModelInfo>();

    public LocalDataService()
    {
        // The file path is fixed when the instance is first used, so
        // Application.persistentDataPath must be set before then.
        _connection.Init(Path.Combine(Application.persistentDataPath, FileName));
        _connection.Open();
    }

    public void Register<T>(DataCacheType cacheType) where T : Model
    {
        ModelInfo modelInfo = new ModelInfo { ModelType = typeof(T), CacheType = cacheType };
        _connection.CreateTableIfNotExist(typeof(T).Name);
        if (cacheType == DataCacheType.Memory)
        {
            foreach (var item in _connection.GetAll(typeof(T).Name))
            {
                // One cache entry is created per stored row, keyed by its id.
                modelInfo.Cache[item.Key] = JsonConvert.DeserializeObject<T>(item.Value);
            }
        }
        // Registering a type again replaces its info and, for Memory, reloads the cache from the
        // file.
        _modelInfos[typeof(T)] = modelInfo;
    }

    public T Get<T>(string id) where T : Model
    {
        ModelInfo modelInfo = _modelInfos[typeof(T)];
        if (modelInfo.CacheType == DataCacheType.Memory)
        {
            Model model;
            // A missing id leaves model null, so null is returned. A found entry is the cached
            // object itself, so changes made to it are seen by later Gets even before any put.
            modelInfo.Cache.TryGetValue(id, out model);
            return (T)model;
        }

        string value = _connection.Get(typeof(T).Name, id);
        // A null or empty stored value counts as no model.
        return string.IsNullOrEmpty(value) ? null : JsonConvert.DeserializeObject<T>(value);
    }

    /// <summary>
    /// On a failure the connection is closed and reopened, which rolls the transaction back; no
    /// callback runs then.
    /// </summary>
    public void ExecuteDataBatch(DataBatch dataBatch, Action onSuccess)
    {
        DataAction current = null;
        try
        {
            _connection.BeginTransaction();
            foreach (DataAction action in dataBatch.ActionQueue)
            {
                // current names the failing action for the log. It is cleared before
                // EndTransaction, so a failed commit is logged as the transaction.
                current = action;
                Execute(action);
            }
            current = null;
            _connection.EndTransaction();
        }
        catch (Exception e)
        {
            LogError(new ErrorInfo { DataAction = current, Exception = e });
            // No cache has been touched yet, so Memory types still match the file after the
            // rollback.
            _connection.Close();
            _connection.Open();
            return;
        }

        // Caches and callbacks change only after the commit, in batch order, with each action's
        // callback running before the batch's onSuccess.
        foreach (DataAction action in dataBatch.ActionQueue)
        {
            UpdateCache(action);
            action.OnSuccess.Execute();
        }
        onSuccess.Execute();
    }

    private void Execute(DataAction action)
    {
        string table = _modelInfos[action.Type].ModelType.Name;
        if (action.ActionType == DataActionType.Put)
        {
            string value = JsonConvert.SerializeObject(action.Data);
            // A put inserts or updates: the existence check chooses Insert or Update, and the
            // choice is kept on the action as IsPutNew.
            action.IsPutNew = !_connection.IsExist(table, action.Id);
            if (action.IsPutNew)
                _connection.Insert(table, action.Id, value);
            else
                _connection.Update(table, action.Id, value);
        }
        else
        {
            _connection.Delete(table, action.Id);
        }
    }

    private static void LogError(ErrorInfo errorInfo)
    {
        DataAction action = errorInfo.DataAction;
        // Example: a failing put of UserInfo with id User is logged as "Put UserInfo User"; with
        // no current action, the text is "transaction".
        string at = action == null ? "transaction" : action.ActionType + " " + action.Type.Name + " " + action.Id;
        Debug.LogError("Data batch failed at " + at + ": " + errorInfo.Exception);
    }

    private void UpdateCache(DataAction action)
    {
        ModelInfo modelInfo = _modelInfos[action.Type];
        if (modelInfo.CacheType != DataCacheType.Memory)
            return;
        if (action.ActionType == DataActionType.Put)
            modelInfo.Cache[action.Id] = (Model)action.Data;
        else
            modelInfo.Cache.Remove(action.Id);
    }
}
