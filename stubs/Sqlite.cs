// Stand-in for the Unity SqliteDatabase plugin: runs SQL on a SQLite3 Multiple Ciphers file through Microsoft.Data.Sqlite.
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

public class DataTable
{
    public List<string> Columns { get; } = new List<string>();
    public List<DataRow> Rows { get; } = new List<DataRow>();
}

public class DataRow
{
    readonly Dictionary<string, object> _values = new Dictionary<string, object>();

    public object this[string column]
    {
        get { object value; return _values.TryGetValue(column, out value) ? value : null; }
        internal set { _values[column] = value; }
    }
}

public class SqliteDatabase
{
    readonly string _path;
    string _key = string.Empty;
    SqliteConnection _connection;

    static SqliteDatabase()
    {
        SQLitePCL.Batteries_V2.Init();
    }

    public SqliteDatabase(string path)
    {
        _path = path;
    }

    public void Open()
    {
        // The provider sends Password as a quoted PRAGMA key right after opening.
        var builder = new SqliteConnectionStringBuilder { DataSource = _path, Pooling = false, Password = _key };
        _connection = new SqliteConnection(builder.ToString());
        _connection.Open();
    }

    public void Close()
    {
        if (_connection != null)
        {
            _connection.Dispose();
            _connection = null;
        }
    }

    /// <summary>
    /// Sets the encryption key; an open connection is reopened with it.
    /// </summary>
    public void Key(string key)
    {
        _key = key ?? string.Empty;
        if (_connection != null)
        {
            Close();
            Open();
        }
    }

    public void ExecuteNonQuery(string query)
    {
        using (SqliteCommand command = new SqliteCommand(query, _connection))
        {
            command.ExecuteNonQuery();
        }
    }

    public DataTable ExecuteQuery(string query)
    {
        DataTable table = new DataTable();
        using (SqliteCommand command = new SqliteCommand(query, _connection))
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                table.Columns.Add(reader.GetName(i));
            }
            while (reader.Read())
            {
                DataRow row = new DataRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    object value = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    // Integers come back as int, as the plugin did; ones too big for int stay long.
                    row[table.Columns[i]] = value is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : value;
                }
                table.Rows.Add(row);
            }
        }
        return table;
    }
}
