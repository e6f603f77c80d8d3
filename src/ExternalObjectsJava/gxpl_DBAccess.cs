/*
 * Runs an ad-hoc SQL sentence against a configured or dynamically connected datastore and returns
 * the fetched rows as text values with null flags in a Sdtgxpl_Recordset. ExecuteSQL builds one
 * output buffer pair per column type code. ProcessParameters then turns &name& placeholders into
 * DBMS-specific markers and a matching value array. The sentence, the types and the same filtered
 * parameter list go to a dsHelper, which builds the parameter definitions and one cursor. For each
 * fetched row, dsHelper.getResults fills the shared buffer, and ExecuteSQL reads it back and
 * converts it. The buffer layout, the type codes and the parameter order must stay identical
 * across these places.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QueryViewer.Services;
using GeneXus.Configuration;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Utils;

namespace QueryViewer.Services
{
    #region Data accsess methods

	public class gxpl_DBAccess
	{
		/// <summary>
		/// Sentence after placeholder replacement and the values to bind, in the same order. Both
		/// are set by ProcessParameters and passed to the provider in ExecuteSQL.
		/// </summary>
		private string privSQLSentence;
		private object [] privParmArray;
		/// <summary>
		/// When true, date columns are buffered as strings instead of DateTime. The value decides
		/// the holder type for D columns here and in dsHelper.
		/// </summary>
		private bool privDateAsChar;
		private bool privDynamicConnection;
		private string privDBMS;
		/// <summary>
		/// Target length for % padding of SQL Server LIKE parameters.
		/// </summary>
		private const int MAXCHARPARLENGHT = 256;
		/// <summary>
		/// Parameter texts treated as an empty date or datetime; they become DateTime.MinValue
		/// instead of being parsed.
		/// </summary>
		private const string STR_NULL_DATE = "0000-00-00";
		private const string STR_NULL_DATETIME = "0000-00-00 00:00:00.000";

		public Sdtgxpl_Recordset ExecuteSQL(string dsName, string dbms, Sdtgxpl_ConnectionInfo connInfo, string sqlSentence, IList GXTypes, IList bindParameters, IList appSettings)
		{
            // An empty datastore name selects a dynamic connection described by connInfo.
            // Otherwise the date-as-char mode is read from the named datastore.
            privDynamicConnection = dsName == "";
            if(privDynamicConnection)
            {
                //Process appSettings before LoadDataStores
                //Some settings need to configured before datastore initialization
                ProcessAppSettings(appSettings);
            }
            else
            {
                privDateAsChar = gxpl_Functions.DateAsChar(dsName);
            }
			
			privDBMS = dbms;

			IDataStoreProvider dsp;
			object[] cursorSelectPars;
			object[][] cursorsSelectPars;
			// The buffer has two slots per column: slot 2n holds a one-element array of the
			// column's CLR type, and slot 2n+1 holds a one-element bool array for its null flag.
			// For types I, D, C there are six slots, with the C column at 4 and 5.
			cursorSelectPars = new object[GXTypes.Count * 2];
			int nPars = 0;
			// The type code picks the holder, and any unlisted code gets a string holder.
			// getResults and the read loop below cast with as and index [0], so they must pick the
			// same holder for each code or the cast yields null.
			foreach(string itemType in GXTypes)
			{
				object outputParm;
				switch(itemType)
				{
					case "I":
						outputParm = new long[1];
						break;
					case "R":
						outputParm = new decimal[1];
						break;
					case "B":
						outputParm = new bool[1];
						break;
					case "D":
						// In date-as-char mode a date column gets a string holder, because
						// getResults then stores text for it.
						if(privDateAsChar)
						{
							outputParm = new string[1]{""};
						}
						else
						{
							outputParm = new DateTime[1]{DateTime.MinValue};
						}
						break;
					case "T":
						outputParm = new DateTime[1]{DateTime.MinValue};
						break;
					case "G":
						outputParm = new Guid[] {Guid.Empty};
						break;
					case "P":
						outputParm = new Geospatial[] { new Geospatial()};
						break;
					default:
						outputParm = new string[1]{""};
						break;
				}
				cursorSelectPars[2 * nPars] = outputParm;
				cursorSelectPars[2 * nPars + 1] = new bool[1];
				nPars++;
			}
			// One entry per cursor; dsHelper defines a single cursor, addressed as 0 below.
			cursorsSelectPars = new object[][]{cursorSelectPars};
            
            GeneXus.Application.IGxContext ctx = new GeneXus.Application.GxContext();
			ctx.localCookies = new System.Web.HttpCookieCollection();

			// Datastores must be loaded into this new context before one can be fetched from it
			// for the dynamic connection.
			DataStoreUtil.LoadDataStores(ctx);

            // The dynamic path takes the datastore named in connInfo, disconnects it and
            // reconnects it with the supplied user, password and connection data.
            if (privDynamicConnection)
            {
                // dsName is replaced so dsHelper reports the datastore actually used.
                dsName = connInfo.gxTpr_Datastore;
                GxDataStore ds = (GxDataStore)ctx.GetDataStore(dsName);
                ds.Connection.Disconnect();
                ds.Connection.UserId = connInfo.gxTpr_Username;
                ds.Connection.UserPassword = connInfo.gxTpr_Userpassword;
                ds.Connection.Data = connInfo.gxTpr_Connectiondata;
                ds.Connection.FullConnect();
            }
			
			// This call must come after privDBMS is set, because the marker style and the SQL
			// Server padding depend on it. It must also come before dsHelper is built, because it
			// filters and reorders bindParameters in place and dsHelper builds its definitions
			// from that same list. Parse errors raised here occur outside the try below and reach
			// the caller.
			ProcessParameters(sqlSentence, bindParameters);

			dsp = new DataStoreProvider(ctx, new dsHelper(dsName, privDBMS, privSQLSentence, GXTypes, privDateAsChar, bindParameters, privDynamicConnection), cursorsSelectPars);
			
			Sdtgxpl_Recordset Recordset = new Sdtgxpl_Recordset();
			Recordset.gxTpr_Errdsc = "";

			// Only failures during execute and fetch become Errdsc, and rows read before a failure
			// stay in the recordset.
			try
			{
				dsp.execute(0, privParmArray);
				// Each execute or readNext refills cursorSelectPars through dsHelper.getResults,
				// so every value is copied out before the next fetch.
				while (dsp.getStatus(0) != Cursor.EOF)
				{
					Sdtgxpl_Row Row = new Sdtgxpl_Row();
					nPars = 0;
					foreach(string itemType in GXTypes)
					{
						object recValue;
						switch (itemType)
						{
							case "I":
								recValue = ( cursorSelectPars[2 * nPars] as long[])[0];
								break;
							case "R":
								recValue = ( cursorSelectPars[2 * nPars] as decimal[])[0];
								break;
							case "B":
								recValue = ( cursorSelectPars[2 * nPars] as bool[])[0];
								break;
							case "D":
								if(privDateAsChar)
								{
									recValue = ( cursorSelectPars[2 * nPars] as string[])[0];
								}
								else
								{
									recValue = ( cursorSelectPars[2 * nPars] as DateTime[])[0];
								}
								break;
							case "T":
								recValue = ( cursorSelectPars[2 * nPars] as DateTime[])[0];
								break;
							case "G":
								recValue = (cursorSelectPars[2 * nPars] as System.Guid[])[0];
								break;
							case "P":
								recValue = (cursorSelectPars[2 * nPars] as Geospatial[])[0];
								break;
							default:
								recValue = ( cursorSelectPars[2 * nPars] as string[])[0];
								break;
						}
						Sdtgxpl_Value Value = new Sdtgxpl_Value();
						// Every value is stored as text, converted according to its type code and
						// the date-as-char mode.
						Value.gxTpr_Value = gxpl_Functions.ValueToStr(recValue, itemType, privDateAsChar);
						Value.gxTpr_Isnull = ( cursorSelectPars[2 * nPars + 1] as bool[])[0];
						Row.gxTpr_Columns.Add(Value, 0);
						nPars++;
					}
					Recordset.gxTpr_Rows.Add(Row, 0);
					dsp.readNext(0);
				}
			}
			catch (Exception e)
			{
				Recordset.gxTpr_Errdsc = e.Message;
			}
			finally
			{
				// Closes the cursor and all connections of the context, whether the loop ended
				// normally or by an exception.
				dsp.close(0);
				ctx.CloseConnections();
			}
			return Recordset;
		}

		private void ProcessParameters(string sqlSentence, IList parameters)
		{
			// Walks backward so RemoveAt does not shift entries not yet visited. A parameter is
			// dropped when its &name& placeholder does not appear in the sentence.
			for (int i = parameters.Count - 1; i >= 0; i--)
			{
				Sdtgxpl_Parameter param = (Sdtgxpl_Parameter)parameters[i];
				if (sqlSentence.IndexOf("&" + param.gxTpr_Name + "&") < 0)
					parameters.RemoveAt(i);
			}

			// Positional DBMSs bind by order of appearance, so the list is rebuilt with one entry
			// per occurrence, sorted by position. For a=&X& or b=&Y& or c=&X& the list becomes X,
			// Y, X, which gives three values for three ? markers.
			if (dbmsHelper.DBMSParameterName(privDBMS, "") == "?")
			{
				SortedList<int, object> occurrences = new SortedList<int, object>();
				foreach (Sdtgxpl_Parameter param in parameters)
				{
					string placeholder = "&" + param.gxTpr_Name + "&";
					for (int at = sqlSentence.IndexOf(placeholder); at >= 0; at = sqlSentence.IndexOf(placeholder, at + placeholder.Length))
						occurrences[at] = param;
				}
				parameters.Clear();
				foreach (object param in occurrences.Values)
					parameters.Add(param);
			}

			// On SQL Server, a non-collection character parameter that follows like or like '%' +
			// is padded with % up to 256 characters. The value ab becomes ab followed by 254 %
			// signs, and a value of 256 or more characters is left unchanged.
			if(privDBMS == "SQLServer")
			{
				for(int i = 0; i < parameters.Count; i++)
				{
					Sdtgxpl_Parameter param = (Sdtgxpl_Parameter)parameters[i];
					if(param.gxTpr_Type == "C" && !param.gxTpr_Iscollection)
					{
						if(sqlSentence.IndexOf(" like &" + param.gxTpr_Name + "&") >= 0 || sqlSentence.IndexOf(" like '%' + &" + param.gxTpr_Name + "&") >= 0)
						{
							param.gxTpr_Value = param.gxTpr_Value.PadRight(gxpl_DBAccess.MAXCHARPARLENGHT, '%');
						}
					}
				}
			}

			privSQLSentence = sqlSentence;
			privParmArray = new object[parameters.Count];
			for (int i = 0; i < parameters.Count; i++)
			{
				Sdtgxpl_Parameter param = (Sdtgxpl_Parameter)parameters[i];
				// Replace changes every occurrence of the placeholder at once. In positional mode,
				// a repeated parameter's later entries find nothing left to replace but still
				// supply their own value at their own index.
				privSQLSentence = privSQLSentence.Replace("&" + param.gxTpr_Name + "&", dbmsHelper.DBMSParameterName(privDBMS, param.gxTpr_Name));
				switch (param.gxTpr_Type)
				{
					// Each value is parsed by its type code, and malformed text in any typed parse
					// throws. Real values use the invariant culture, so the decimal separator must
					// be a dot.
					case "I":
						privParmArray[i] = long.Parse(param.gxTpr_Value);
						break;
					case "R":
						privParmArray[i] = decimal.Parse(param.gxTpr_Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
						break;
					case "B":
						privParmArray[i] = bool.Parse(param.gxTpr_Value);
						break;
					case "D":
						// An empty string or the null-date text yields DateTime.MinValue; anything
						// else goes through DateTime.Parse.
						privParmArray[i] = (param.gxTpr_Value == "" || param.gxTpr_Value == gxpl_DBAccess.STR_NULL_DATE) ?
							DateTime.MinValue : DateTime.Parse(param.gxTpr_Value);
						break;
					case "T":
						privParmArray[i] = (param.gxTpr_Value == "" || param.gxTpr_Value == gxpl_DBAccess.STR_NULL_DATETIME) ? 
							DateTime.MinValue : DateTime.Parse(param.gxTpr_Value);
						break;
					case "G":
						privParmArray[i] = Guid.Parse(param.gxTpr_Value);
						break;
					case "P":
						privParmArray[i] = new Geospatial(param.gxTpr_Value);
						break;
					// Character and unlisted types bind the raw string.
					default:
						privParmArray[i] = param.gxTpr_Value;
						break;
				}
			}
		}

		/// <summary>
		/// Runs only on the dynamic path, before LoadDataStores. StorageTimeZone must name a
		/// StorageTimeZonePty member, or Enum.Parse throws. DateDataTypeDefinition turns on
		/// date-as-char mode only for the exact value Character, and when that key is absent the
		/// field keeps its current value. Other keys are ignored.
		/// </summary>
		private void ProcessAppSettings(IList appSettings)
		{
			for(int i = 0; i < appSettings.Count; i++)
			{
				Sdtgxpl_AppSetting setting = (Sdtgxpl_AppSetting)appSettings[i];
				switch(setting.gxTpr_Key)
				{
					case "StorageTimeZone":
						GeneXus.Configuration.Preferences.setStorageTimezonePty((GeneXus.Configuration.Preferences.StorageTimeZonePty)Enum.Parse(typeof(GeneXus.Configuration.Preferences.StorageTimeZonePty), setting.gxTpr_Value));
						break;
					case "DateDataTypeDefinition":
						privDateAsChar = setting.gxTpr_Value == "Character";
						break;
				}
			}
		}
	}

	/// <summary>
	/// Supplies the single cursor definition, the parameter definitions and the per-row result
	/// reading for the provider created in ExecuteSQL.
	/// </summary>
	public class dsHelper : DataStoreHelperBase, IDataStoreHelper
	{
		private string privDBMS;
		private string privDSName;
		private string privSqlSentence;
		private CursorDef privCursorDef;
		private IList privGXTypes;
		private bool privDateAsChar;
		private IList privParameters;
		private bool privDynamicConnection;
		/// <summary>
		/// Parameter definitions, kept in the same order as the values in privParmArray.
		/// </summary>
		private object[] privParmBinds;
		private const int MAXCHARPARLENGHT = 256;

		public dsHelper(
			   string dsName
			,  string dbms
			,  string sqlSentence
			, IList GXTypes
			,  bool DateAsChar
			,  IList parameters
			,  bool dynamicConnection
			)
		{
			privDSName = dsName;
			privDBMS = dbms;
			privSqlSentence = sqlSentence;
			privGXTypes = GXTypes;
			privDateAsChar = DateAsChar;
			privParameters = parameters;
			privDynamicConnection = dynamicConnection;

			// The definitions are built first because the CursorDef below takes them.
			privParmBinds = LoadParmBindArray();
			privCursorDef =  new CursorDef("gxpl0001", privSqlSentence, false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this, privParmBinds, 100, 0 ,false, false );
		}

		public ICursor[] getCursors()
		{
			// Creates a new ForEachCursor over the one definition on each call; as the only
			// cursor, it is the cursor 0 that ExecuteSQL uses.
			return new ICursor[] { new ForEachCursor(privCursorDef) };
		}

		/// <summary>
		/// Copies the current row into buf using the layout from ExecuteSQL. Column n, counting
		/// from 0, is read at ordinal n+1 into buf[2n], and its null flag from wasNull goes to
		/// buf[2n+1].
		/// </summary>
		public void getResults(int cursor, IFieldGetter rslt, Object[] buf)
		{
			int nPars = 0;
			foreach(string itemType in privGXTypes)
			{
				switch(itemType)
				{
					case "I":
						(buf[2 * nPars] as long[])[0] = rslt.getLong(nPars + 1);
						break;
					case "R":
						(buf[2 * nPars] as decimal[])[0] = rslt.getDecimal(nPars + 1);
						break;
					case "B":
						(buf[2 * nPars] as bool[])[0] = rslt.getBool(nPars + 1);
						break;
					case "D":
							// In date-as-char mode, a digits-only string is kept as read. Any
							// other value is read as a datetime and stored as yyyyMMdd text.
							if(privDateAsChar)
							{
								string str = rslt.getString(nPars + 1, 0);
								if (System.Text.RegularExpressions.Regex.Match(str, @"^[0-9]+$").Success)
								{
									(buf[2 * nPars] as string[])[0] = str;
								}
								else
								{
									DateTime dt = rslt.getGXDateTime(nPars + 1);
									(buf[2 * nPars] as string[])[0] = dt.ToString("yyyyMMdd");
								}
							}
							else
							{
								// Dynamic DB2iSeries connections read dates through getDateTime;
								// every other case uses getGXDate.
								if (privDynamicConnection && privDBMS == "DB2iSeries")
								{
									(buf[2 * nPars] as DateTime[])[0] = rslt.getDateTime(nPars + 1);
								}
								else
								{
									(buf[2 * nPars] as DateTime[])[0] = rslt.getGXDate(nPars + 1);
								}
							}
						break;
					case "T":
						(buf[2 * nPars] as DateTime[])[0] = rslt.getGXDateTime(nPars + 1, true);
						break;
					case "G":
						(buf[2 * nPars] as Guid[])[0] = rslt.getGuid(nPars + 1);
						break;
					case "P":
						(buf[2 * nPars] as Geospatial[])[0] = rslt.getGeospatial(nPars + 1) as Geospatial;
						break;
					default:
						(buf[2 * nPars] as string[])[0] = rslt.getString(nPars + 1, 0);
						break;
				}
				(buf[2 * nPars + 1] as bool[])[0] = rslt.wasNull(nPars + 1);
				nPars++;
			}
		}

		public override string getDataStoreName()
		{
			return privDSName;
		}

		/// <summary>
		/// Builds one ParDef per parameter left after ProcessParameters. Only SQL Server names
		/// carry the @ prefix, matching the markers written into the sentence; other DBMSs get the
		/// bare name. Length and scale are fixed per type code: for example, 18 with 2 decimals for
		/// reals and 256 for strings.
		/// </summary>
		private object[] LoadParmBindArray()
		{
			object[] parms = new object[privParameters.Count];
			for(int i = 0;i < privParameters.Count; i++)
			{
				Sdtgxpl_Parameter parameter = (Sdtgxpl_Parameter)privParameters[i];
				string parName = this.privDBMS == "SQLServer" ? dbmsHelper.DBMSParameterName(privDBMS, parameter.gxTpr_Name) : parameter.gxTpr_Name;
				GXType type = ParameterDataType(parameter.gxTpr_Type);
				switch(parameter.gxTpr_Type)
				{
					case "I":
						parms[i] = new ParDef(parName, type, 18, 0);
						break;
					case "R":
						parms[i] = new ParDef(parName, type, 18, 2);
						break;
					case "B":
						parms[i] = new ParDef(parName, type, 4, 0);
						break;
					case "D":
						parms[i] = new ParDef(parName, type, 8, 0);
						break;
					case "T":
						parms[i] = new ParDef(parName, type, 10, 8);
						break;
					case "G":
						parms[i] = new ParDef(parName, type, 36, 0);
						break;
					case "P":
						parms[i] = new ParDef(parName, type, 4000, 0);
						break;
					default:
						// Only Dameng and Oracle string parameters set ChkEmpty.
						if (privDBMS == "Dameng" || privDBMS == "Oracle")
                        {
							parms[i] = new ParDef(parName, type, dsHelper.MAXCHARPARLENGHT, 0)
							{
								ChkEmpty = true
							};
						}
						else
                        {
							parms[i] = new ParDef(parName, type, dsHelper.MAXCHARPARLENGHT, 0);
						}
						break;
				}
			}
			return parms;
		}

		/// <summary>
		/// Picks the per-DBMS mapping from type code to provider type. An unknown DBMS falls back
		/// to the SQL Server mapping, matching the defaults in dbmsHelper and gxpl_Config.GetDBMS.
		/// </summary>
		private GeneXus.Data.GXType ParameterDataType(string parType)
		{
			switch (privDBMS)
			{
				case "SQLServer":
					return ParameterDataTypeSQLServer(parType);
				case "MySQL":
					return ParameterDataTypeMySQL(parType);
				case "Informix":
					return ParameterDataTypeInformix(parType);
				case "DB2UDB":
					return ParameterDataTypeDB2UDB(parType);
				case "DB2iSeries":
					return ParameterDataTypeDB2iSeries(parType);
				case "Dameng":
					return ParameterDataTypeDameng(parType);
				case "Oracle":
					return ParameterDataTypeOracle(parType);
				case "PostgreSQL":
					return ParameterDataTypePostgreSQL(parType);
				case "SAPHana":
					return ParameterDataTypeSAPHana(parType);
				default:
					return ParameterDataTypeSQLServer(parType);
			}
		}

		/// <summary>
		/// Integers bind as Decimal here, while the other mappings use Int64 or Number; strings
		/// bind as NChar.
		/// </summary>
		private GeneXus.Data.GXType ParameterDataTypeSQLServer(string parType)
		{
			switch(parType)
			{
				case "I":
					return GeneXus.Data.GXType.Decimal;
				case "R":
					return GeneXus.Data.GXType.Decimal;
				case "B":
					return GeneXus.Data.GXType.Boolean;
				case "D":
					return GeneXus.Data.GXType.Date;
				case "T":
					return GeneXus.Data.GXType.DateTime;
				case "G":
					return GeneXus.Data.GXType.UniqueIdentifier;
				case "P":
					return GeneXus.Data.GXType.Geography;
				default:
					return GeneXus.Data.GXType.NChar;
			}
		}

		/// <summary>
		/// Booleans bind as Byte and strings as Char.
		/// </summary>
		private GeneXus.Data.GXType ParameterDataTypeMySQL(string parType)
		{
			switch(parType)
			{
				case "I":
					return GeneXus.Data.GXType.Int64;
				case "R":
					return GeneXus.Data.GXType.Number;
				case "B":
					return GeneXus.Data.GXType.Byte;
				case "D":
					return GeneXus.Data.GXType.Date;
				case "T":
					return GeneXus.Data.GXType.DateTime;
				case "G":
					return GeneXus.Data.GXType.UniqueIdentifier;
				case "P":
					return GeneXus.Data.GXType.Geography;
				default:
					return GeneXus.Data.GXType.Char;
			}
		}

		/// <summary>
		/// Same mapping as Oracle: integers and reals both bind as Number, and booleans as Byte.
		/// </summary>
		private GeneXus.Data.GXType ParameterDataTypeDameng(string parType)
		{
			switch(parType)
			{
				case "I":
					return GeneXus.Data.GXType.Number;
				case "R":
					return GeneXus.Data.GXType.Number;
				case "B":
					return GeneXus.Data.GXType.Byte;
				case "D":
					return GeneXus.Data.GXType.Date;
				case "T":
					return GeneXus.Data.GXType.DateTime;
				case "G":
					return GeneXus.Data.GXType.UniqueIdentifier;
				case "P":
					return GeneXus.Data.GXType.Geography;
				default:
					return GeneXus.Data.GXType.NChar;
			}
		}

		/// <summary>
		/// Integers and reals bind as Number, booleans as Byte and strings as NChar.
		/// </summary>
		private GeneXus.Data.GXType ParameterDataTypeOracle(string parType)
		{
			switch(parType)
			{
				case "I":
					return GeneXus.Data.GXType.Number;
				case "R":
					return GeneXus.Data.GXType.Number;
				case "B":
					return GeneXus.Data.GXType.Byte;
				case "D":
					return GeneXus.Data.GXType.Date;
				case "T":
					return GeneXus.Data.GXType.DateTime;
				case "G":
					return GeneXus.Data.GXType.UniqueIdentifier;
				case "P":
					return GeneXus.Data.GXType.Geography;
				default:
					return GeneXus.Data.GXType.NChar;
			}
		}

		/// <summary>
		/// Booleans bind as Boolean and strings as Char; the same mapping is used for Informix.
		/// </summary>
		private GeneXus.Data.GXType ParameterDataTypePostgreSQL(string parType)
		{
			switch(parType)
			{
				case "I":
					return GeneXus.Data.GXType.Int64;
				case "R":
					return GeneXus.Data.GXType.Number;
				case "B":
					return GeneXus.Data.GXType.Boolean;
				case "D":
					return GeneXus.Data.GXType.Date;
				case "T":
					return GeneXus.Data.GXType.DateTime;
				case "G":
					return GeneXus.Data.GXType.UniqueIdentifier;
				case "P":
					return GeneXus.Data.GXType.Geography;
				default:
					return GeneXus.Data.GXType.Char;
			}
		}

		/// <summary>
		/// Identical to the PostgreSQL mapping.
		/// </summary>
		private GeneXus.Data.GXType ParameterDataTypeInformix(string parType)
		{
			switch(parType)
			{
				case "I":
					return GeneXus.Data.GXType.Int64;
				case "R":
					return GeneXus.Data.GXType.Number;
				case "B":
					return GeneXus.Data.GXType.Boolean;
				case "D":
					return GeneXus.Data.GXType.Date;
				case "T":
					return GeneXus.Data.GXType.DateTime;
				case "G":
					return GeneXus.Data.GXType.UniqueIdentifier;
				case "P":
					return GeneXus.Data.GXType.Geography;
				default:
					return GeneXus.Data.GXType.Char;
			}
		}

		/// <summary>
		/// Booleans bind as Int16 and strings as Char.
		/// </summary>
		private GeneXus.Data.GXType ParameterDataTypeDB2UDB(string parType)
		{
			switch(parType)
			{
				case "I":
					return GeneXus.Data.GXType.Int64;
				case "R":
					return GeneXus.Data.GXType.Number;
				case "B":
					return GeneXus.Data.GXType.Int16;
				case "D":
					return GeneXus.Data.GXType.Date;
				case "T":
					return GeneXus.Data.GXType.DateTime;
				case "G":
					return GeneXus.Data.GXType.UniqueIdentifier;
				case "P":
					return GeneXus.Data.GXType.Geography;
				default:
					return GeneXus.Data.GXType.Char;
			}
		}

		/// <summary>
		/// Same as DB2UDB, except that dates bind as DateAsChar in date-as-char mode. This is the
		/// only mapping that depends on that mode.
		/// </summary>
		private GeneXus.Data.GXType ParameterDataTypeDB2iSeries(string parType)
		{
			switch(parType)
			{
				case "I":
					return GeneXus.Data.GXType.Int64;
				case "R":
					return GeneXus.Data.GXType.Number;
				case "B":
					return GeneXus.Data.GXType.Int16;
				case "D":
					return privDateAsChar ? GeneXus.Data.GXType.DateAsChar : GeneXus.Data.GXType.Date;
				case "T":
					return GeneXus.Data.GXType.DateTime;
				case "G":
					return GeneXus.Data.GXType.UniqueIdentifier;
				case "P":
					return GeneXus.Data.GXType.Geography;
				default:
					return GeneXus.Data.GXType.Char;
			}
		}

		/// <summary>
		/// Booleans bind as Byte and strings as NChar.
		/// </summary>
		private GeneXus.Data.GXType ParameterDataTypeSAPHana(string parType)
		{
			switch(parType)
			{
				case "I":
					return GeneXus.Data.GXType.Int64;
				case "R":
					return GeneXus.Data.GXType.Number;
				case "B":
					return GeneXus.Data.GXType.Byte;
				case "D":
					return GeneXus.Data.GXType.Date;
				case "T":
					return GeneXus.Data.GXType.DateTime;
				case "G":
					return GeneXus.Data.GXType.UniqueIdentifier;
				case "P":
					return GeneXus.Data.GXType.Geography;
				default:
					return GeneXus.Data.GXType.NChar;
			}
		}

		/// <summary>
		/// Explicit interface implementation that passes the call unchanged to DataStoreHelperBase.
		/// </summary>
		void IDataStoreHelper.setParameters(int cursor, GeneXus.Data.NTier.IFieldSetter rslt, object[] parms)
		{
			base.setParameters(cursor, rslt, parms);
		}
	}
    #endregion
}
