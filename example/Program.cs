// The caller's part: a short console program that calls the external objects as a GeneXus app does.
//   Example.exe sql <output types> "<sql with &name& parameters>" [<type>:<name>=<value> ...]
//   Example.exe dp <count>
using System;
using System.Collections.Generic;
using System.Linq;
using QueryViewer.Services;

public static class Program
{
	/// <summary>
	/// Exit codes are 0 on success, 1 when the called object returns an error description, and 2
	/// for a wrong argument shape. "sql" needs at least the output types and the statement, and any
	/// further arguments become parameters. "dp" takes exactly one count.
	/// </summary>
	public static int Main(string[] args)
	{
		if (args.Length >= 3 && args[0] == "sql")
			return Sql(args[1], args[2], args.Skip(3));
		if (args.Length == 2 && args[0] == "dp")
			return Dataprovider(args[1]);
		Console.Error.WriteLine("usage: Example.exe sql <output types, e.g. ICD> \"<sql with &name& parameters>\" [<type>:<name>=<value> ...]");
		Console.Error.WriteLine("       Example.exe dp <count>");
		return 2;
	}

	/// <summary>
	/// Each character of types becomes one output type entry, so "ICD" is passed as ["I", "C",
	/// "D"].
	/// </summary>
	private static int Sql(string types, string sql, IEnumerable<string> parameterArgs)
	{
		List<Sdtgxpl_Parameter> parameters = new List<Sdtgxpl_Parameter>();
		foreach (string arg in parameterArgs)
		{
			// The split uses the first colon and the first '='. For example, "I:id=5" gives type
			// "I", name "id" and value "5", and a value such as "a=b" in "C:x=a=b" is kept whole.
			int colon = arg.IndexOf(':');
			int equals = arg.IndexOf('=');
			parameters.Add(new Sdtgxpl_Parameter { gxTpr_Type = arg.Substring(0, colon), gxTpr_Name = arg.Substring(colon + 1, equals - colon - 1), gxTpr_Value = arg.Substring(equals + 1) });
		}
		// The datastore name "Default" both selects the datastore and looks up its DBMS in the
		// configuration. No app settings are passed.
		Sdtgxpl_Recordset recordset = new gxpl_DBAccess().ExecuteSQL("Default", new gxpl_Config().GetDBMS("Default"), null, sql,
			types.Select(type => type.ToString()).ToList(), parameters, new List<Sdtgxpl_AppSetting>());
		// Failures come back in gxTpr_Errdsc, not as exceptions. It starts as "", so an empty
		// string means success.
		if (recordset.gxTpr_Errdsc != "")
		{
			Console.Error.WriteLine(recordset.gxTpr_Errdsc);
			return 1;
		}
		foreach (Sdtgxpl_Row row in recordset.gxTpr_Rows)
			Console.WriteLine(string.Join("\t", row.gxTpr_Columns.Select(column => column.gxTpr_Isnull ? "NULL" : column.gxTpr_Value)));
		return 0;
	}

	private static int Dataprovider(string count)
	{
		Sdtgxpl_SDTStructCol structs = new gxpl_DPAccess().ExecuteDataprovider(SampleDataproviderInfo("SampleDP"),
			new List<Sdtgxpl_Parameter> { new Sdtgxpl_Parameter { gxTpr_Name = "count", gxTpr_Type = "I", gxTpr_Value = count } });
		if (structs.gxTpr_Errdsc != "")
		{
			Console.Error.WriteLine(structs.gxTpr_Errdsc);
			return 1;
		}
		foreach (Sdtgxpl_SDTStruct sdtStruct in structs.gxTpr_Sdtstructs)
		{
			Console.WriteLine("-");
			Print(sdtStruct, "  ");
		}
		return 0;
	}

	/// <summary>
	/// Simple items print on one line with their values joined by ", ". Nested items print their
	/// name, then each inner struct recurses two spaces deeper, for example "  Tags: tag1, tag2".
	/// </summary>
	private static void Print(Sdtgxpl_SDTStruct sdtStruct, string indent)
	{
		foreach (Sdtgxpl_SDTItem item in sdtStruct.gxTpr_Items)
		{
			if (item.gxTpr_Issimpleitem)
			{
				Console.WriteLine(indent + item.gxTpr_Name + ": " + string.Join(", ", item.gxTpr_Simplecol));
				continue;
			}
			Console.WriteLine(indent + item.gxTpr_Name + ":");
			foreach (Sdtgxpl_SDTStruct inner in item.gxTpr_Structcol)
				Print(inner, indent + "  ");
		}
	}

	// The output description of the sample data provider (example/sampledp): a collection of SampleItem.
	public static Sdtgxpl_DataproviderInfo SampleDataproviderInfo(string name)
	{
		// These structs describe shape only and hold no values. The same address template serves
		// the single Address and the Branches collection.
		Sdtgxpl_SDTStruct address = Struct(Simple("City", "C", false));
		Sdtgxpl_SDTStruct sampleItem = Struct(Simple("Name", "C", false), Simple("Born", "D", false), Simple("Tags", "C", true),
			Nested("Address", address, false), Nested("Branches", address, true));
		Sdtgxpl_DataproviderInfo dpInfo = new Sdtgxpl_DataproviderInfo { gxTpr_Namespace = "GeneXus.Programs", gxTpr_Name = name, gxTpr_Iscollection = true };
		dpInfo.gxTpr_Outputsdt = Nested("SampleItem", sampleItem, true);
		return dpInfo;
	}

	private static Sdtgxpl_SDTStruct Struct(params Sdtgxpl_SDTItem[] items)
	{
		Sdtgxpl_SDTStruct sdtStruct = new Sdtgxpl_SDTStruct();
		sdtStruct.gxTpr_Items.AddRange(items);
		return sdtStruct;
	}

	private static Sdtgxpl_SDTItem Simple(string name, string type, bool isCollection)
	{
		return new Sdtgxpl_SDTItem { gxTpr_Name = name, gxTpr_Type = type, gxTpr_Issimpleitem = true, gxTpr_Iscollection = isCollection };
	}

	private static Sdtgxpl_SDTItem Nested(string name, Sdtgxpl_SDTStruct template, bool isCollection)
	{
		Sdtgxpl_SDTItem item = new Sdtgxpl_SDTItem { gxTpr_Name = name, gxTpr_Iscollection = isCollection };
		// A nested item's Structcol holds a single template struct that describes the members of
		// every entry.
		item.gxTpr_Structcol.Add(template, 0);
		return item;
	}
}
