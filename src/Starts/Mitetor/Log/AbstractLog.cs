/*
 * Appends tab-separated lines to a log file named by the subclass, skipping entries below a
 * minimum level, and rotates the file once it passes a size limit. Write formats the line and
 * hands it to FileOut, which holds a named mutex across both the append and the rotation so that
 * writers sharing the path take turns.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Starts.Mitetor.Log {
	//类型
	public enum LogType{
		Detail=10,
		Infomation=20,
		Warning=30,
		Error=40
	}

	/// <summary>
	///		日志抽象类
	///		记录到文件
	/// </summary>
	public abstract class AbstractLog{

		#region 构造函数
		protected AbstractLog(){
		}
		#endregion

		#region 抽象方法
		public abstract string FileName{
			get;
		}

		public abstract int MaxSize{
			get;
		}

		public abstract int MaxCount{
			get;
		}

		public abstract int MinLevel{
			get;
		}
		#endregion
		
		#region 私有常数
		private const string LEVEL_DETAIL = "detail";
		private const string LEVEL_INFORMATION = "information";
		private const string LEVEL_WARNING = "warning";
		private const string LEVEL_ERROR = "error";

		#endregion

		#region 级别名称转化
		/// <summary>
		/// Names match case-insensitively; any other text must parse as an integer, so "25" gives
		/// 25, and a non-number raises int.Parse's exception.
		/// </summary>
		protected int GetLevelFromName(string name) {
			string lowerName = name.ToLower();

			if (lowerName.Equals(LEVEL_DETAIL))
				return (int)LogType.Detail;
			else if (lowerName.Equals(LEVEL_INFORMATION))
				return (int)LogType.Infomation;
			else if (lowerName.Equals(LEVEL_WARNING))
				return (int)LogType.Warning;
			else if (lowerName.Equals(LEVEL_ERROR))
				return (int)LogType.Error;
			else {
				try {
					return int.Parse(name);
				}
				catch (Exception e) {
					throw e;
				}
			}
		}
		#endregion

		#region 写日志
		/// <summary>
		/// 写日志
		/// </summary>
		/// <param name="type"></param>
		/// <param name="className"></param>
		/// <param name="message"></param>
		public void Write(LogType type, string className, string message){
			// Levels compare as numbers, so a MinLevel of 30 keeps Warning and Error and drops
			// Detail and Information.
			if((int)type<MinLevel) return;			
			
			StringBuilder sb=new StringBuilder();
			sb.Append(DateTime.Now+"\t");
			sb.Append(Thread.CurrentThread.GetHashCode()+"\t");
			sb.Append(type+"\t");
			sb.Append(className+"\t");
			sb.Append(message);
			FileOut(sb.ToString());
			
		}

		#region IO日志
		private void FileOut(string line){
			
			// Named from the path with backslashes replaced, because Windows reads a backslash in
			// a mutex name as a namespace separator.
			Mutex mut=new Mutex(false,FileName.Replace('\\','_'));	//锁定文件
			mut.WaitOne();

			try{
				bool diviFlag = false;	//分割标志

				//源文件操作
				using(StreamWriter sw=new StreamWriter(FileName,true,Encoding.UTF8)){
					sw.AutoFlush = true;
					sw.WriteLine(line);	//写语句

					//文件大小操作
					FileInfo file=new FileInfo(FileName);
					// The size is checked after writing, so the line that crosses MaxSize stays in
					// the file that is rotated out.
					if (file.Length>MaxSize)	//判断是否需要转存
						diviFlag=true;
				}

				if(diviFlag){	//进行分割
					//备份文件删除
					FileInfo fmax=new FileInfo(FileName+(MaxCount-1));
					fmax.Delete();

					//备份文件5->6，4->5，3->4，2->3，1->2
					for(int i=MaxCount-2;i>=1;i--){
						FileInfo fadd=new FileInfo(FileName+i);
						if (fadd.Exists)
							fadd.MoveTo(FileName+(i+1));
					}

					//原文件1
					FileInfo finfo=new FileInfo(FileName);
					if(finfo.Exists)
						finfo.MoveTo(FileName+"1");

					//原文件添加
					FileInfo forg=new FileInfo(FileName);
					forg.Create().Close();
				}
			}
				//事务释放
			finally{
				mut.ReleaseMutex();
				mut.Close();
			}
			
		}
		#endregion

		#endregion

	}
}
