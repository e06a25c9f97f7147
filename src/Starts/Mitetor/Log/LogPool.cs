/*
 * Keeps one LogPoolQueue per log file path in a static table, built on first use from that log's
 * size and count limits, and passes lines to it under one lock.
 */
using System;
using System.Collections;

namespace Starts.Mitetor.Log{
	#region Queue操作定义
	/// <summary>
	///		操作手柄定义
	/// </summary>
	internal class LogPool{
		private static Hashtable hashtable=new Hashtable();

		public static void Enqueue(AbstractLog log, string line) {
			lock (hashtable) {
				LogPoolQueue queue=null;
				if (hashtable.Contains(log.FileName)){
					queue = (LogPoolQueue)hashtable[log.FileName];
				} else {
					queue=new LogPoolQueue(hashtable,log.FileName, log.MaxSize, log.MaxCount);
					hashtable.Add(log.FileName,queue);
				}

				queue.Enqueue(line);
			}			
		}
	}
	#endregion
	
}
