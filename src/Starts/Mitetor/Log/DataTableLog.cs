/*
 * Dumps every table of a DataSet, or a single DataTable, to its own CSV file under a configured
 * path prefix. Calls below the configured minimum level are skipped. Each file is overwritten on
 * every write and holds three parts: a row of column names, a row of column types, then one row
 * per data row. Writers of the same file are serialized by a named mutex built from its path.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Threading;

namespace Starts.Mitetor.Log
{
	public class DataTableLog
	{
		private const string LEVEL_DETAIL = "detail";
		private const string LEVEL_INFORMATION = "information";
		private const string LEVEL_WARNING = "warning";
		private const string LEVEL_ERROR = "error";

		// DataTable 로그의 설정
		public string FilePath
		{
			get{return filePath;}
		}
		public int MinLevel
		{
			get{return minLevel;}
		}
		
		// DataTable 로그의 설정
		private string filePath = null;
		private int minLevel = 0;

		public DataTableLog()
		{
			filePath = System.Configuration.ConfigurationSettings.AppSettings["DataTableLogFilePath"];
			minLevel = GetLevelFromName(System.Configuration.ConfigurationSettings.AppSettings["DataTableLogMinLevel"]);
		}

		/// <summary>
		/// Known names match case-insensitively to 10, 20, 30 or 40. Any other text must parse as
		/// an integer, so "25" gives 25. Otherwise the parse exception propagates.
		/// </summary>
		protected int GetLevelFromName(string name)
		{
			string value = name.ToLower();
			if (value.Equals(LEVEL_DETAIL)) return (int)LogType.Detail;
			else if (value.Equals(LEVEL_INFORMATION)) return (int)LogType.Infomation;
			else if (value.Equals(LEVEL_WARNING)) return (int)LogType.Warning;
			else if (value.Equals(LEVEL_ERROR)) return (int)LogType.Error;
			else 
			{
				try
				{
					return int.Parse(name);
				}
				catch(Exception ex)
				{
					throw ex;
				}
			}
		}

		public void Write(LogType type, string className, string dsName, DataSet ds)
		{
			// Each table is written as dsName.TableName, e.g. "Orders" with table "Lines" becomes
			// "Orders.Lines.csv".
			if ((int)type < this.MinLevel) return;
			for(int i = 0; i < ds.Tables.Count; i++)
			{
				DataTable dt = ds.Tables[i];
				Write(type, className, dsName + "." + dt.TableName, dt);			
			}
		}

		public void Write(LogType type, string className, string dtName, DataTable dt)
		{
			if ((int)type < this.MinLevel) return;
			try
			{
				// filePath is prefixed with no separator added, so the configured value must end
				// with one.
				string fileName = filePath+dtName+".csv";
				// Backslashes become underscores so the full path can serve as a mutex name shared
				// by every writer of this file.
				Mutex mutex = new Mutex(false, fileName.Replace('\\', '_'));
				mutex.WaitOne();
				try
				{
					using(StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
					{
						writer.AutoFlush = true;
						StringBuilder sb = new StringBuilder();
						int i;
						// 칼럼명을 출력한다.
						for(i = 0; i < dt.Columns.Count; i++)
	                        sb.Append(dt.Columns[i].ColumnName + ",");
						// Drops the trailing comma. A table with no columns yields an empty line.
						if (sb.Length > 0) sb.Remove(sb.Length-1, 1);
						writer.WriteLine(sb.ToString());
						sb.Length = 0;

						// 칼럼의 타입을 출력한다.
						for(int j = 0; j < dt.Columns.Count; j++)
							sb.Append(dt.Columns[j].DataType + ",");
						if (sb.Length > 0) sb.Remove(sb.Length-1, 1);
						writer.WriteLine(sb.ToString());
					
						// 컬럼의 값을 출력한다.
						for(int j = 0; j < dt.Rows.Count; j++)
						{
							sb.Length = 0;
	                        DataRow dr = dt.Rows[j];
							for(i = 0; i < dt.Columns.Count; i++)
							{
								try
								{
									// DBNull is written as <DBNULL> and DateTime as yyyyMMddHHmmss,
									// e.g. 20240105093000. A value that fails to convert becomes
									// <CASTERROR> without stopping the row.
									if (dr[i] == DBNull.Value) sb.Append("<DBNULL>");
									else if (dr[i].GetType() == typeof(DateTime)) sb.Append(((DateTime)dr[i]).ToString("yyyyMMddHHmmss"));
									else sb.Append(dr[i].ToString());
								}
								catch
								{
									sb.Append("<CASTERROR>");
								}

								sb.Append(",");
							}
							if (sb.Length > 0) sb.Remove(sb.Length-1, 1);
							writer.WriteLine(sb.ToString());
						}
					}
				}
				finally
				{
					mutex.ReleaseMutex();
					mutex.Close();
				}
			} 
			catch(Exception) {}
		}
	}
}
