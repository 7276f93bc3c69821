/*
 * Maps numeric ids to fixed text, including connection string templates with {0}-style
 * placeholders; any id not listed yields an empty string.
 */
namespace 资源搜索
{
	internal class StringTable
	{
		public static string Get(int id)
		{
			switch (id)
			{
				case 172:
					return "Data Source={0}";
				case 206:
					return "Data Source={0};Version={1};Password={2}";
				case 290:
					return "Tables";
				default:
					return string.Empty;
			}
		}
	}
}
