/*
 * Supplies the database-activity log's file name, rotation size limit, backup count and minimum
 * level, read once from application settings in the constructor and exposed through read-only
 * overrides.
 */
namespace Starts.Mitetor.Log
{
	/// <summary>
	/// DBLog에 대한 요약 설명입니다.
	/// </summary>
	public class DBLog : AbstractLog
	{
		public override string FileName
		{
			get{return fileName;}	
		}
		public override int MaxSize
		{
			get{return maxSize;}
		}
		public override int MaxCount
		{
			get{return maxCount;}
		}
		public override int MinLevel
		{
			get{return minLevel;}
		}

		private string fileName = null;
		private int maxSize = 0;
		private int maxCount = 0;
		private int minLevel = 0;

		public DBLog()
		{
			fileName = System.Configuration.ConfigurationSettings.AppSettings["DBLogFileName"];
			maxSize = int.Parse(System.Configuration.ConfigurationSettings.AppSettings["DBLogMaxSize"]);
			maxCount = int.Parse(System.Configuration.ConfigurationSettings.AppSettings["DBLogMaxCount"]);
			// The level text is converted by the inherited GetLevelFromName. Size and count throw
			// unless they are integers.
			minLevel = GetLevelFromName(System.Configuration.ConfigurationSettings.AppSettings["DBLogMinLevel"]);
		}
	}
}
