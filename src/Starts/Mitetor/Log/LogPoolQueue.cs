/*
 * Buffers log lines in a locked queue and drains them on a dedicated thread started by the
 * constructor. That thread wakes every second and appends all pending lines to the file. Once the
 * file passes the size limit, numbered backups shift up and a fresh empty file is started. A named
 * mutex built from the file path serializes writers of the same file.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace Starts.Mitetor.Log
{
	/// <summary>
	/// LogPoolQueue에 대한 요약 설명입니다.
	/// </summary>
	internal class LogPoolQueue
	{
		private Hashtable hashtable;
		private string fileName;
		private int maxFileSize;
		private int maxFileCount;
		private Queue lineQueue;
		private Thread thread;

		public string FileName
		{
			get{return fileName;}
		}
		public int MaxFileSize
		{
			get{return maxFileSize;}
		}
		public int MaxFileCount
		{
			get{return maxFileCount;}
		}
		// Queue에 Count
		public int Count
		{
			get
			{
				lock(lineQueue)
				{
					return lineQueue.Count;
				}
			}
		}
		
		public LogPoolQueue(Hashtable hashtable, string fileName, int maxFileSize, int maxFileCount)
		{
			this.hashtable = hashtable;
			this.fileName = fileName;
			this.maxFileSize = maxFileSize;
			this.maxFileCount = maxFileCount;
			this.lineQueue = new Queue();

			// The writer thread starts immediately, so lines enqueued right after construction are
			// picked up within about a second.
			thread = new Thread(new ThreadStart(Write));
			thread.IsBackground = true;
			thread.Start();
		}

		private void FileOut()
		{
			Mutex mutex = new Mutex(false, FileName.Replace('\\', '_'));
			mutex.WaitOne();
			try
			{
				while(Count > 0)
				{
					bool isFileOverFlow = false;
					using (StreamWriter writer = new StreamWriter(FileName, true, Encoding.UTF8))
					{
						writer.AutoFlush = true;
						while(Count > 0)
						{
							string line = Dequeue();
							// Each line gets a tab and the number of lines still queued after it.
							writer.WriteLine(line + "\t" + Count);

							FileInfo file = new FileInfo(FileName);
							// Size is checked after each line, so the file can exceed MaxFileSize by
							// up to one line before rotating.
							if (file.Length > MaxFileSize)
							{
								isFileOverFlow = true;
								break;
							}
						}
					}

					if (isFileOverFlow)
					{
						// With MaxFileCount 3, name2 is deleted, name1 moves to name2, and name moves
						// to name1. An empty name is then created, and the outer loop keeps writing
						// the remaining lines.
						FileInfo oldFile = new FileInfo(FileName+(MaxFileCount-1));
						oldFile.Delete();
						for(int i = MaxFileCount-2; i >= 1; i--)
						{
							FileInfo file = new FileInfo(FileName+i);
							if (file.Exists) file.MoveTo(FileName+(i+1));
						}
						FileInfo final = new FileInfo(FileName);
						if (final.Exists) final.MoveTo(FileName+"1");
						FileInfo log = new FileInfo(FileName);
						log.Create().Close();
					}
				}
			}
			finally
			{
				mutex.ReleaseMutex();
				mutex.Close();
			}
		}

		/// <summary>
		/// Any exception ends the loop, and the thread, for good. The exception message is first
		/// recorded in the event log under source "MITETOR".
		/// </summary>
		private void Write()
		{
			try
			{
				while(true)
				{
					FileOut();
					Thread.Sleep(1000);
				}
			}
			catch(Exception e)
			{
				// 발생한 Exception을 EventLog를 사용하여 기록한다.
				EventLog log = new EventLog();
				log.Source = "MITETOR";
				log.WriteEntry(e.Message, EventLogEntryType.Error);
			}
		}

		public void Enqueue(string line)
		{
			lock(lineQueue)
			{
				lineQueue.Enqueue(line);
			}
		}

		public string Dequeue()
		{
			lock(lineQueue)
			{
				return (string)lineQueue.Dequeue();
			}
		}
	}
}
