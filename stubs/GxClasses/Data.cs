// Stand-in for the GeneXus .NET runtime's data layer (GeneXus.Data.*), written from this project's calls only.
// It serves PostgreSQL only, through Npgsql; datastores are read from appSettings (Connection-<name>-<key>).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using GeneXus.Application;
using GeneXus.Configuration;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier.ADO;
using GeneXus.Utils;
using Npgsql;

namespace GeneXus.Data
{
	public enum GXType
	{
		Int16,
		Int64,
		Number,
		Decimal,
		Boolean,
		Byte,
		Date,
		DateAsChar,
		DateTime,
		UniqueIdentifier,
		Geography,
		Char,
		NChar
	}

	[Flags]
	public enum GxErrorMask
	{
		GX_NOMASK = 0,
		GX_MASKLOOPLOCK = 1
	}
}

namespace GeneXus.Data.ADO
{
	public class GxDataStore
	{
		public GxConnection Connection { get; private set; }

		internal GxDataStore(string name)
		{
			Connection = new GxConnection(name);
		}
	}

	public class GxConnection
	{
		private readonly string name;
		private NpgsqlConnection connection;

		public string UserId { get; set; }
		public string UserPassword { get; set; }
		public string Data { get; set; }

		internal GxConnection(string name)
		{
			this.name = name;
			UserId = Setting("User");
			UserPassword = Setting("Password");
			Data = "";
		}

		private string Setting(string key)
		{
			string value;
			Config.GetValueOf("Connection-" + name + "-" + key, out value);
			return value;
		}

		public void Disconnect()
		{
			if (connection != null)
			{
				connection.Dispose();
				connection = null;
			}
		}

		public void FullConnect()
		{
			Open();
		}

		internal DbConnection Open()
		{
			if (connection == null)
			{
				string dbms = Setting("DBMS");
				if (dbms != "postgresql")
					throw new NotSupportedException("The GeneXus runtime stand-in serves only the DBMS 'postgresql'; datastore '" + name + "' is set to '" + dbms + "'.");
				NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
				builder.Host = Setting("Datasource");
				if (Setting("Port") != "")
					builder.Port = int.Parse(Setting("Port"));
				builder.Database = Setting("DB");
				builder.Username = UserId;
				builder.Password = UserPassword;
				DbConnectionStringBuilder data = new DbConnectionStringBuilder();
				data.ConnectionString = Data ?? "";
				foreach (string key in data.Keys)
					builder[key] = data[key];
				connection = new NpgsqlConnection(builder.ConnectionString);
				connection.Open();
			}
			return connection;
		}
	}
}

namespace GeneXus.Data.NTier
{
	public interface ICursor
	{
	}

	public interface IFieldGetter
	{
		long getLong(int id);
		decimal getDecimal(int id);
		bool getBool(int id);
		string getString(int id, int size);
		DateTime getDateTime(int id);
		DateTime getGXDate(int id);
		DateTime getGXDateTime(int id);
		DateTime getGXDateTime(int id, bool hasMilliseconds);
		Guid getGuid(int id);
		object getGeospatial(int id);
		bool wasNull(int id);
	}

	public interface IFieldSetter
	{
		void SetParameter(int id, object value);
	}

	public interface IDataStoreHelper
	{
		ICursor[] getCursors();
		void getResults(int cursor, IFieldGetter rslt, object[] buf);
		string getDataStoreName();
		void setParameters(int cursor, IFieldSetter rslt, object[] parms);
	}

	public interface IDataStoreProvider
	{
		void execute(int cursor, object[] parms);
		int getStatus(int cursor);
		void readNext(int cursor);
		void close(int cursor);
	}

	public abstract class DataStoreHelperBase
	{
		public virtual string getDataStoreName()
		{
			return "Default";
		}

		// Binds the values in order: the first to the first ParDef, and so on.
		public void setParameters(int cursor, IFieldSetter rslt, object[] parms)
		{
			for (int i = 0; i < parms.Length; i++)
				rslt.SetParameter(i + 1, parms[i]);
		}
	}

	public class ParDef
	{
		public string Name { get; private set; }
		public GXType Type { get; private set; }
		public bool ChkEmpty { get; set; }

		/// <summary>
		/// The stub drops length and scale, so bound parameters carry no size or precision; the
		/// GeneXus runtime's ParDef keeps both.
		/// </summary>
		public ParDef(string name, GXType type, int length, int scale)
		{
			Name = name;
			Type = type;
		}
	}

	public class CursorDef
	{
		internal string Stmt { get; private set; }
		internal object[] ParmBinds { get; private set; }

		/// <summary>
		/// The stub keeps only the statement and the parameter definitions. Name, dynamic flag,
		/// error mask, output flag, parent, block and fetch sizes and the nested and for-first
		/// flags have no effect here, unlike in the GeneXus runtime, where they shape how the
		/// cursor runs.
		/// </summary>
		public CursorDef(string name, string stmt, bool dynStmt, GxErrorMask errMask, bool hasOutput, IDataStoreHelper parent, object[] parmBinds, int blockSize, int fetchSize, bool hasNestedCursor, bool isForFirst)
		{
			Stmt = stmt;
			ParmBinds = parmBinds;
		}
	}

	public static class DataStoreUtil
	{
		// Registers each datastore that appSettings configure under Connection-<name>-DBMS.
		public static void LoadDataStores(IGxContext context)
		{
			GxContext gxContext = (GxContext)context;
			foreach (string key in System.Configuration.ConfigurationManager.AppSettings.AllKeys)
			{
				if (key.StartsWith("Connection-") && key.EndsWith("-DBMS"))
				{
					string name = key.Substring(11, key.Length - 16);
					gxContext.DataStores[name] = new GxDataStore(name);
				}
			}
		}
	}

