/*
 * Maps a DBMS name to its bind marker: named markers with @ or : prefixes, positional ? for MySQL,
 * Informix, DB2 and SAPHana, defaulting to @name.
 */
namespace QueryViewer.Services
{
	public static class dbmsHelper
	{
		public static string DBMSParameterName(string dbms, string parName)
		{
			switch(dbms)
			{
				case "SQLServer":
					return "@" + parName;
				case "MySQL":
					return "?";
				case "Informix":
				case "DB2UDB":
				case "DB2iSeries":
				case "SAPHana":
					return "?";
				case "Oracle":
				case "Dameng":
				case "PostgreSQL":
					return ":" + parName;
				default:
					return "@" + parName;
			}
		}
	}
}
