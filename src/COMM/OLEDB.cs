/*
 * Runs SQL text against SQL Server, Oracle or Sybase through OLE DB, either filling DataTables or
 * executing statements. SQLServerPara carries two sets of connection settings, and an OLEDB
 * instance builds its connection string from one of them or takes a string directly. The caller
 * assigns the public sql field and then calls FillTable, ExecuteCommand or ExecuteStoredProc. Each
 * of these opens the shared connection, runs the command and closes the connection again. Failures
 * are logged or swallowed and reported as -1, except inside a transaction: there BeginTransaction
 * opens a second connection, and ExecuteCommand(true) runs on it until Commit or Rollback.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace COMM
{
    /// <summary>
    /// 数据源参数
    /// </summary>
    public class SQLServerPara
    {
        /// <summary>
        /// Fields ending in 1 describe the first database and those ending in 2 the second; a
        /// ConnectType must be exactly "SQL Server", "Oracle" or "Sybase" to be recognised.
        /// </summary>
        public string ConnectType1;
        public string ConnectType2;
        public string UserID1;
        public string UserID2;
        public string Password1;
        public string Password2;
        public string database1;
        public string database2;
        public string SQLServer1;
        public string SQLServer2;
        /// <summary>
        /// Creating settings also turns logging on and points it at the web application's folder,
        /// so the LOG class affects every OLEDB built from these settings.
        /// </summary>
        public SQLServerPara()
        {
            LOG.Set_debug("1");
            LOG.SetPath(true);
        }
    } 
    /// <summary>
    /// 对各数据库可用的数据访问帮助类
    /// </summary>
    public class OLEDB
    {
        #region 变量定义
        /// <summary>
        /// Starts with a single table named "t", which the parameterless FillTable fills.
        /// </summary>
        public DataSet ds;
        /// <summary>
        /// SQL text that the next Fill or Execute call sends; it must be set before each call.
        /// </summary>
        public string  sql;
        private OleDbDataAdapter oleDbDataAdapter1;
        private OleDbConnection  oleDbConnection1;
        private OleDbCommand     oleDbCommand1;
        /// <summary>
        /// Set only by BeginTransaction; Commit or Rollback without it throws
        /// NullReferenceException.
        /// </summary>
        private OleDbTransaction myTrans;
        /// <summary>
        /// Separate from oleDbConnection1 so that a transaction can stay open while the per-call
        /// open and close on the main connection goes on.
        /// </summary>
        private OleDbConnection  conn;
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public OLEDB(SQLServerPara p)
        {
            //初始化dataset
            ds = new DataSet();
            ds.Tables.Add("t");
            //初始化对象
            oleDbDataAdapter1 = new OleDbDataAdapter();
            oleDbConnection1 = new OleDbConnection();
            oleDbCommand1 = new OleDbCommand();
            oleDbCommand1.Connection = oleDbConnection1;
            // An unrecognised or null type leaves the connection string empty, so every later Open
            // fails and the Fill and Execute methods return -1.
            switch(p.ConnectType1)
            {
                case "SQL Server":
                    oleDbConnection1.ConnectionString = "Provider=SQLOLEDB.1;User ID="+ p.UserID1
                        +";Password="+ p.Password1 +";Initial Catalog="+ p.database1 +";Data Source="+ p.SQLServer1 +"";
                    break;
                case "Oracle":
                    oleDbConnection1.ConnectionString = "Provider=OraOLEDB.Oracle.1;User ID="+ p.UserID1
                        +";Password="+ p.Password1 +";Data Source="+ p.SQLServer1 +"";
                    break;
                // The Sybase case takes user, password and server from the second set of fields
                // even here.
                case "Sybase":
                    oleDbConnection1.ConnectionString = "Provider=Sybase.ASEOLEDBProvider.2;User ID="+ p.UserID2
                        +";Password="+ p.Password2 +";Data Source="+ p.SQLServer2 +"";
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="x">1--当前端本地库，2--当前端远方库</param>
        public OLEDB(SQLServerPara p,int x)
        {
            //初始化dataset
            ds = new DataSet();
            ds.Tables.Add("t");
            //初始化对象
            oleDbDataAdapter1 = new OleDbDataAdapter();
            oleDbConnection1 = new OleDbConnection();
            oleDbCommand1 = new OleDbCommand();
            oleDbCommand1.Connection = oleDbConnection1;
            // Any x other than 1, including 0, selects the second set of settings.
            if(x==1)
            {
                switch(p.ConnectType1)
                {
                    case "SQL Server":
                        oleDbConnection1.ConnectionString = "Provider=SQLOLEDB.1;User ID="+ p.UserID1
                            +";Password="+ p.Password1 +";Initial Catalog="+ p.database1 +";Data Source="+ p.SQLServer1 +"";
                        break;
                    case "Oracle":
                        oleDbConnection1.ConnectionString = "Provider=OraOLEDB.Oracle.1;User ID="+ p.UserID1
                            +";Password="+ p.Password1 +";Data Source="+ p.SQLServer1 +"";
                        break;
                    case "Sybase":
                        oleDbConnection1.ConnectionString = "Provider=Sybase.ASEOLEDBProvider.2;User ID="+ p.UserID2
                            +";Password="+ p.Password2 +";Data Source="+ p.SQLServer2 +"";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch(p.ConnectType2)
                {
                    case "SQL Server":
                        oleDbConnection1.ConnectionString = "Provider=SQLOLEDB.1;User ID="+ p.UserID2
                            +";Password="+ p.Password2 +";Initial Catalog="+ p.database2 +";Data Source="+ p.SQLServer2 +"";
                        break;
                    case "Oracle":
                        oleDbConnection1.ConnectionString = "Provider=OraOLEDB.Oracle.1;User ID="+ p.UserID2
                            +";Password="+ p.Password2 +";Data Source="+ p.SQLServer2 +"";
                        break;
                    case "Sybase":
                        oleDbConnection1.ConnectionString = "Provider=Sybase.ASEOLEDBProvider.2;User ID="+ p.UserID2
                            +";Password="+ p.Password2 +";Data Source="+ p.SQLServer2 +"";
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Only this constructor fills conn at once; the others leave it null until
        /// BeginTransaction creates it.
        /// </summary>
        public OLEDB(string cns)
        {
            //初始化dataset
            ds = new DataSet();
            ds.Tables.Add("t");
            // oleDbDataAdapter1
            oleDbDataAdapter1 = new OleDbDataAdapter();
            // oleDbConnection1
            oleDbConnection1 = new OleDbConnection();
            // oleDbCommand1
            oleDbCommand1 = new OleDbCommand();
            oleDbCommand1.Connection = oleDbConnection1;
            oleDbConnection1.ConnectionString = cns;
            conn = new OleDbConnection();
            conn.ConnectionString = cns;
        }
        #endregion
        #region 取出数据库连接串
        public string GetConnectionString()
        {
            return oleDbConnection1.ConnectionString;
        }
        #endregion
        #region 用数据库数据填表
        /// <summary>
        /// Returns 0 once ds's first table holds the query result, or -1 after logging the
        /// exception.
        /// </summary>
        public int FillTable()
        {
            int r = 0;
            int rstate = 0;
            try
            {
                bool open = false;
                // Tries to open up to three times and logs each failed attempt; when all three
                // fail, execution still continues and the error surfaces in the steps below.
                for (int i = 0; i < 3 && open == false; i++)
                {
                    try
                    {
                        oleDbConnection1.Open();
                        open = true;
                    }
                    catch (System.Exception ex)
                    {
                        LOG.Add("COMM", "FillTable", "oleDbConnection1.Open (); " +ex.Message);
                        open = false;
                    }
                }
                // rstate counts completed steps so the log shows where it stopped: 1 after the
                // open loop, 2 after setting the text, 3 after binding the adapter, 4 after Reset
                // and 5 after Fill. A Fill failure therefore logs "4" followed by the message.
                rstate++;
                oleDbCommand1.CommandText = sql;
                rstate++;
                oleDbDataAdapter1.SelectCommand = oleDbCommand1;
                rstate++;
                // Reset drops the old rows and columns, so the table takes the new query's schema
                // instead of mixing it with the previous one.
                ds.Tables[0].Reset();
                rstate++;
                oleDbDataAdapter1.Fill(ds.Tables[0]);
                rstate++;
                r = 0;
                rstate++;
            }
            catch (Exception ex)
            {
                r = -1;
                LOG.Add("COMM", "FillTable", rstate + " " +ex.Message);
            }
            // Closing sits in its own try so a failing close cannot change the result already
            // decided.
            try
            {
                oleDbConnection1.Close();
            }
            catch
            { }
            return r;
        }
        /// <summary>
        /// 取数据集
        /// </summary>
        /// <param name="数据集"></param>
        /// <returns></returns>
        public int FillTable(DataSet 数据集)
        {
            int r = 0;
            try
            {
                oleDbConnection1.Open();
                oleDbCommand1.CommandText = sql;
                oleDbDataAdapter1.SelectCommand = oleDbCommand1;
                数据集.Tables[0].Reset();
                oleDbDataAdapter1.Fill(数据集.Tables[0]);
                r = 0;
            }
            catch (Exception ex)
            {
                r = -1;
                LOG.Add("COMM", "FillTable", ex.Message);
            }
            try
            {
                oleDbConnection1.Close();
            }
            catch
            { }
            return r;
        }
        public int FillTable(DataSet 数据集,string 表名)
        {
            int r = 0;
            try
            {
                oleDbConnection1.Open();
                oleDbCommand1.CommandText = sql;
                oleDbDataAdapter1.SelectCommand = oleDbCommand1;
                // A table name that is not in the DataSet yields null from the indexer, so Reset
                // throws and the method returns -1.
                数据集.Tables[表名].Reset();
                oleDbDataAdapter1.Fill(数据集.Tables[表名]);
                r = 0;
            }
            catch (Exception ex)
            {
                r = -1;
                LOG.Add("COMM", "FillTable", ex.Message);
            }
            try
            {
                oleDbConnection1.Close();
            }
            catch
            { }
            return r;
        }
        /// <summary>
        /// 取一个DataTable
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public int FillTable(DataTable dt)
        {
            int r = 0;
            try
            {
                oleDbConnection1.Open();
                oleDbCommand1.CommandText = sql;
                oleDbDataAdapter1.SelectCommand = oleDbCommand1;
                // A null dt also ends in the catch and returns -1.
                dt.Reset();
                oleDbDataAdapter1.Fill(dt);
                r = 0;
            }
            catch (Exception ex)
            {
                r = -1;
                LOG.Add("COMM", "FillTable", ex.Message);
            }
            try
            {
                oleDbConnection1.Close();
            }
            catch
            { }
            return r;
        }
        #endregion
        #region 事务处理
        public void BeginTransaction()
        {
            // conn is created lazily from the main connection string and stays open after Commit
            // or Rollback, so later transactions reuse it.
            if (conn == null) { conn = new OleDbConnection(); conn.ConnectionString = oleDbConnection1.ConnectionString; }
            if (conn.State != ConnectionState.Open) conn.Open();
            myTrans = conn.BeginTransaction();
        }
        public void Commit()
        {
            // Must follow BeginTransaction; commits every ExecuteCommand(true) run since then.
            myTrans.Commit();
        }
        public void Rollback()
        {
            myTrans.Rollback();
        }
        #endregion
        #region 执行命令
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <returns></returns>
        public int ExecuteCommand()
        {
            int r = 0;
            try
            {
                // Runs on oleDbConnection1, outside any transaction. The result is
                // ExecuteNonQuery's affected row count, and every exception becomes -1 rather than
                // being thrown.
                oleDbCommand1.CommandText = sql;
                oleDbCommand1.Connection.Open();
                r = oleDbCommand1.ExecuteNonQuery();
            }
            catch
            {
                r = -1;
            }
            try
            {
                oleDbConnection1.Close();
            }
            catch
            { }
            return r;
        }
        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <returns></returns>
        public int ExecuteStoredProc()
        {
            int r = 0;
            try
            {
                oleDbCommand1.CommandText = sql;
                // The connection must not be open already from elsewhere, since Open on an open
                // connection throws and the result is -1.
                oleDbCommand1.CommandType = CommandType.StoredProcedure;
                oleDbCommand1.Connection.Open();
                r = oleDbCommand1.ExecuteNonQuery();
            }
            catch
            {
                r = -1;
            }
            try
            {
                // Restores Text so that later FillTable and ExecuteCommand calls send sql as plain
                // SQL again rather than as a procedure name.
                oleDbCommand1.CommandType = CommandType.Text;
                oleDbConnection1.Close();
            }
            catch
            { }
            return r;
        }
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="transaction">是否使用事务处理</param>
        /// <returns></returns>
        public int ExecuteCommand(bool transaction)
        {
            int r;
            if (transaction)
            {
                // Needs BeginTransaction first so that conn is open and myTrans belongs to it;
                // unlike the plain path, errors here are thrown back to the caller.
                OleDbCommand myoleDbCmd = new OleDbCommand(this.sql,this.conn,this.myTrans);
                try
                {
                    r = myoleDbCmd.ExecuteNonQuery();
                }
                catch(Exception e)
                {
                    r = -1;
                    throw e;
                }
            }
            else
            {
                try
                {
                    r = this.ExecuteCommand();
                }
                catch(Exception e)
                {
                    r = -1;
                    throw e;
                }
            }
            return r;
        }
        #endregion
        #region 各种操作
        /// <summary>
        /// Adds a named table to ds, which FillTable(DataSet, string) can then target by that name.
        /// </summary>
        private void AddTable(string 表名)
        {
            ds.Tables.Add(表名);
        }
        private void 结束()
        {
            // After this, any Fill or Execute call on the instance throws NullReferenceException,
            // since the shared objects are gone.
            ds = null;
            oleDbDataAdapter1 = null;
            oleDbConnection1 = null;
            oleDbCommand1 = null;
        }
        private void 存储过程()
        {
            oleDbCommand1.Parameters.Add("",OleDbType.VarChar,10,"");
        }
        #endregion
    }
}
