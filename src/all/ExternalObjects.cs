/*
 * Exposes configuration lookups, decryption, ad-hoc SQL execution and data provider calls as plain
 * methods that return generic structures. ExecuteSQL in gxpl_DBAccess turns the caller's GX type
 * letters ("I", "R", "C", "B", "D", "T") into one-element result buffers. It rewrites "&name&"
 * placeholders for the target DBMS and hands the SQL to a DataStoreProvider built on dsHelper,
 * which binds parameters and fills the buffers row by row. gxpl_Functions.ValueToStr then renders
 * each value as a string. gxpl_DPAccess loads a data provider assembly by name, calls its execute
 * method through reflection and copies the output into nested generic structs, guided by a
 * template. Date-as-character mode comes from datastore configuration and must agree across these
 * steps, because it decides whether "D" values travel as strings or as DateTime.
 */
using System;
using System.Reflection;
using System.Configuration;
using System.Data;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using GeneXus.XML;
using GeneXus.Configuration;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Encryption;
using GeneXus.Mail;
using GeneXus.Utils;
using GeneXus.Http;
using GeneXus.Http.Client;
using GeneXus.Http.Server;
using GeneXus.Resources;
using GeneXus.Procedure;
using GeneXus.Security;
using GeneXus.Services;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;

/// <summary>
/// Reads settings from GeneXus.Configuration.Config. Datastore settings are looked up under keys of
/// the form "Connection-&lt;dsName&gt;-&lt;setting&gt;".
/// </summary>
public class gxpl_Config
{
   /// <summary>
   /// Maps the configured DBMS value to the name the rest of this file switches on. For dsName
   /// "Default" it reads "Connection-Default-DBMS"; "oracle7" becomes "Oracle" and "as400" becomes
   /// "DB2iSeries". Any unrecognized value falls through to "SQLServer".
   /// </summary>
   public string GetDBMS( string dsName )
   {
    	string DBMS ;
    	string key ;
    	DBMS = "";
    	key = "Connection-" + dsName + "-";
    	GeneXus.Configuration.Config.GetValueOf(key + "DBMS", out DBMS);
    	switch (DBMS)
   	{
      		case "sqlserver" :
         		return "SQLServer";
      		case "oracle7" :
         		return "Oracle";
      		case "mysql" :
         		return "MySQL";
      		case "postgresql" :
         		return "PostgreSQL";
      		case "informix" :
         		return "Informix";
      		case "db2" :
         		return "DB2UDB";
      		case "as400" :
         		return "DB2iSeries";
      		default :
         		return "SQLServer";
   	}
   }

   /// <summary>
   /// Returns the raw DB2400_DATE_DATATYPE setting for the datastore, which
   /// gxpl_Functions.DateAsChar compares with "Character".
   /// </summary>
   public string GetDB2iSeriesDateDatatype( string dsName )
   {
    	string DB2400_DATE_DATATYPE ;
    	string key ;
    	DB2400_DATE_DATATYPE = "";
    	key = "Connection-" + dsName + "-";
    	GeneXus.Configuration.Config.GetValueOf(key + "DB2400_DATE_DATATYPE", out DB2400_DATE_DATATYPE);
    	return DB2400_DATE_DATATYPE;
   }

   public string GetDateFmt( string language )
   {
    	string datefmt ;
    	datefmt = GeneXus.Configuration.Config.GetLanguageProperty(language, "date_fmt");
    	return datefmt;
   }

   /// <summary>
   /// Reads the YearLimit setting as a number. A value that long.TryParse rejects, such as "abc",
   /// leaves yearlimit_num at 0, so the method returns 0.
   /// </summary>
   public long GetYearLimit( )
   {
    	string yearlimit ;
    	long yearlimit_num ;
    	yearlimit = "";
    	yearlimit_num = 0;
    	GeneXus.Configuration.Config.GetValueOf("YearLimit", out yearlimit);
    	long.TryParse(yearlimit, out yearlimit_num);
    	return yearlimit_num;
   }

   public string  GetDecimalPoint(string language)
   {
 	   string decimalpoint;
 	   decimalpoint = GeneXus.Configuration.Config.GetLanguageProperty(language, "decimal_point");
 	   return decimalpoint;
   }

