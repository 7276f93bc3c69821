namespace vJiGl01UUJfXfNWas3
{
	internal class DyyVDbaRvM1YfIq9il
	{
		public static string KX0HrYNeb(int id)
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
