/*
 * Writes timestamped debug lines to a daily log file, optionally one per caller-supplied thread
 * tag, and deletes old files as it writes. Logging stays off while the debug flag is "0", its
 * initial value, so Set_debug must enable it; SetPath chooses the folder. Each Add stores today's
 * path and the path from recday days earlier in thread-static fields, which _Add then reads on the
 * same thread. SQLServerPara holds connection settings, and its constructor turns logging on into
 * a web-app folder.
 */
namespace Log
{ 
	using System;
	using System.IO;

	public class LOG
	{
		private static string _debug;
		/// <summary>
		/// Thread-static so concurrent callers cannot overwrite each other's target between Add
		/// setting it and _Add reading it.
		/// </summary>
		[ThreadStatic] private static string _file;
		[ThreadStatic] private static string _fileold;
		private static string _path;
		/// <summary>
		/// Days of logs kept: each write deletes the file dated this many days before today.
		/// </summary>
		public static int recday;
		static LOG()
		{ 	
			_debug="0";
			recday=15;
			_path="C:\\LOG";
		}
		public static void SetPath(bool isweb)
		{ 
			try
			{ 
			  if (isweb) 
			    {
				// Outside a web request HttpContext.Current is null, so this throws and the catch
				// falls back to c:\LOG.
				_path=System.Web.HttpContext.Current.Server.MapPath(".");
				_path=System.IO.Path.Combine(_path,@"LOG\");
				} else 
				 {
				 	_path=System.IO.Path.GetFullPath(System.Windows.Forms.Application.UserAppDataPath);
				 	_path=System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath,@"LOG\");
				}
			}
		 	catch
		 	{
		 	      _path="c:\\LOG";	
		 	}
	   }
		public static void Set_debug(string debug) 
		{
			_debug=debug;
		}
		private static void _Add(string title,string text)
		{ 
			string s;
			s=System.DateTime.Now.ToString("HH:mm:ss.fff")
			 +"    " + title + "    "+  text 
			 +"    \r\n";
			try 
				{
		    	// If the folder is missing this throws, and the catch creates it and retries; a
		    	// second failure drops the line silently.
		    	System.IO.File.Delete(_fileold);	
				using (System.IO.StreamWriter myFile=new StreamWriter(_file,true))
					myFile.Write(s);
				}
		catch
			{
		   		try 
		   			{
		   			System.IO.Directory.CreateDirectory(_path);
					using (System.IO.StreamWriter myFile=new StreamWriter(_file,true))
						myFile.Write(s);
					} 
				catch 
					{
					}
			}
	 }
		public static void Add(string thread,string title,string text)
		{
		
		   	if (_debug =="0")  
			   {return;}
			// With recday 15 and thread "A", this names the file dated 15 days ago as
			// yyyy-MM-ddA.LOG.
			_fileold=System.IO.Path.Combine(_path,(System.DateTime.Today.AddDays(-recday).ToString("yyyy-MM-dd") + thread  +".LOG"));
			_file=System.IO.Path.Combine(_path,System.DateTime.Today.ToString("yyyy-MM-dd") + thread  +".LOG");
			_Add(title ,text );
			
		}		
	   public static void Add(string title,string text)
	   { 
		   if (_debug =="0") 
		   {
		   	return ;
		   }
		  _fileold=System.IO.Path.Combine(_path,(System.DateTime.Today.AddDays(-recday).ToString("yyyy-MM-dd") + ".LOG"));
		  _file=System.IO.Path.Combine(_path,System.DateTime.Today.ToString("yyyy-MM-dd") + ".LOG");
	      _Add(title ,text );
	   }


	}

		public class SQLServerPara
		{
			public string ConnectType1;
			public string ConnectType2;
			public string ConnectType3;
			public string UserID1;
			public string UserID2;
			public string UserID3;
			public string Password1;  
			public string Password2;
			public string Password3;
			public string database1;
			public string database2;
			public string database3;
			public string SQLServer1;
			public string SQLServer2;
			public string SQLServer3;
	
		
		public SQLServerPara() 
		{
			LOG.Set_debug("1");	
			LOG.SetPath(true);
		}	
	}
}
