/*
 * Runs the COMM OLEDB wrapper against a local database. It checks how connection strings follow
 * the parameter set and connect type, the four FillTable forms, failures, a stored procedure call,
 * and commit and rollback. Failures return codes rather than exceptions: FillTable gives 0 on
 * success, ExecuteCommand gives a row count, and both give -1 on error, which is also logged.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using COMM;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// Against the local PostgreSQL that .ci/run starts (role, password and database toolkit).
    /// </summary>
    public class OleDbTests
    {
        static SQLServerPara Para()
        {
            var p = new SQLServerPara { ConnectType1 = "SQL Server", UserID1 = "toolkit", Password1 = "toolkit", database1 = "toolkit", SQLServer1 = "localhost" };
            LOG.SetPath(false);
            return p;
        }

        /// <summary>
        /// Each call builds a fresh object from the same parameters and sets the public sql field
        /// before any execute.
        /// </summary>
        static OLEDB Db(string sql)
        {
            var db = new OLEDB(Para());
            db.sql = sql;
            return db;
        }

        [Fact]
        public void ConnectionStringFollowsConstructorAndConnectType()
        {
            var p = new SQLServerPara { ConnectType1 = "SQL Server", ConnectType2 = "SQL Server", UserID1 = "u1", UserID2 = "u2", Password1 = "p1", Password2 = "p2", database1 = "d1", database2 = "d2", SQLServer1 = "s1", SQLServer2 = "s2" };
            // With no index, or with index 1, the first parameter set is used, and index 2 picks
            // the second. A SQL Server string includes Initial Catalog.
            Assert.Equal("Provider=SQLOLEDB.1;User ID=u1;Password=p1;Initial Catalog=d1;Data Source=s1", new OLEDB(p).GetConnectionString());
            Assert.Equal("Provider=SQLOLEDB.1;User ID=u2;Password=p2;Initial Catalog=d2;Data Source=s2", new OLEDB(p, 2).GetConnectionString());
            Assert.Equal(new OLEDB(p).GetConnectionString(), new OLEDB(p, 1).GetConnectionString());
            p.ConnectType1 = "Oracle";
            // For Oracle the string has no Initial Catalog.
            Assert.Equal("Provider=OraOLEDB.Oracle.1;User ID=u1;Password=p1;Data Source=s1", new OLEDB(p).GetConnectionString());
            p.ConnectType1 = "Sybase";
            Assert.Equal("Provider=Sybase.ASEOLEDBProvider.2;User ID=u2;Password=p2;Data Source=s2", new OLEDB(p, 1).GetConnectionString());
            // A string given to the constructor comes back unchanged.
            Assert.Equal("Data Source=x", new OLEDB("Data Source=x").GetConnectionString());
        }

        [Fact]
        public void FillTableInItsFourFormsFillsFromASelect()
        {
            // The script reports 2, the count of inserted rows.
            Assert.Equal(2, Db("DROP TABLE IF EXISTS t_fill; CREATE TABLE t_fill (id int, name varchar(10)); INSERT INTO t_fill VALUES (1, 'a'), (2, 'b')").ExecuteCommand());
            var db = Db("SELECT id, name FROM t_fill ORDER BY id");
            Assert.Equal(0, db.FillTable());
            Assert.Equal("b", db.ds.Tables[0].Rows[1]["name"]);
            var ds = new DataSet();
            ds.Tables.Add("x");
            Assert.Equal(0, db.FillTable(ds));
            Assert.Equal(2, ds.Tables[0].Rows.Count);
            // Tables[0] and Tables["x"] are the same table, and the second fill leaves 2 rows, not
            // 4.
            Assert.Equal(0, db.FillTable(ds, "x"));
            Assert.Equal(2, ds.Tables["x"].Rows.Count);
            var dt = new DataTable();
            Assert.Equal(0, db.FillTable(dt));
            Assert.Equal(1, dt.Rows[0]["id"]);
            // Filling a caller's DataSet or DataTable leaves db.ds as the no-argument fill left
            // it.
            Assert.Equal(2, db.ds.Tables[0].Rows.Count);
        }

        [Fact]
        public void BadSqlGivesMinusOneAndACommLogLine()
        {
            var db = Db("SELECT * FROM no_such_table_" + Guid.NewGuid().ToString("N"));
            Assert.Equal(-1, db.FillTable());
            Assert.Equal(-1, db.FillTable(new DataTable()));
            Assert.Equal(-1, db.ExecuteCommand());
            // The log file is the day as yyyy-MM-dd followed by COMM.LOG, in a LOG folder under
            // the startup path.
            string file = Path.Combine(Application.StartupPath, "LOG", DateTime.Today.ToString("yyyy-MM-dd") + "COMM.LOG");
            // From index 22 the text starts at table_ and carries the GUID, so it matches only
            // this test's failure.
            Assert.Contains(db.sql.Substring(22), File.ReadAllText(file));
        }

        [Fact]
        public void ExecuteStoredProcRunsAFunction()
        {
            Db("DROP TABLE IF EXISTS t_proc; CREATE TABLE t_proc (text varchar(10)); " +
               "CREATE OR REPLACE FUNCTION toolkit_add_row() RETURNS void AS $$ INSERT INTO t_proc VALUES ('proc') $$ LANGUAGE sql").ExecuteCommand();
            // A function call reports no row count (-1, as ADO.NET gives for a SELECT): its effect shows.
            var db = Db("toolkit_add_row");
            db.ExecuteStoredProc();
            db.sql = "SELECT text FROM t_proc";
            Assert.Equal(0, db.FillTable());
            Assert.Equal("proc", db.ds.Tables[0].Rows[0]["text"]);
        }

        [Fact]
        public void CommandsInATransactionAreKeptOnCommitAndDroppedOnRollback()
        {
            Db("DROP TABLE IF EXISTS t_tx; CREATE TABLE t_tx (n int)").ExecuteCommand();
            string cns = new OLEDB(Para()).GetConnectionString();
            // Objects built from a plain connection string and from parameters both carry
            // transactions.
            var tx = new OLEDB(cns);
            tx.BeginTransaction();
            tx.sql = "INSERT INTO t_tx VALUES (1), (2)";
            // true runs the command inside the open transaction.
            Assert.Equal(2, tx.ExecuteCommand(true));
            tx.Commit();
            tx.BeginTransaction();
            tx.sql = "INSERT INTO t_tx VALUES (3)";
            Assert.Equal(1, tx.ExecuteCommand(true));
            tx.Rollback();
            var db = Db("SELECT sum(n) AS s FROM t_tx");
            db.FillTable();
            // Only 1 and 2 were committed, so the sum is 3. PostgreSQL sums int as bigint, hence
            // the long.
            Assert.Equal(3L, db.ds.Tables[0].Rows[0]["s"]);
            var para = new OLEDB(Para());
            para.BeginTransaction();
            para.sql = "INSERT INTO t_tx VALUES (4)";
            Assert.Equal(1, para.ExecuteCommand(true));
            para.Commit();
            db.FillTable();
            // Refilling replaces the rows, so row 0 now holds 7 (1+2+4).
            Assert.Equal(7L, db.ds.Tables[0].Rows[0]["s"]);
        }
    }
}
