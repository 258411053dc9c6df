/*
 * Stores key/value settings as text in one SQLite table, named "settings" by default. InitDataBase
 * creates or updates the table and its key index when the manager loads. SetValues writes every
 * pair as a string in one write-locked transaction, and GetStringValue reads one back under the
 * read lock. GetValue and the Inner helpers layer conversion and caller-name keys over those two.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using Dapper;
using X.CommLib.Miscellaneous;

namespace X.CommLib.DbTools
{
    public class SqliteSettingManager : SqliteDataManager
    {
        private string settingTable;

        public SqliteSettingManager(ReaderWriterLockSlim lockSlim = null) : base(lockSlim)
        {
        }

        public string SettingTable
        {
            // Null, empty or whitespace falls back to "settings". The name is read on every query,
            // so changing it after Load targets a table that InitDataBase may not have created.
            get => string.IsNullOrWhiteSpace(settingTable) ? "settings" : settingTable;
            set => settingTable = value;
        }

        protected override void InitDataBase(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            var dbtool = new SqliteDbTool();
            var table = SettingTable;
            var columns = new[]
            {
                dbtool.CreateUniqueDataColumn("settingKey", typeof(string), false),
                dbtool.CreateDataColumn("settingValue", typeof(string))
            };

            dbtool.CreateOrUpdateTable(connection, table, columns, new[] {"settingKey"}, transaction);
            // The index name is the table name plus a suffix, for example
            // "settingsSettingKeyIndex" for the default table.
            dbtool.CreateIndex(connection, $"{table}SettingKeyIndex", table, new[] {"settingKey"}, transaction);
        }

        public void SetValue(string key, object value)
        {
            var values = new Dictionary<string, object>
            {
                {key, value}
            };

            SetValues(values);
        }

        public void SetValues(IDictionary<string, object> settings)
        {
            int Execution(SQLiteConnection connection, SQLiteTransaction transaction)
            {
                var dbtool = new SqliteDbTool();
                // "insert or replace" overwrites an existing row for a key when the key column
                // carries a unique constraint.
                var updateSql = $"insert or replace into {dbtool.FormatColumnName(SettingTable)} ( settingKey, settingValue ) values ( @key, @value );";

                var settingParamers = settings.Select(setting => new { key = setting.Key, value = FormatValue(setting.Value) });

                // Dapper runs the statement once per element of the sequence and returns the total
                // rows affected; the lazy Select is enumerated here, inside the transaction.
                return connection.Execute(updateSql, settingParamers, transaction);
            }

            ExecuteConnection(Execution);
        }

        private string FormatValue(object value)
        {
            if (value is DateTime datetimeValue)
            {
                return datetimeValue.ToString("O");
            }

            // Other values go through string interpolation, so null is stored as an empty string
            // and numbers follow the current culture.
            return $"{value}";
        }

        public T GetValue<T>(string key, T defaultValue = default(T))
        {
            var value = GetStringValue(key);

            return value.Convert(defaultValue);
        }

        public string GetStringValue(string key)
        {
            string Execution(SQLiteConnection connection, SQLiteTransaction transaction)
            {
                var dbtool = new SqliteDbTool();
                var querySql = $"select settingValue from  {dbtool.FormatColumnName(SettingTable)} where settingKey = @key limit 1 ;";

                // Returns null when no row matches, and limit 1 keeps SingleOrDefault from
                // throwing.
                return connection.Query<string>(querySql, new { key }, transaction, true).SingleOrDefault();
            }

            return QueryConnection(Execution);
        }

        /// <summary>
        /// Because of CallerMemberName, a property setter that calls this without a key uses the
        /// property's name as the setting key; a property Port stores under "Port".
        /// </summary>
        protected void InnerSetValue(object value, [CallerMemberName] string key = default)
        {
            SetValue(key, value);
        }

        protected T InnerGetValue<T>(T defaultValue, [CallerMemberName] string key = default)
        {
            return GetValue(key, defaultValue);
        }
    }
}
