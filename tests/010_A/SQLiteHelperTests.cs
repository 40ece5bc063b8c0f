using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Xml.Serialization;
using A;
using Xunit;

namespace Tests
{
    public class SQLiteHelperTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "sqlitehelper-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly SQLiteHelper db;

        public SQLiteHelperTests()
        {
            db = new SQLiteHelper(path);
            db.ExecuteNonQuery("CREATE TABLE item (id INTEGER PRIMARY KEY, name TEXT, count INTEGER)");
        }

        public void Dispose()
        {
            db.Close();
            File.Delete(path);
        }

        [Fact]
        public void QueriesAndUpdatesAFileDatabase()
        {
            Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO item (name, count) VALUES (@n, @c)",
                new SQLiteParameter("@n", "a"), new SQLiteParameter("@c", 1)));
            Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO item (name, count) VALUES (@n, @c)",
                new SQLiteParameter("@n", "b"), new SQLiteParameter("@c", 2)));
            Assert.Equal(1, db.ExecuteNonQuery("UPDATE item SET count = count + 10 WHERE name = @n", new SQLiteParameter("@n", "b")));

            using (DataTable table = db.ExecuteDataTable("SELECT name, count FROM item ORDER BY id"))
            {
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal("b", table.Rows[1].GetString("name"));
                Assert.Equal(12, table.Rows[1].GetInt("count"));
            }
            Assert.Equal(new[] { "a", "b" }, db.ExecuteStringList("SELECT name FROM item ORDER BY id").ToArray());
            Assert.True(db.DataSourceExists);
        }

        [Fact]
        public void AFailingStatementRollsTheWholeTransactionBack()
        {
            Assert.False(db.ExecuteTransaction(new[] {
                "INSERT INTO item (name, count) VALUES ('kept?', 1)",
                "INSERT INTO missing_table VALUES (1)" }));
            Assert.Equal(-1, db.ExecuteBatch(new[] {
                "INSERT INTO item (name, count) VALUES ('kept?', 1)",
                "INSERT INTO missing_table VALUES (1)" }));
            Assert.Equal(0, db.ExecuteInt("SELECT COUNT(*) FROM item"));

            Assert.True(db.ExecuteTransaction(new[] { "INSERT INTO item (name) VALUES ('x')", "INSERT INTO item (name) VALUES ('y')" }));
            Assert.Equal(2, db.ExecuteInt("SELECT COUNT(*) FROM item"));
        }

        [Fact]
        public void ANullCellReadsAsTheMarkerValues()
        {
            db.ExecuteNonQuery("INSERT INTO item (name, count) VALUES (NULL, NULL)");
            using (DataTable table = db.ExecuteDataTable("SELECT name, count FROM item"))
            {
                Assert.Equal(int.MinValue, table.Rows[0].GetInt("count"));
                Assert.Equal("none", table.Rows[0].GetString("name", "none"));
            }
            Assert.Equal(string.Empty, db.ExecuteString("SELECT name FROM item"));
        }

        public class MarkedRow
        {
            [XmlAttribute]
            public string name;
        }

        [Fact]
        public void AMemberMarkedAsXmlAttributeWithoutANameIsFilledFromItsColumn()
        {
            db.ExecuteNonQuery("INSERT INTO item (name) VALUES ('a')");
            Assert.Equal("a", Assert.Single(db.ExecuteList<MarkedRow>("SELECT name FROM item")).name);
        }
    }
}
