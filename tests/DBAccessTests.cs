/*
 * Runs gxpl_DBAccess.ExecuteSQL against a live datastore and checks the recordset it returns. SQL
 * names parameters as &name&, and column types are passed as one letter per selected column. Each
 * column comes back as text with a null flag, and database errors land in Errdsc instead of being
 * thrown. The last test also sets global preferences through the call and resets them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QueryViewer.Services;
using Xunit;

// Needs the PostgreSQL datastore "Default" of App.config, loaded with sql/sample.sql (.ci/run does it).
public class DBAccessTests
{
	private static Sdtgxpl_Parameter Parameter(string name, string type, string value)
	{
		return new Sdtgxpl_Parameter { gxTpr_Name = name, gxTpr_Type = type, gxTpr_Value = value };
	}

	/// <summary>
	/// Splits a string of type letters into one code per column, so "ICRDTBG" gives I, C, R, D, T,
	/// B and G for the seven selected columns in order.
	/// </summary>
	private static List<string> Types(string types)
	{
		return types.Select(type => type.ToString()).ToList();
	}

	/// <summary>
	/// A null column is shown as "NULL:" followed by the text it still holds, so the assertions
	/// check both the null flag and the empty value that a null yields for that type.
	/// </summary>
	private static string[] Values(Sdtgxpl_Row row)
	{
		return row.gxTpr_Columns.Select(column => column.gxTpr_Isnull ? "NULL:" + column.gxTpr_Value : column.gxTpr_Value).ToArray();
	}

	[Fact]
	public void ConfiguredDatastoreFormatsColumnsByType()
	{
		// The filter excludes the customer named Bruno and anyone born on or before 1980-01-01,
		// while still letting a null birth date through; the assertions expect only ids 1 and 3.
		List<Sdtgxpl_Parameter> parameters = new List<Sdtgxpl_Parameter> { Parameter("minid", "I", "1"), Parameter("skip", "C", "Bruno"), Parameter("after", "D", "1980-01-01") };
		Sdtgxpl_Recordset recordset = new gxpl_DBAccess().ExecuteSQL("Default", "PostgreSQL", null,
			"select id, name, balance, born, created, active, code from customer where id >= &minid& and name <> &skip& and (born is null or born > &after&) order by id",
			Types("ICRDTBG"), parameters, new List<Sdtgxpl_AppSetting>());
		Assert.Equal("", recordset.gxTpr_Errdsc);
		Assert.Equal(2, recordset.gxTpr_Rows.Count);
		Assert.Equal(new[] { "1", "Ana", "10.5", "1990-01-15", "2024-01-15 10:20:30.125", "True", "0f8fad5b-d9cb-469f-a165-70867728950e" }, Values(recordset.gxTpr_Rows[0]));
		// Every column after the name is null in this row, yet each still carries its type's empty
		// text: 0 for the number, "" for date and datetime, False for the boolean and the all-zero
		// Guid for the code.
		Assert.Equal(new[] { "3", "Carla", "NULL:0", "NULL:", "NULL:", "NULL:False", "NULL:00000000-0000-0000-0000-000000000000" }, Values(recordset.gxTpr_Rows[1]));
	}

	[Fact]
	public void ParameterThatTheSqlDoesNotNameIsDropped()
	{
		List<Sdtgxpl_Parameter> parameters = new List<Sdtgxpl_Parameter> { Parameter("minid", "I", "2"), Parameter("unused", "C", "x") };
		Sdtgxpl_Recordset recordset = new gxpl_DBAccess().ExecuteSQL("Default", "PostgreSQL", null,
			"select count(*) from customer where id >= &minid&", Types("I"), parameters, new List<Sdtgxpl_AppSetting>());
		Assert.Equal("", recordset.gxTpr_Errdsc);
		Assert.Equal(new[] { "2" }, Values(recordset.gxTpr_Rows.Single()));
		// The call edits the caller's list in place: the parameter the SQL never names is removed,
		// leaving only minid.
		Assert.Equal("minid", parameters.Single().gxTpr_Name);

		// Positional placeholders (?) take one value per place, in the order of the SQL.
		parameters = new List<Sdtgxpl_Parameter> { Parameter("a", "I", "1"), Parameter("b", "C", "x") };
		new gxpl_DBAccess().ExecuteSQL("Default", "MySQL", null, "select id from customer where name = &b& and id >= &a& or name = &b&", Types("I"), parameters, new List<Sdtgxpl_AppSetting>());
		// For a positional DBMS, the list is rewritten to match the placeholders in SQL order, so
		// b appears twice.
		Assert.Equal(new[] { "b", "a", "b" }, parameters.Select(parameter => parameter.gxTpr_Name).ToArray());
	}

	[Fact]
	public void BadSqlGivesTheDatabaseMessage()
	{
		Sdtgxpl_Recordset recordset = new gxpl_DBAccess().ExecuteSQL("Default", "PostgreSQL", null,
			"select nope from customer", Types("C"), new List<Sdtgxpl_Parameter>(), new List<Sdtgxpl_AppSetting>());
		Assert.Empty(recordset.gxTpr_Rows);
		// The message comes from PostgreSQL unchanged, and no rows are returned.
		Assert.Contains("\"nope\" does not exist", recordset.gxTpr_Errdsc);
	}

	[Fact]
	public void DynamicConnectionTakesConnectionInfoAndAppSettings()
	{
		// With an empty datastore name, the connection comes from this info. The test expects
		// current_database() to be postgres, so the connection data's Database key takes effect
		// over the datastore's own database.
		Sdtgxpl_ConnectionInfo connInfo = new Sdtgxpl_ConnectionInfo { gxTpr_Datastore = "Default", gxTpr_Username = "queryviewer", gxTpr_Userpassword = "queryviewer", gxTpr_Connectiondata = "Database=postgres" };
		List<Sdtgxpl_AppSetting> appSettings = new List<Sdtgxpl_AppSetting>
		{
			new Sdtgxpl_AppSetting { gxTpr_Key = "DateDataTypeDefinition", gxTpr_Value = "Character" },
			new Sdtgxpl_AppSetting { gxTpr_Key = "StorageTimeZone", gxTpr_Value = "UTC" }
		};
		try
		{
			Sdtgxpl_Recordset recordset = new gxpl_DBAccess().ExecuteSQL("", "PostgreSQL", connInfo,
				"select current_database(), '20240115', timestamp '2024-01-15 10:20:30'", Types("CDT"), new List<Sdtgxpl_Parameter>(), appSettings);
			Assert.Equal("", recordset.gxTpr_Errdsc);
			string local = new DateTime(2024, 1, 15, 10, 20, 30, DateTimeKind.Utc).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
			Assert.Equal(new[] { "postgres", "2024-01-15", local }, Values(recordset.gxTpr_Rows.Single()));
		}
		finally
		{
			// The storage time zone is static, process-wide state set by the call, so it is reset
			// here or later tests would read times shifted to local.
			GeneXus.Configuration.Preferences.setStorageTimezonePty(GeneXus.Configuration.Preferences.StorageTimeZonePty.Undefined);
		}
	}
}
