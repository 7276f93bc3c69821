/*
 * Each test creates a fresh SQLite file under the temp folder, runs its setup statements, and then
 * checks the Config and DatabaseHelper helpers against it. The tests cover listing tables, LIKE
 * parameters, errors that reach the caller, and rollback of failed batches.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using DataAccess;
using Xunit;
using 资源搜索;

public class DatabaseTests
{
    private static string NewDatabase(params string[] statements)
    {
        // This writes static Config state, so tests that run at the same time could swap
        // databases; the returned DataSourceNews is read after it is set.
        Config.DatabaseNews = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
        Config.CreateDB(Config.DatabaseNews);
        foreach (string sql in statements)
            DatabaseHelper.ExecuteCommand(sql, Config.DataSourceNews);
        return Config.DataSourceNews;
    }

    [Fact]
    public void CreatedDatabaseOpensThroughDataSourceNewsAndListsItsTables()
    {
        string db = NewDatabase("CREATE TABLE IF NOT EXISTS IMDBIG (NAME text)");

        // GetSchema's rows are matched on their TABLE_NAME column.
        Assert.Contains(Config.GetSchema(db).Rows.Cast<DataRow>(), row => (string)row["TABLE_NAME"] == "IMDBIG");
    }

    [Fact]
    public void LikeParameterGivesBackOnlyTheMatchingRows()
    {
        string db = NewDatabase("CREATE TABLE IMDBIG (NAME text)", "INSERT INTO IMDBIG VALUES ('Big Movie'), ('Small Movie'), ('Big Song')");

        DataTable table = DatabaseHelper.ExecuteDataTable("SELECT NAME FROM IMDBIG WHERE NAME LIKE @key", db, new SQLiteParameter("@key", "%Movie%"));

        // There is no ORDER BY, so the sequence comparison expects rows back in insertion order.
        Assert.Equal(new[] { "Big Movie", "Small Movie" }, table.Rows.Cast<DataRow>().Select(row => (string)row[0]));
    }

    [Fact]
    public void FailedCommandsReachTheCaller()
    {
        // 每次尝试先记一行，再因主键冲突失败
        string db = NewDatabase("CREATE TABLE TRIES (N integer)", "CREATE TABLE U (K integer PRIMARY KEY)", "INSERT INTO U VALUES (1)");

        Assert.Throws<SQLiteException>(() => DatabaseHelper.ExecuteWithRetry("INSERT INTO TRIES VALUES (1); INSERT INTO U VALUES (1);", db, 4));
        // Four rows means all four attempts ran and each kept its first insert despite the
        // failure.
        Assert.Equal(4L, DatabaseHelper.ExecuteScalar("SELECT COUNT(*) FROM TRIES", db));

        // ExecuteScript takes no connection argument and uses this static value.
        DatabaseHelper.ConnectionString = db;
        Assert.Throws<SQLiteException>(() => DatabaseHelper.ExecuteScript("INSERT INTO U VALUES (1)"));
    }

    [Fact]
    public void TransactionsKeepNothingWhenOneStatementFails()
    {
        string db = NewDatabase("CREATE TABLE U (K integer PRIMARY KEY)");
        var statements = new List<KeyValuePair<string, SQLiteParameter[]>>
        {
            new KeyValuePair<string, SQLiteParameter[]>("INSERT INTO U VALUES (@k)", new[] { new SQLiteParameter("@k", 1) }),
            new KeyValuePair<string, SQLiteParameter[]>("INSERT INTO U VALUES (1)", null)
        };

        Assert.Throws<SQLiteException>(() => DatabaseHelper.ExecuteTransaction(statements, db));
        Assert.Throws<SQLiteException>(() => Config.ExecuteNonQueryBatch(statements, db));
        // Zero rows proves that the parameterised insert of 1 was undone by both helpers.
        Assert.Equal(0L, Config.ExecuteScalar("SELECT COUNT(*) FROM U", db));
    }
}
