/*
 * Supplies the business-activity log's file name, rotation size limit, backup count and minimum
 * level, all read once from application settings in the constructor and exposed through read-only
 * overrides.
 */
namespace Starts.Mitetor.Log
{
	/// <summary>
	/// BusinessLog에 대한 요약 설명입니다.
	/// </summary>
	public class BusinessLog : AbstractLog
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

		public BusinessLog()
		{
			fileName = System.Configuration.ConfigurationSettings.AppSettings["BusinessLogFileName"];
			maxSize = int.Parse(System.Configuration.ConfigurationSettings.AppSettings["BusinessLogMaxSize"]);
			maxCount = int.Parse(System.Configuration.ConfigurationSettings.AppSettings["BusinessLogMaxCount"]);
			// Size and count must be plain integers or int.Parse throws; the level text is
			// converted by the inherited GetLevelFromName.
			minLevel = GetLevelFromName(System.Configuration.ConfigurationSettings.AppSettings["BusinessLogMinLevel"]);
		}
	}
}
