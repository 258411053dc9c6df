using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using X.CommLib.DbTools;
using Xunit;

namespace Tests.DbTools
{
    /// <summary>
    /// Runs against the MariaDB server that scripts/test.sh starts; RANKTRACKER_TEST_MYSQL holds its
    /// connection string.
    /// </summary>
    public class MysqlDbToolTests
    {
        private readonly MysqlDbTool _dbTool = new MysqlDbTool();

        private MySqlConnection CreateConnection()
        {
            // The environment variable overrides this default, which expects the server on port
            // 3307.
            var setting = new MySqlConnectionStringBuilder(Environment.GetEnvironmentVariable("RANKTRACKER_TEST_MYSQL")
                ?? "Server=127.0.0.1;Port=3307;Database=ranktracker_test;Uid=ranktracker;Pwd=ranktracker");
            return _dbTool.CreateConnection(setting.Server, setting.Database, setting.UserID, setting.Password, port: setting.Port);
        }

        [Fact]
        public void CreateInsertQueryAndListTables()
        {
            // An 8-hex-digit random suffix keeps runs from meeting a table a failed run left
            // behind.
            var tableName = "words_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var connection = CreateConnection())
            {
                connection.Open();
                // Checked defaults to true, so a row inserted with only Word matches "where
                // Checked = 1".
                var columns = new[]
                {
                    _dbTool.CreateAutoincrementDataColumn("Id"),
                    _dbTool.CreateUniqueDataColumn("Word", typeof(string)),
                    _dbTool.CreateDataColumn("Checked", typeof(bool), true),
                    _dbTool.CreateDataColumn("Added", typeof(DateTime), DateTime.MinValue),
                };
                try
                {
                    Assert.True(_dbTool.CreateTable(connection, tableName, columns, null));
                    // A quote and a backslash check that the value is escaped and read back
                    // unchanged.
                    _dbTool.InsertTableData(connection, tableName, new Dictionary<string, object> { { "Word", "排名'\\" } });
                    // The first row of a new table gets Id 1.
                    Assert.Equal(1, _dbTool.GetLastInsertRowId(connection));

                    Assert.Contains(tableName, _dbTool.GetUserTableNames(connection));
                    Assert.True(_dbTool.CreateIndex(connection, tableName + "_checked", tableName, new[] { "Checked", "Word" }, false));
                    Assert.True(_dbTool.UserIndexIsExist(connection, tableName + "_checked"));
                    // An existing index name gives false, even with other columns.
                    Assert.False(_dbTool.CreateIndex(connection, tableName + "_checked", tableName, new[] { "Checked" }, false));
                    Assert.Equal("排名'\\", _dbTool.ExecuteScalar<string>($"select Word from {_dbTool.FormatColumnName(tableName)} where Checked = 1;", connection));
                    // Returns the number of rows changed: one, the row with Id 1.
                    Assert.Equal(1, _dbTool.UpdateTableData(connection, tableName,
                        new Dictionary<string, object> { { "Checked", 0 } }, new Dictionary<string, object> { { "Id", 1 } }));
                    Assert.Equal(0L, _dbTool.ExecuteScalar<long>($"select count(*) from {_dbTool.FormatColumnName(tableName)} where Checked = 1;", connection));
                }
                finally
                {
                    // In finally, so the table is dropped even when an assert fails.
                    _dbTool.DeleteTalbe(connection, tableName);
                }
            }
        }

        [Fact]
        public void CreateUniqueDataColumn_GivesOnlyStringsALength()
        {
            Assert.Equal(255, _dbTool.CreateUniqueDataColumn("Word", typeof(string)).MaxLength);
            // Only strings get a length, so an int column's type is plain "int".
            Assert.Equal("int", _dbTool.GetSqlDataTypeString(_dbTool.CreateUniqueDataColumn("Rank", typeof(int))));
        }
    }
}
