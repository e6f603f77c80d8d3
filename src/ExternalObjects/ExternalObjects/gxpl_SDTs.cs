/*
 * These are plain data classes passed between callers and the external objects. A SQL call returns
 * a recordset of rows of column values, and a data provider call takes a description of its output
 * shape and returns a collection of structs. Each item is either simple, with its string values in
 * Simplecol, or nested, with structs in Structcol. Both recordsets and struct collections report
 * failure through an error text. Strings start as "" and collections as empty instances.
 */
using System;
using GeneXus.Utils;

namespace QueryViewer.Services
{
	// The query viewer's structured data types, with the members that the external objects use.
	public class Sdtgxpl_Recordset
	{
		/// <summary>
		/// An empty string means no error, and the example program treats any other value as a
		/// failure.
		/// </summary>
		public string gxTpr_Errdsc { get; set; } = "";
		public GxSimpleCollection<Sdtgxpl_Row> gxTpr_Rows { get; set; } = new GxSimpleCollection<Sdtgxpl_Row>();
	}

	public class Sdtgxpl_Row
	{
		public GxSimpleCollection<Sdtgxpl_Value> gxTpr_Columns { get; set; } = new GxSimpleCollection<Sdtgxpl_Value>();
	}

	public class Sdtgxpl_Value
	{
		public string gxTpr_Value { get; set; } = "";
		/// <summary>
		/// Null is carried by this flag rather than by the value, so SQL NULL and an empty string
		/// stay distinct.
		/// </summary>
		public bool gxTpr_Isnull { get; set; }
	}

	public class Sdtgxpl_Parameter
	{
		public string gxTpr_Name { get; set; } = "";
		public string gxTpr_Type { get; set; } = "";
		public string gxTpr_Value { get; set; } = "";
		public bool gxTpr_Iscollection { get; set; }
	}

	public class Sdtgxpl_ConnectionInfo
	{
		public string gxTpr_Datastore { get; set; } = "";
		public string gxTpr_Username { get; set; } = "";
		public string gxTpr_Userpassword { get; set; } = "";
		public string gxTpr_Connectiondata { get; set; } = "";
	}

	public class Sdtgxpl_AppSetting
	{
		public string gxTpr_Key { get; set; } = "";
		public string gxTpr_Value { get; set; } = "";
	}

	public class Sdtgxpl_DataproviderInfo
	{
		public string gxTpr_Namespace { get; set; } = "";
		public string gxTpr_Name { get; set; } = "";
		public bool gxTpr_Iscollection { get; set; }
		/// <summary>
		/// This describes the output's shape. In the example it is a nested collection item whose
		/// Structcol holds one template struct.
		/// </summary>
		public Sdtgxpl_SDTItem gxTpr_Outputsdt { get; set; } = new Sdtgxpl_SDTItem();
	}

	public class Sdtgxpl_SDTStructCol
	{
		public string gxTpr_Errdsc { get; set; } = "";
		public GxSimpleCollection<Sdtgxpl_SDTStruct> gxTpr_Sdtstructs { get; set; } = new GxSimpleCollection<Sdtgxpl_SDTStruct>();
	}

	public class Sdtgxpl_SDTStruct
	{
		public GxSimpleCollection<Sdtgxpl_SDTItem> gxTpr_Items { get; set; } = new GxSimpleCollection<Sdtgxpl_SDTItem>();
	}

	public class Sdtgxpl_SDTItem
	{
		public string gxTpr_Name { get; set; } = "";
		public string gxTpr_Type { get; set; } = "";
		/// <summary>
		/// This flag chooses which list is read: Simplecol when it is true, otherwise Structcol.
		/// </summary>
		public bool gxTpr_Issimpleitem { get; set; }
		public bool gxTpr_Iscollection { get; set; }
		public GxSimpleCollection<string> gxTpr_Simplecol { get; set; } = new GxSimpleCollection<string>();
		public GxSimpleCollection<Sdtgxpl_SDTStruct> gxTpr_Structcol { get; set; } = new GxSimpleCollection<Sdtgxpl_SDTStruct>();
	}

	// The recordsets that gxpl_StaticRecordsetCache shares.
	public class Sdtgxpl_RecordsetCache : GxSimpleCollection<Sdtgxpl_Recordset>
	{
	}
}