   /// <summary>
   /// Generic form of the per-datastore lookup. With dsName "Default" and key "DBMS" it reads the
   /// same setting GetDBMS reads, but returns it without mapping.
   /// </summary>
   public string  GetDatastoreKeyValue(string dsName, string key)
   {
 	   string key_value;
 	   string aux_key;
 	   key_value = "";
 	   aux_key = "Connection-" + dsName + "-";
 	   GeneXus.Configuration.Config.GetValueOf(aux_key + key, out key_value);
 	   return key_value;
   }

}
public class gxpl_Crypto
{
   /// <summary>
   /// Delegates to Crypto.Decrypt64, passing the encoded value and the key unchanged and returning
   /// its result.
   /// </summary>
   public string Decrypt( string value ,
                          string key )
   {
    	string uRetVal ;
    	uRetVal = GeneXus.Encryption.Crypto.Decrypt64(value, key) ;
    	return uRetVal ;
   }

}
public class gxpl_DBAccess
{
	/// <summary>
	/// ProcessParameters produces SQLSentence and ParmArray. dateAsChar and DBMS are overwritten at
	/// the start of each ExecuteSQL call and read by the helpers it calls.
	/// </summary>
	string SQLSentence;
	object[] ParmArray;
	bool dateAsChar;
	string DBMS;
	/// <summary>
	/// dbms must be one of the names GetDBMS returns, because the placeholder, bind-type and
	/// "Oracle" checks compare against those names. Each returned row holds one string per GXTypes
	/// entry, and Errdsc stays empty when execution succeeds.
	/// </summary>
	public GXplorer.Services.Sdtgxpl_Recordset ExecuteSQL(string dsName, string dbms, GXplorer.Services.Sdtgxpl_ConnectionInfo connInfo, string sqlSentence, GeneXus.Utils.GxSimpleCollection GXTypes, GXplorer.Services.GxObjectCollection bindParameters, GXplorer.Services.GxObjectCollection appSettings)
	{
		// The datastore name comes from dsName, or from connInfo when dsName is empty. This mode
		// must be set before the buffers are built and before ProcessParameters runs, since both
		// read it.
		dateAsChar = gxpl_Functions.DateAsChar(dsName == "" ? connInfo.gxTpr_Datastore : dsName);
		DBMS = dbms;
		// One buffer per expected result column, in GXTypes order. Each buffer is a one-element
		// array so dsHelper.getResults can write into it and this method can read the same slot
		// after every fetch. For example, types "I","C" give {long[1], string[1]}.
		object[] args = new object[GXTypes.Count];
		object type;
		int i = 0;
		foreach (string GXType in GXTypes)
		{
			switch (GXType)
			{
				case "I" :
					type = new long[]{0};
					break;
				case "R" :
					type = new decimal[]{0m};
					break;
				case "C" :
					type = new string[]{""};
					break;
				case "B" :
					type = new bool[]{false};
					break;
				case "D" :
					if (dateAsChar)
						type = new string[]{""};
					else
						type = new DateTime[]{DateTime.MinValue};
					break;
				case "T" :
					type = new DateTime[]{DateTime.MinValue};
					break;
				default :
					type = new string[]{""};
					break;
			}
			args[i] = type;
			i++;
		}
		// The provider takes an array of buffer sets indexed by cursor. Only cursor 0 exists,
		// matching the single cursor from dsHelper.getCursors.
		object[][] GXvarResults = new object[1][];
		GXvarResults[0] = args;
		IGxContext context = new GxContext();
		context.localCookies = new System.Web.HttpCookieCollection();
		DataStoreUtil.LoadDataStores(context);
		IDataStoreProvider dsp;
		// With no datastore name, the connection named by connInfo is rebuilt with the caller's
		// user, password and connection data. It is disconnected first so the new values take
		// effect on FullConnect.
		if (dsName == "")
		{
			dsName = connInfo.gxTpr_Datastore;
			GeneXus.Data.ADO.GxDataStore ds = (GeneXus.Data.ADO.GxDataStore)context.GetDataStore(dsName);
			ds.Connection.Disconnect();
			ds.Connection.UserId = connInfo.gxTpr_Username;
			ds.Connection.UserPassword = connInfo.gxTpr_Userpassword;
			ds.Connection.Data = connInfo.gxTpr_Connectiondata;
			ds.Connection.FullConnect();
		}
		// DBMSs whose marker is "?" bind by position, so the parameter list is rebuilt in the
		// order placeholders appear in the text. With SQL "x = &b& and y = &a& or z = &b&" and
		// parameters a, b, the SortedList keyed by character offset yields b, a, b: one bound
		// value per occurrence.
		if (dbmsHelper.DBMSParameterName(DBMS, "") == "?")
		{
			System.Collections.Generic.SortedList<int, object> occurrences = new System.Collections.Generic.SortedList<int, object>();
			for (int j = 1; j <= bindParameters.Count; j++)
			{
				string placeholder = "&" + ((GXplorer.Services.Sdtgxpl_Parameter)bindParameters.Item(j)).gxTpr_Name + "&";
				for (int at = sqlSentence.IndexOf(placeholder); at >= 0; at = sqlSentence.IndexOf(placeholder, at + placeholder.Length))
					occurrences[at] = bindParameters.Item(j);
			}
			// The rebuilt list replaces the caller's collection for both ProcessParameters and
			// dsHelper, so ParmArray and the bind descriptors share the same count and order.
			bindParameters = new GXplorer.Services.GxObjectCollection();
			foreach (object par in occurrences.Values)
				bindParameters.Add(par, 0);
		}
		// Must run before dsHelper is built, because dsHelper receives the rewritten SQLSentence.
		// A value that fails to parse throws here, outside the try block, so it reaches the caller
		// instead of Errdsc.
		ProcessParameters(sqlSentence, bindParameters);
		ProcessAppSettings(appSettings);
		dsp = new DataStoreProvider(context, new dsHelper(dsName, DBMS, SQLSentence, GXTypes, dateAsChar, bindParameters), GXvarResults);
		GXplorer.Services.Sdtgxpl_Recordset recordset = new GXplorer.Services.Sdtgxpl_Recordset(); 
		recordset.gxTpr_Errdsc = "";
		try
		{
			// Errors during execution or fetching are reported through Errdsc, and rows already
			// read are kept. close and CloseConnections run in either case.
			dsp.execute(0, ParmArray);
			// Each pass copies the current row out of the shared buffers, formats every column
			// with ValueToStr, and advances the cursor until it reports EOF.
			while(dsp.getStatus(0) != Cursor.EOF)
			{
				GXplorer.Services.Sdtgxpl_Row rItem = new GXplorer.Services.Sdtgxpl_Row();
				i = 0;
				foreach (string GXType in GXTypes)
				{
					switch (GXType)
					{
						case "I" :
							type = ((long[])args[i])[0];
							break;
						case "R" :
							type = ((decimal[])args[i])[0];
							break;
						case "C" :
							type = ((string[])args[i])[0];
							break;
						case "B" :
							type = ((bool[])args[i])[0];
							break;
						case "D" :
							if (dateAsChar)
								type = ((string[])args[i])[0];
							else
								type = ((DateTime[])args[i])[0];
							break;
						case "T" :
							type = ((DateTime[])args[i])[0];
							break;
						default :
							type = ((string[])args[i])[0];
							break;
					}
					string colType = gxpl_Functions.ValueToStr(type, GXType, dateAsChar);
					rItem.gxTpr_Columns.Add(colType, 0);
					i++;
				}
				recordset.gxTpr_Rows.Add(rItem, 0);
				dsp.readNext(0);
			}
		}
		catch (Exception e)
		{
			recordset.gxTpr_Errdsc = e.Message;
		}
		finally
		{
			dsp.close(0);
			context.CloseConnections();
		}
		return recordset;
	}
	/// <summary>
	/// Replaces every "&amp;name&amp;" in the SQL with the marker from dbmsHelper and parses each
	/// value into ParmArray by its GX type. "R" uses the invariant culture, so "1.5" is read as 1.5
	/// whatever the server culture. ParmArray index i-1 matches collection position i, which
	/// dsHelper.setParameters relies on.
	/// </summary>
	private void ProcessParameters(string sqlSentence, IGxCollection parameters)
	{
		SQLSentence = sqlSentence;
		ParmArray = new object[parameters.Count];
		for (int i = 1; i <= parameters.Count; i++)
		{
			GXplorer.Services.Sdtgxpl_Parameter par = (GXplorer.Services.Sdtgxpl_Parameter)parameters.Item(i);
			SQLSentence = SQLSentence.Replace("&" + par.gxTpr_Name + "&", dbmsHelper.DBMSParameterName(DBMS, par.gxTpr_Name));
			switch (par.gxTpr_Type)
			{
				case "I" :
					ParmArray[i - 1] = Int64.Parse(par.gxTpr_Value);
					break;
				case "R" :
					ParmArray[i - 1] = Decimal.Parse(par.gxTpr_Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					break;
				case "C" :
					ParmArray[i - 1] = par.gxTpr_Value;
					break;
				case "B" :
					ParmArray[i - 1] = Boolean.Parse(par.gxTpr_Value);
					break;
				case "D" :
					if (dateAsChar)
						ParmArray[i - 1] = par.gxTpr_Value;
					else
						ParmArray[i - 1] = DateTime.Parse(par.gxTpr_Value);
					break;
				case "T" :
					ParmArray[i - 1] = DateTime.Parse(par.gxTpr_Value);
					break;
				default :
					ParmArray[i - 1] = par.gxTpr_Value;
					break;
			}
		}
	}
	/// <summary>
	/// Applies recognized settings before the data store provider is created. Only
	/// "StorageTimeZone" is handled: its value is parsed as a StorageTimeZonePty name, and
	/// Enum.Parse throws for a name outside that enum. Other keys are ignored.
	/// </summary>
	private void ProcessAppSettings(IGxCollection appSettings)
	{
		for (int i = 1; i <= appSettings.Count; i++)
		{
			GXplorer.Services.Sdtgxpl_AppSetting appSetting = (GXplorer.Services.Sdtgxpl_AppSetting)appSettings.Item(i);
			switch (appSetting.gxTpr_Key)
			{
				case "StorageTimeZone":
					GeneXus.Configuration.Preferences.StorageTimeZonePty timezonePty
						= (GeneXus.Configuration.Preferences.StorageTimeZonePty)Enum.Parse(typeof(GeneXus.Configuration.Preferences.StorageTimeZonePty), appSetting.gxTpr_Value);
					GeneXus.Configuration.Preferences.setStorageTimezonePty(timezonePty);
					break;
				default:
					break;
			}
		}
	}
}
/// <summary>
/// Describes the single cursor for the statement. It holds the rewritten SQL, the result GX types
/// and the parameter list, builds one CursorDef named "gxpl0001", and supplies the callbacks the
/// provider uses to bind parameters and read columns.
/// </summary>
public class dsHelper : DataStoreHelperBase, IDataStoreHelper
{
	string DBMS;
	string DSName;
	string SQLSentence;
	CursorDef cdef;
	GxSimpleCollection GXTypes;
	bool dateAsChar;
	GeneXus.Utils.IGxCollection cmdParms;
	object[] ParmBinds;
	public dsHelper(string dsName, string dbms, string sqlSentence, GxSimpleCollection GXTypes, bool DateAsChar, GeneXus.Utils.IGxCollection parameters) : base()
	{
		DSName = dsName;
		DBMS = dbms;
		SQLSentence = sqlSentence;
		this.GXTypes = GXTypes;
		dateAsChar = DateAsChar;
		cmdParms = parameters;
		// The bind array depends on DBMS, dateAsChar and cmdParms, so it is built after those
		// fields are set and before the CursorDef that receives it.
		ParmBinds = LoadParmBindArray();
		cdef = new CursorDef(
		"gxpl0001"
		, SQLSentence
		, false
		, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK
		, false
		, this
		, ParmBinds
		, 100
		, 0
		, false
		, false);
	}
	/// <summary>
	/// Returns a one-element array holding a ForEachCursor over cdef; cursor index 0 in ExecuteSQL
	/// refers to it.
	/// </summary>
	public GeneXus.Data.NTier.ICursor[] getCursors()
	{
		GeneXus.Data.NTier.ADO.Cursor[] cursors = new GeneXus.Data.NTier.ADO.Cursor[1];
		cursors[0] = new ForEachCursor(cdef);
		return cursors;
	}
	/// <summary>
	/// Reads the current row into the buffers built by ExecuteSQL. Buffer i gets column i+1,
	/// because the field getter counts from 1. The cast for each buffer must match the array type
	/// ExecuteSQL created for the same GX type.
	/// </summary>
	public void getResults( int cursor ,
                           GeneXus.Data.NTier.IFieldGetter rslt ,
                           Object[] buf )
   	{
		int i = 0;
		foreach (string GXType in GXTypes)
		{
			switch (GXType)
   			{
   				case "I":
         				((Int64[])buf[i])[0] = rslt.getLong(i + 1);
         				break;
   				case "R":
         				((Decimal[])buf[i])[0] = rslt.getDecimal(i + 1);
         				break;
   				case "C":
         				((String[])buf[i])[0] = rslt.getString(i + 1, 0);
         				break;
   				case "B":
         				((Boolean[])buf[i])[0] = rslt.getBool(i + 1);
         				break;
   				case "D" :
   					// In char mode, a column holding only digits is kept as is; otherwise it is
   					// read as a date-time and written as yyyyMMdd. Either way, ValueToStr can
   					// slice it by position.
   					if (dateAsChar)
   					{
   						string resultdata = rslt.getString(i + 1, 0);
		  				if (Regex.Match(resultdata, "^[0-9]+$").Success)
		  					((String[])buf[i])[0] = resultdata;
		  				else
		  				{
		  					DateTime p1 = rslt.getGXDateTime(i + 1);
	  							((String[])buf[i])[0] = p1.ToString("yyyyMMdd");
		  				}
   					}
   					else
						((DateTime[])buf[i])[0] = rslt.getGXDate(i + 1);
   					break;
   				case "T" :
   					((DateTime[])buf[i])[0] = rslt.getGXDateTime(i + 1);
   					break;
   				default:
   					((String[])buf[i])[0] = rslt.getString(i + 1, 0);
         			break;
   			}
			i++;
		}
   	}
	/// <summary>
	/// Binds each value in parms to its 1-based position, taking the type from the matching entry
	/// in cmdParms. For the "Oracle" DBMS, strings, including char-mode dates, go through
	/// SetParameterChar. A parameter whose type letter is not listed is not bound.
	/// </summary>
	public void setParameters( int cursor ,
                              GeneXus.Data.NTier.IFieldSetter rslt ,
                              Object[] parms )
   	{
   		for (int i=1; i <= cmdParms.Count; i++)
   		{
     			GXplorer.Services.Sdtgxpl_Parameter par = (GXplorer.Services.Sdtgxpl_Parameter)cmdParms.Item(i);
     			switch (par.gxTpr_Type)
     			{
        			case "I":
           				rslt.SetParameter(i, (long)parms[i-1]);
           				break;
				case "R":
           				rslt.SetParameter(i, (decimal)parms[i-1]);
           				break;
        			case "C":
           				if (DBMS == "Oracle")
              					rslt.SetParameterChar(i, (String)parms[i-1]);
           				else
              					rslt.SetParameter(i, (String)parms[i-1]);
           				break;
        			case "B":
           				rslt.SetParameter(i, (bool)parms[i-1]);
           				break;
        			case "D":
           				if (dateAsChar)
           				{
              					if (DBMS == "Oracle")
                 					rslt.SetParameterChar(i, (String)parms[i-1]);
              					else
                 					rslt.SetParameter(i, (String)parms[i-1]);
           				}
           				else
              					rslt.SetParameter(i, (DateTime)parms[i-1]);
           				break;
				case "T":
					rslt.SetParameterDatetime(i, (DateTime)parms[i - 1]);
					break;
        			default :
           				break;
     			}
   		}
   	}
   	public override string getDataStoreName( )
   	{
      		return DSName;
   	}
   	private object[] LoadParmBindArray()
	{
		object[] parameters = new object[cmdParms.Count];
		for (int i = 1; i <= cmdParms.Count; i++)
		{
			GXplorer.Services.Sdtgxpl_Parameter par = (GXplorer.Services.Sdtgxpl_Parameter)cmdParms.Item(i);
			string paramName = (DBMS == "SQLServer") ? dbmsHelper.DBMSParameterName(DBMS, par.gxTpr_Name) : par.gxTpr_Name ;
			int dataType = ParameterDataType(par.gxTpr_Type);
			switch (par.gxTpr_Type)
			{
				case "I":
					parameters[i-1] = new object[]{paramName, dataType, 18, 0};
					break;
				case "R":
					parameters[i-1] = new object[]{paramName, dataType, 18, 2};
					break;
				case "C":
					parameters[i-1] = new object[]{paramName, dataType, 20, 0};
					break;
				case "B":
					parameters[i-1] = new object[]{paramName, dataType, 4, 0};
					break;
				case "D":
					if (dateAsChar)
						parameters[i-1] = new object[]{paramName, dataType, 8, 0};
					else
						parameters[i-1] = new object[]{paramName, dataType, 8, 0};
					break;
				case "T":
					parameters[i-1] = new object[]{paramName, dataType, 10, 8};
					break;
				default :
					parameters[i-1] = new object[]{paramName, dataType, 20, 0};
					break;
			}
		}
		return parameters;
	}
   	/// <summary>
   	/// Picks the type-code table for the DBMS. An unknown DBMS uses the SQLServer table, as GetDBMS
   	/// and DBMSParameterName also fall back to SQLServer.
   	/// </summary>
   	private int ParameterDataType(string parType)
   	{
    		switch (DBMS)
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
    			case "Oracle":
    				return ParameterDataTypeOracle(parType);
    			case "PostgreSQL":
    				return ParameterDataTypePostgreSQL(parType);
    			default:
    				return ParameterDataTypeSQLServer(parType);
    		}
   	}
   	/// <summary>
   	/// Each of these per-DBMS tables returns the integer type code placed in the bind descriptor.
   	/// In every table, "D" in char mode and unknown letters return the same code as "C".
   	/// </summary>
   	private int ParameterDataTypeSQLServer(string parType)
   	{
    		switch (parType)
    		{
    			case "I":
       				return 5 ;
    			case "R":
       				return 5 ;
    			case "C" :
       				return 3 ;
    			case "B" :
       				return 2 ;
    			case "D":
       				if (dateAsChar)
       					return 3;
       				else
          				return 4;
    			case "T":
       				return 4;
    			default:
       				return 3 ;
    		}
   	}

