/*
 * A keyed string store in which named tables map ids to text values. LocalDataService calls Init
 * and Open once. It wraps each batch in BeginTransaction and EndTransaction, and after a failure
 * it calls Close and then Open.
 */
using System.Collections.Generic;

public interface IDataConnection
{
    void Init(string path);
    void Open();
    void Close();
    void BeginTransaction();
    void EndTransaction();
    void CreateTableIfNotExist(string table);
    bool IsExist(string table, string id);
    void Insert(string table, string id, string value);
    void Update(string table, string id, string value);
    string Get(string table, string id);
    string GetOne(string table);
    Dictionary<string, string> GetAll(string table);
    void Delete(string table, string id);
    List<string> GetListTable();
    void DropTableIfExist(string table);
    void Key(string key);
}
