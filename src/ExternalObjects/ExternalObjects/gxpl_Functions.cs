/*
 * Formats typed values as text by type letter, and tells whether a data store keeps dates as
 * character data.
 */
using System;
using GeneXus.Utils;
using GeneXus.Data;

namespace QueryViewer.Services
{
	static public class gxpl_Functions
	{
		/// <summary>
		/// Dates come out as yyyy-MM-dd and datetimes as yyyy-MM-dd HH:mm:ss, with milliseconds
		/// only when nonzero, so 7 ms adds ".007". The null date gives an empty string, and a null
		/// value throws for most type letters.
		/// </summary>
		static public string ValueToStr(object value, string GXType, bool DateAsChar)
		{
			string str = "";
			switch (GXType)
			{
				case "I":
				case "C":
				case "B":
				case "U":
				case "P":
				case "G":
					str = value.ToString();
					break;
				case "R":
					// G29 drops trailing zeros, so 12.50m gives "12.5"; any comma is then replaced
					// by a dot for cultures that use a decimal comma.
					if (value is Decimal)
						str = ((Decimal)value).ToString("G29");
					else
						str = value.ToString();
					str = str.Replace(",", ".");
					break;
				case "D":
					if (DateAsChar)
					{
						// Here the value is an eight-character yyyyMMdd string; all zeros or empty
						// means no date.
						if ((value.ToString() == "00000000") || (value.ToString() == ""))
							str = "";
						else
							str = value.ToString().Substring(0, 4) + "-" + value.ToString().Substring(4, 2) + "-" + value.ToString().Substring(6, 2);
					}
					else
					{
						if (((DateTime)value).CompareTo(DateTimeUtil.NullDate()) == 0)
							str = "";
						else
							str = ((DateTime)value).Year.ToString().PadLeft(4, '0') + "-" + ((DateTime)value).Month.ToString().PadLeft(2, '0') + "-" + ((DateTime)value).Day.ToString().PadLeft(2, '0');
					}
					break;
				case "T":
					DateTime dt = (DateTime)value;
					if (dt.CompareTo(DateTimeUtil.NullDate()) == 0)
						str = "";
					else
						str = dt.Year.ToString().PadLeft(4, '0') + "-" + dt.Month.ToString().PadLeft(2, '0') + "-" + dt.Day.ToString().PadLeft(2, '0') + " "
							+ dt.Hour.ToString().PadLeft(2, '0') + ":" + dt.Minute.ToString().PadLeft(2, '0') + ":" + dt.Second.ToString().PadLeft(2, '0') + ((dt.Millisecond == 0) ? "" : "." + dt.Millisecond.ToString().PadLeft(3, '0'));

					break;
				default:
					str = value.ToString();
					break;
			}

			return str;
		}

		/// <summary>
		/// True only when the store is configured as DB2iSeries and its date datatype setting reads
		/// "Character".
		/// </summary>
		static public bool DateAsChar(string dsName)
		{
			gxpl_Config config = new gxpl_Config();
			return ((config.GetDB2iSeriesDateDatatype(dsName) == "Character") && (config.GetDBMS(dsName) == "DB2iSeries"));
		}

	}

}
