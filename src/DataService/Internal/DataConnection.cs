/*
 * Stores string values under string ids in SQLite, with one two-column table per name: Id, the
 * primary key, and Value. Init must create the connection before Open or any query runs. Ids and
 * values are quoted with single quotes doubled, while table names go into the SQL as given. Reads
 * return an empty string when no row exists. Transactions are opened and closed with plain BEGIN
 * and END statements.
 */
using System.Collections.Generic;

namespace DataService.Internal
{
    public class DataConnection : IDataConnection
    {
        SqliteDatabase connection;

        public DataConnection()
        {
        }

        public void Init(string path)
        {
            connection = new SqliteDatabase(path);
        }

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }

        public void BeginTransaction()
        {
            ExecuteNoneQuery("BEGIN TRANSACTION");
        }

        public void EndTransaction()
        {
            // In SQLite, END TRANSACTION commits the changes made since BEGIN.
            ExecuteNoneQuery("END TRANSACTION");
        }

        public void CreateTableIfNotExist(string table)
        {
            // Because Id is the primary key, inserting an id that already exists fails, so callers
            // check IsExist before choosing Insert or Update.
            ExecuteNoneQuery(
                "CREATE TABLE IF NOT EXISTS " + table +
                " (Id TEXT NOT NULL, " +
                "Value TEXT, " +
                "PRIMARY KEY(Id))");
        }

        public bool IsExist(string table, string id)
        {
            DataTable dataTable = connection.ExecuteQuery("SELECT count(*) FROM " + table + " WHERE Id = '" + Escape(id) + "'");
            // count(*) yields a single row, and its only column holds the number of matches.
            string columnName = dataTable.Columns[0];
            int count = (int)dataTable.Rows[0][columnName];

            return count > 0;
        }

        public void Insert(string table, string id, string value)
        {
            ExecuteNoneQuery("INSERT INTO " + table + " VALUES ('" + Escape(id) + "', '" + Escape(value) + "')");
        }

        public void Update(string table, string id, string value)
        {
            ExecuteNoneQuery("UPDATE " + table + " SET Value = '" + Escape(value) + "' WHERE Id = '" + Escape(id) + "'");
        }

        public string Get(string table, string id)
        {
            Dictionary<string, string> dict = ExecuteSelect("SELECT * FROM " + table + " WHERE Id = '" + Escape(id) + "'");
            // With no matching row the dictionary is empty, so the result is an empty string.
            if (dict.ContainsKey(id))
            {
                return dict[id];
            }

            return string.Empty;
        }

        public string GetOne(string table)
        {
            // The query has no ORDER BY, so SQLite does not fix which row comes back.
            var dict = ExecuteSelect("SELECT * FROM " + table + " LIMIT 1");
            foreach (var item in dict)
            {
                return item.Value;
            }

            return string.Empty;
        }

        public Dictionary<string, string> GetAll(string table)
        {
            return ExecuteSelect("SELECT * FROM " + table);
        }

        public void Delete(string table, string id)
        {
            ExecuteNoneQuery("DELETE FROM " + table + " WHERE Id = '" + Escape(id) + "'");
        }

        static string Escape(string value)
        {
            // For example, it's becomes it''s; a null passes through and concatenates as an empty
            // string, giving Id = ''.
            return value == null ? value : value.Replace("'", "''");
        }

        Dictionary<string, string> ExecuteSelect(string query)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            DataTable dt = connection.ExecuteQuery(query);

            foreach (DataRow row in dt.Rows)
            {
                string key = (string)row["Id"];
                string value = (string)row["Value"];

                // Ids are unique by the primary key, so each row adds a new entry.
                dict[key] = value;
            }

            return dict;
        }

        void ExecuteNoneQuery(string query)
        {
            connection.ExecuteNonQuery(query);
        }

        public List<string> GetListTable()
        {
            List<string> list = new List<string>();

            // Reads the names of all tables, including any SQLite creates itself.
            DataTable dt = connection.ExecuteQuery("SELECT name FROM sqlite_master WHERE type = 'table'");

            foreach (DataRow row in dt.Rows)
            {
                list.Add((string)row["name"]);
            }

            return list;
        }

        public void DropTableIfExist(string table)
        {
            ExecuteNoneQuery("DROP TABLE IF EXISTS " + table);
        }

        /// <summary>
        /// Forwards the key unchanged to the underlying database connection.
        /// </summary>
        public void Key(string key)
        {
            connection.Key(key);
        }
    }
}