	public class DataStoreProvider : IDataStoreProvider
	{
		private readonly IGxContext context;
		private readonly IDataStoreHelper helper;
		private readonly object[][] buffers;
		private readonly ICursor[] cursors;

		public DataStoreProvider(IGxContext context, IDataStoreHelper helper, object[][] buffers)
		{
			this.context = context;
			this.helper = helper;
			this.buffers = buffers;
			cursors = helper.getCursors();
		}

		public void execute(int cursor, object[] parms)
		{
			Cursor c = (Cursor)cursors[cursor];
			c.Command = context.GetDataStore(helper.getDataStoreName()).Connection.Open().CreateCommand();
			c.Command.CommandText = c.Def.Stmt;
			foreach (ParDef parDef in c.Def.ParmBinds)
			{
				DbParameter parameter = c.Command.CreateParameter();
				parameter.ParameterName = parDef.Name;
				parameter.DbType = DbTypeOf(parDef.Type);
				c.Command.Parameters.Add(parameter);
			}
			helper.setParameters(cursor, new FieldSetter(c.Command), parms);
			c.Reader = c.Command.ExecuteReader();
			readNext(cursor);
		}

		public int getStatus(int cursor)
		{
			return ((Cursor)cursors[cursor]).Status;
		}

		public void readNext(int cursor)
		{
			Cursor c = (Cursor)cursors[cursor];
			if (c.Reader.Read())
				helper.getResults(cursor, new FieldGetter(c.Reader), buffers[cursor]);
			else
				c.Status = Cursor.EOF;
		}

		public void close(int cursor)
		{
			Cursor c = (Cursor)cursors[cursor];
			if (c.Reader != null)
				c.Reader.Dispose();
			if (c.Command != null)
				c.Command.Dispose();
			c.Reader = null;
			c.Command = null;
		}

		private static DbType DbTypeOf(GXType type)
		{
			switch (type)
			{
				case GXType.Int16:
					return DbType.Int16;
				case GXType.Int64:
					return DbType.Int64;
				case GXType.Number:
				case GXType.Decimal:
					return DbType.Decimal;
				case GXType.Boolean:
					return DbType.Boolean;
				case GXType.Byte:
					return DbType.Byte;
				case GXType.Date:
					return DbType.Date;
				case GXType.DateTime:
					return DbType.DateTime;
				case GXType.UniqueIdentifier:
					return DbType.Guid;
				default:
					return DbType.String;
			}
		}
	}

	internal class FieldSetter : IFieldSetter
	{
		private readonly DbCommand command;

		internal FieldSetter(DbCommand command)
		{
			this.command = command;
		}

		public void SetParameter(int id, object value)
		{
			command.Parameters[id - 1].Value = value ?? DBNull.Value;
		}
	}

	// Reads the current row by 1-based column; a NULL reads as the type's empty value.
	internal class FieldGetter : IFieldGetter
	{
		private readonly DbDataReader reader;

		internal FieldGetter(DbDataReader reader)
		{
			this.reader = reader;
		}

		private object Value(int id)
		{
			return reader.IsDBNull(id - 1) ? null : reader.GetValue(id - 1);
		}

		public bool wasNull(int id)
		{
			return reader.IsDBNull(id - 1);
		}

		public long getLong(int id)
		{
			return Convert.ToInt64(Value(id) ?? 0L);
		}

		public decimal getDecimal(int id)
		{
			return Convert.ToDecimal(Value(id) ?? 0m);
		}

		public bool getBool(int id)
		{
			return Convert.ToBoolean(Value(id) ?? false);
		}

		public string getString(int id, int size)
		{
			return Convert.ToString(Value(id) ?? "", CultureInfo.InvariantCulture);
		}

		public DateTime getDateTime(int id)
		{
			object value = Value(id);
			return value == null ? DateTimeUtil.NullDate() : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
		}

		public DateTime getGXDate(int id)
		{
			return getDateTime(id).Date;
		}

		public DateTime getGXDateTime(int id)
		{
			return getGXDateTime(id, false);
		}

		// With StorageTimeZone UTC, the stored value is in UTC and is given back in local time.
		public DateTime getGXDateTime(int id, bool hasMilliseconds)
		{
			DateTime value = getDateTime(id);
			if (Preferences.StorageTimezone == Preferences.StorageTimeZonePty.UTC && !wasNull(id))
				value = DateTime.SpecifyKind(value, DateTimeKind.Utc).ToLocalTime();
			return hasMilliseconds ? value : value.AddTicks(-(value.Ticks % TimeSpan.TicksPerSecond));
		}

		public Guid getGuid(int id)
		{
			object value = Value(id);
			return value == null ? Guid.Empty : value is Guid ? (Guid)value : Guid.Parse(value.ToString());
		}

		public object getGeospatial(int id)
		{
			return new Geospatial(getString(id, 0));
		}
	}
}

namespace GeneXus.Data.NTier.ADO
{
	public class Cursor : ICursor
	{
		public const int EOF = 101;

		internal readonly CursorDef Def;
		internal DbCommand Command;
		internal DbDataReader Reader;
		internal int Status;

		public Cursor(CursorDef def)
		{
			Def = def;
		}
	}

	public class ForEachCursor : Cursor
	{
		public ForEachCursor(CursorDef def) : base(def)
		{
		}
	}
}
