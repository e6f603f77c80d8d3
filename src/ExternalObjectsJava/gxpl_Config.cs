/*
 * Reads application and per-datastore settings from the GeneXus configuration and language
 * properties for the query code. Datastore keys are built as Connection-<dsName>-<key>. GetDBMS
 * turns the configured provider value into the DBMS names that dbmsHelper and dsHelper switch on,
 * with SQLServer as the fallback. Several getters turn a missing or malformed value into a
 * default: zero year limit, empty namespace, false integrated security.
 */
using GeneXus;
using GeneXus.Configuration;

namespace QueryViewer.Services
{
	public class gxpl_Config
	{

		public string GetDBMS(string dsName)
		{
			string config_value = "";
			GeneXus.Configuration.Config.GetValueOf("Connection-" + dsName + "-" + "DBMS", out config_value);
			// Matching is exact and case-sensitive on these lowercase provider names. Any other
			// value, including null, falls to the default and gives SQLServer, the same fallback
			// used by dbmsHelper.
			switch(config_value)
			{
			case "sqlserver":
				return "SQLServer";
					
			case "dameng":
				return "Dameng";
					
			case "oracle7":
				return "Oracle";

			case "mysql":
				return "MySQL";

			case "postgresql":
				return "PostgreSQL";
					
			case "informix":
				return "Informix";

			case "db2":
				return "DB2UDB";

			case "as400":
				return "DB2iSeries";

			case "hana":
				return "SAPHana";

			default:
				return "SQLServer";
			}
		}

		public string GetDB2iSeriesDateDatatype(string dsName)
		{
			string config_value = "";
			GeneXus.Configuration.Config.GetValueOf("Connection-" + dsName + "-" + "DB2400_DATE_DATATYPE", out config_value);
			return config_value;
		}

		public string GetDateFmt(string language)
		{
			return GeneXus.Configuration.Config.GetLanguageProperty(language, "date_fmt");
		}

		public long GetYearLimit()
		{
            string config_value = "";
            long yearLimit = 0;
            GeneXus.Configuration.Config.GetValueOf("YearLimit", out config_value);
            // A failed parse, including a missing value, leaves yearLimit at 0.
            long.TryParse(config_value, out yearLimit);
            return yearLimit;
		}

        public string GetDecimalPoint(string language)
        {
            return GeneXus.Configuration.Config.GetLanguageProperty(language, "decimal_point");
        }

        public string GetDatastoreKeyValue(string dsName, string key)
		{
			string config_value = "";
			GeneXus.Configuration.Config.GetValueOf("Connection-" + dsName + "-" + key, out config_value);
			return config_value;
		}

        public string GetNamespace()
        {
            string config_value = "";
            // The empty string is returned only when the key is not found.
            if (GeneXus.Configuration.Config.GetValueOf("AppMainNamespace", out config_value))
            {
                return config_value;
            }
            else
            {
                return "";
            }
        }

        public bool GetEnableIntegratedSecurity()
        {
            string config_value = "";
            GeneXus.Configuration.Config.GetValueOf("EnableIntegratedSecurity", out config_value);
            // Only the exact text 1 turns integrated security on; any other value, or none, gives
            // false.
            return config_value == "1";
        }
	}
}