   	private int ParameterDataTypeMySQL(string parType)
   	{
    		switch (parType)
    		{
    			case "I":
       				return 12 ;
    			case "R":
       				return 15 ;
    			case "C":
       				return 16 ;
    			case "B" :
       				return 2 ;
    			case "D":
       				if (dateAsChar)
       					return 16 ;
       				else
       					return 5 ;
    			case "T":
       				return 6 ;
    			default:
       				return 16;
    		}
   	}
   	private int ParameterDataTypeOracle(string parType)
   	{
    		switch (parType)
    		{
    			case "I":
       				return 13;
    			case "R":
       				return 13;
    			case "C":
       				return 3;
    			case "B" :
       				return 23;
    			case "D":
       				if (dateAsChar)
       					return 3;
       				else
          				return 6;
    			case "T":
       				return 6;
    			default:
       				return 3;
    		}
   	}
  	/// <summary>
  	/// Same scheme for "PostgreSQL": "T" has its own code, while non-char "D" shares the value 6
  	/// used by the "Oracle" table.
  	/// </summary>
  	private int ParameterDataTypePostgreSQL(string parType)
   	{
    		switch (parType)
    		{
    			case "I":
       				return 16 ;
    			case "R":
       				return 12;
    			case "C":
       				return 18;
    			case "B" :
       				return 1;
    			case "D":
       				if (dateAsChar)
       					return 18;
       				else
          				return 6 ;
    			case "T":
       				return 20 ;
    			default:
       				return 18 ;
    		}
   	}
   	private int ParameterDataTypeInformix(string parType)
   	{
    		switch (parType)
    		{
    			case "I":
       				return 17;
    			case "R":
       				return 5;
    			case "C":
       				return 0;
    			case "B" :
       				return 126;
    			case "D":
       				if (dateAsChar)
       					return 0;
       				else
          				return 7;
    			case "T":
       				return 10 ;
    			default:
       				return 0;
    		}
   	}
   	private int ParameterDataTypeDB2UDB(string parType)
   	{
    		switch (parType)
    		{
    			case "I":
       				return 3;
    			case "R":
       				return 6;
    			case "C":
       				return 12;
    			case "B" :
       				return 1;
    			case "D":
       				if (dateAsChar)
       					return 12;
       				else
           				return 9;
    			case "T":
       				return 11;
    			default:
       				return 12;
    		}
   	}
   	private int ParameterDataTypeDB2iSeries(string parType)
   	{
    		switch (parType)
    		{
    			case "I":
       				return 1;
    			case "R":
       				return 17;
    			case "C":
       				return 6;
    			case "B" :
       				return 3;
    			case "D":
       				if (dateAsChar)
       					return 6;
       				else
           				return 12;
    			case "T":
       				return 14;
    			default:
       				return 6;
    		}
   	}
}
public static class dbmsHelper
{
	public static string DBMSParameterName(string dbms, string parName)
	{
		switch (dbms)
		{
			case "SQLServer" :
				return "@" + parName;
			case "MySQL" :
			case "Informix" :
			case "DB2UDB" :
			case "DB2iSeries" :
				return "?";
			case "Oracle" :
			case "PostgreSQL" :
				return ":" + parName;
			default :
				return "@" + parName;
		}
	}
}
/// <summary>
/// Keeps loaded assemblies between calls. GXCommon is loaded only once per instance, from the
/// namespace of the first call. DataProvider is reused while its name matches the one requested.
/// </summary>
public class gxpl_DPAccess
{
	Assembly GXCommon;
	Assembly DataProvider;
	public gxpl_DPAccess()
	{
	}
	/// <summary>
	/// Creates the type "&lt;namespace&gt;.&lt;lowercased name&gt;" from the provider assembly and
	/// invokes its execute method. The leading arguments are filled from parameters in order, and
	/// the last with an empty output object. Load failures and exceptions thrown inside the try
	/// block end up in Errdsc.
	/// </summary>
	public GXplorer.Services.Sdtgxpl_SDTStructCol ExecuteDataprovider(GXplorer.Services.Sdtgxpl_DataproviderInfo dpInfo, GXplorer.Services.GxObjectCollection parameters)
	{
		GXplorer.Services.Sdtgxpl_SDTStructCol result = new GXplorer.Services.Sdtgxpl_SDTStructCol();
		string DPNamespace = dpInfo.gxTpr_Namespace;
		LoadGXCommon(DPNamespace);
		string err;
		if (LoadDataProviderAssembly(dpInfo.gxTpr_Name, out err))
		{
			object dpInstance = DataProvider.CreateInstance(DPNamespace + "." + dpInfo.gxTpr_Name.ToLower());
			Type dpType =  dpInstance.GetType();
			MethodInfo method = dpType.GetMethod("execute");
			ParameterInfo[] methodParameters =  method.GetParameters();
			int i = 0;
			object[] executeParameters = new object[methodParameters.Length];
			// Caller parameters map by position onto execute's parameters, each converted to the
			// declared type of its target.
			foreach (GXplorer.Services.Sdtgxpl_Parameter par in parameters)
			{
				object parameter = parseParameter(par.gxTpr_Type, par.gxTpr_Value, methodParameters[i].ParameterType);
				executeParameters[i] = parameter;
				i++;
			}
			// The last execute parameter receives the output. A collection output gets a
			// GxObjectCollection from the common assembly. Otherwise the by-reference parameter
			// type is instantiated after FixTypeName strips the "&" that reflection appends to
			// by-ref type names, e.g. "Ns.SdtX&" becomes "Ns.SdtX".
			if (dpInfo.gxTpr_Iscollection)
				executeParameters[methodParameters.Length-1] = GXCommon.CreateInstance(DPNamespace + ".GxObjectCollection");
			else
			{
				string outParam = FixTypeName(methodParameters[methodParameters.Length-1].ParameterType.FullName);
				executeParameters[methodParameters.Length-1] = GXCommon.CreateInstance(outParam);
			}
			try
			{
				result.gxTpr_Errdsc = "";
				method.Invoke(dpInstance, executeParameters);
				// MethodInfo.Invoke writes by-reference arguments back into the argument array, so
				// the filled output is read from its last slot.
				object returnedSdt = executeParameters[methodParameters.Length-1];
				// The first struct of the declared output SDT is the template naming the
				// properties to copy. If either the provider or the SDT is marked as a collection,
				// the output is converted element by element.
				GXplorer.Services.Sdtgxpl_SDTStruct templateSdtStruct = dpInfo.gxTpr_Outputsdt.gxTpr_Structcol.Item(1) as GXplorer.Services.Sdtgxpl_SDTStruct;
				if (dpInfo.gxTpr_Iscollection || dpInfo.gxTpr_Outputsdt.gxTpr_Iscollection)
					SdtColToGenericSdtCol(returnedSdt as IGxCollection, result, templateSdtStruct);
				else
				{
					GXplorer.Services.Sdtgxpl_SDTStruct genericSdt = SdtToGenericSdt(returnedSdt, templateSdtStruct);
					result.gxTpr_Sdtstructs.Add(genericSdt, 0);
				}
			}
			catch (Exception e)
			{
				result.gxTpr_Errdsc = e.Message;
			}
		}
		else
			result.gxTpr_Errdsc = err;
		return result;
	}
	private void LoadGXCommon(string DPNamespace)
	{
		if (GXCommon == null)
		{
			GXCommon = Assembly.Load(DPNamespace + ".Common");
		}
	}
	/// <summary>
	/// Returns true without reloading when the cached assembly's simple name equals dpName,
	/// ignoring case. Otherwise it loads the assembly; on failure it leaves the previous assembly
	/// cached and returns the message in err.
	/// </summary>
	private bool LoadDataProviderAssembly(string dpName, out string err)
	{
		bool success;
		if (DataProvider == null || !DataProvider.GetName().Name.Equals(dpName, StringComparison.OrdinalIgnoreCase))
		{
			try
			{
				DataProvider = Assembly.Load(dpName);
				err = "";
				success = true;
			}
			catch (Exception e)
			{
				err = "Error loading dataprovider. " + e.Message + " Did you set the 'Expose as Web Service' property to true?";
				success = false;
			}
		}
		else
		{
			err = "";
			return true;
		}
		return success;
	}
	private void SdtColToGenericSdtCol(IGxCollection colSdt, GXplorer.Services.Sdtgxpl_SDTStructCol sdt_structcol, GXplorer.Services.Sdtgxpl_SDTStruct templateSdtStruct)
	{
		for (int i = 1; i <= colSdt.Count; i++)
		{
			object sdt = colSdt.Item(i);
			GXplorer.Services.Sdtgxpl_SDTStruct genericSdt = SdtToGenericSdt(sdt, templateSdtStruct);
			sdt_structcol.gxTpr_Sdtstructs.Add(genericSdt, 0);
		}
	}
	/// <summary>
	/// Builds a generic struct by walking the template's items and reading each matching gxTpr_
	/// property through reflection. A simple item becomes one string in Simplecol, and a collection
	/// item becomes strings or recursively converted structs. Any other item is a nested struct,
	/// converted with the first struct of its own Structcol as template.
	/// </summary>
	private GXplorer.Services.Sdtgxpl_SDTStruct SdtToGenericSdt(object sdt, GXplorer.Services.Sdtgxpl_SDTStruct templateSdtStruct)
	{
		GXplorer.Services.Sdtgxpl_SDTStruct output = new GXplorer.Services.Sdtgxpl_SDTStruct();
		for (int j = 1; j <= templateSdtStruct.gxTpr_Items.Count; j++)
		{
			GXplorer.Services.Sdtgxpl_SDTItem item = templateSdtStruct.gxTpr_Items.Item(j) as GXplorer.Services.Sdtgxpl_SDTItem;
			string itemName = item.gxTpr_Name;
			PropertyInfo property = sdt.GetType().GetProperty(GetPropertyName(itemName));
			string itemType = item.gxTpr_Type;
			GXplorer.Services.Sdtgxpl_SDTItem genericItem = new GXplorer.Services.Sdtgxpl_SDTItem();
			genericItem.gxTpr_Name = itemName;
			if (item.gxTpr_Issimpleitem && !item.gxTpr_Iscollection)
			{
				object val = property.GetValue(sdt, null);
				genericItem.gxTpr_Type = itemType;
				genericItem.gxTpr_Issimpleitem = true;
				genericItem.gxTpr_Iscollection = false;
				genericItem.gxTpr_Simplecol.Add(gxpl_Functions.ValueToStr(val, itemType, false), 0);
			}
			else
			if (item.gxTpr_Iscollection)
			{
				genericItem.gxTpr_Iscollection = true;
				IGxCollection col = property.GetValue(sdt, null) as IGxCollection;
				for (int i = 1; i <= col.Count; i++)
				{
					object val = col.Item(i);
					if (item.gxTpr_Issimpleitem)
						genericItem.gxTpr_Simplecol.Add(gxpl_Functions.ValueToStr(val, itemType, false), 0);
					else
					{
						GXplorer.Services.Sdtgxpl_SDTStruct itemTemplateSdtStruct = item.gxTpr_Structcol.Item(1) as GXplorer.Services.Sdtgxpl_SDTStruct; 
						GXplorer.Services.Sdtgxpl_SDTStruct innerSdt = SdtToGenericSdt(val, itemTemplateSdtStruct);
						genericItem.gxTpr_Structcol.Add(innerSdt, 0);
					}
				}
				if (item.gxTpr_Issimpleitem)		
				{
					genericItem.gxTpr_Issimpleitem = true;
					genericItem.gxTpr_Type = itemType;
				}
				else
					genericItem.gxTpr_Issimpleitem = false;
			}
			else
			{
				object val = property.GetValue(sdt, null);
				genericItem.gxTpr_Issimpleitem = false;
				genericItem.gxTpr_Iscollection = false;
				GXplorer.Services.Sdtgxpl_SDTStruct itemTemplateSdtStruct = item.gxTpr_Structcol.Item(1) as GXplorer.Services.Sdtgxpl_SDTStruct; 
				GXplorer.Services.Sdtgxpl_SDTStruct innerSdt = SdtToGenericSdt(val, itemTemplateSdtStruct);
				genericItem.gxTpr_Structcol.Add(innerSdt, 0);
			}
			output.gxTpr_Items.Add(genericItem, 0);
		}
		return output;
	}
	/// <summary>
	/// Converts a caller string to the type execute expects. "I" picks Int16, Int32 or Int64 by the
	/// target type, so "7" for an int parameter becomes Int32 7. "R" parses with en-US rules, so
	/// "2.5" is 2.5. "D" and "T" use Convert.ToDateTime with the current culture, and an unlisted
	/// letter yields null.
	/// </summary>
	private object parseParameter(string GXType, string value, Type realType)
	{
		object parameter = null;
		switch (GXType)
		{
			case "I":
				if (realType == typeof(short))
					parameter = Convert.ToInt16(value);
				else if (realType == typeof(int))
					parameter = Convert.ToInt32(value);
				else
					parameter = Convert.ToInt64(value);
				break;
			case "R":
				parameter = Convert.ToDecimal(value, new System.Globalization.CultureInfo("en-US"));
				break;
			case "C":
				parameter = value;
				break;
			case "B":
				parameter = Convert.ToBoolean(value);
				break;
			case "D":
			case "T":
				parameter = Convert.ToDateTime(value);
				break;
		}
		return parameter;
	}
	private string FixTypeName(string typeName)
	{
		if (typeName.EndsWith("&"))
			return typeName.Substring(0, typeName.Length-1);
		return typeName;
	}
	private string GetPropertyName(string Name)
	{
		// First letter upper-cased, the rest lower-cased, so "customerName" becomes
		// "gxTpr_Customername".
		return "gxTpr_" + Name.Substring(0,1).ToUpper() + Name.Substring(1, Name.Length-1).ToLower();
	}
}
public class gxpl_Encoding
{
	/// <summary>
	/// Returns the string a UTF8Encoding decodes from the three fixed bytes below.
	/// </summary>
	public string GetBOM()
	{
		System.Text.Encoding utf8 = new System.Text.UTF8Encoding(true);
		byte[] cBOM = new byte[]{239,187, 191}; //'ï' '»' '¿'
		string sBOM = utf8.GetString(cBOM);
		return sBOM;
	}
}
public static class gxpl_Functions
{
	/// <summary>
	/// Renders one value as text for the generic results. "D" and "T" become yyyy-MM-dd and
	/// yyyy-MM-dd HH:mm:ss with zero padding, and a value equal to DateTimeUtil.NullDate() becomes
	/// empty. "R" swaps commas for dots, so "3,5" yields "3.5". Other types use ToString.
	/// </summary>
	public static string ValueToStr(object value, string GXType, bool DateAsChar)
	{
		string str = "";
		switch (GXType)
		{
			case "D" :
				// In char mode the value is a digit string sliced by position, so "12345678"
				// becomes "1234-56-78". "00000000" and empty text both mean no date.
				if (DateAsChar)
				{
					if ((value.ToString() == "00000000") || (value.ToString() == ""))
						str = "";
					else
						str = value.ToString().Substring(0, 4) + "-" + value.ToString().Substring(4, 2) + "-" + value.ToString().Substring(6, 2);
				}
				else
				{
					DateTime date = (DateTime)value;
					if (date.CompareTo(DateTimeUtil.NullDate()) == 0)
						str = "";
					else
						str = date.Year.ToString().PadLeft(4, '0') + "-" + date.Month.ToString().PadLeft(2, '0') + "-" + date.Day.ToString().PadLeft(2, '0');
				}
				break;
			case "T" :
				DateTime datetime = (DateTime)value;
				if (datetime.CompareTo(DateTimeUtil.NullDate())== 0)
					str = "";
				else
					str = datetime.Year.ToString().PadLeft(4, '0') + "-" + datetime.Month.ToString().PadLeft(2, '0') + "-" + datetime.Day.ToString().PadLeft(2, '0') + " " + 
                          datetime.Hour.ToString().PadLeft(2, '0') + ":" + datetime.Minute.ToString().PadLeft(2, '0') + ":" + datetime.Second.ToString().PadLeft(2, '0');
				break;
			case "R" :
				str = value.ToString().Replace(",", ".");
				break;
			default :
				str = value.ToString();
				break;
		}
		return str;
	}
	/// <summary>
	/// True only when the datastore's DB2400_DATE_DATATYPE is "Character" and its DBMS setting maps
	/// to "DB2iSeries". In that mode, "D" values are carried as digit strings instead of DateTime.
	/// </summary>
	public static bool DateAsChar(string dsName)
	{
		gxpl_Config config = new gxpl_Config();
		return ((config.GetDB2iSeriesDateDatatype(dsName) == "Character")
			&& (config.GetDBMS(dsName) == "DB2iSeries"));
	}
}
