/*
 * Calls a data provider's execute method through reflection and turns its typed result into
 * generic name/type/value structures shaped by a template. ExecuteDataprovider loads the provider
 * assembly by name, converts each incoming string parameter to the CLR type the execute signature
 * expects through parseParameter, invokes execute, and passes the output argument to
 * SdtToGenericSdt or SdtColToGenericSdtCol. Those two methods recurse along the template and
 * format leaf values with gxpl_Functions.ValueToStr. Loaded assemblies are cached in instance
 * fields, so one gxpl_DPAccess reuses them across calls. Small helper classes add decimal math, a
 * string built from a fixed byte sequence, URL decoding, and a process-wide recordset cache
 * guarded by a reader/writer lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GeneXus.Data;
using GeneXus.Utils;
using System.Reflection;
using System.Security.Cryptography;
using System.Collections;
using System.Globalization;
using System.Web;
using System.Threading;
namespace QueryViewer.Services
{
	public class gxpl_DPAccess
	{
		/// <summary>
		/// Last loaded data provider assembly, kept between calls and replaced only when a
		/// different provider name is requested.
		/// </summary>
		Assembly privDataProvider;
		/// <summary>
		/// Assembly named namespace plus ".Common", holding the structured types that "S"
		/// parameters are built from; it is loaded once per instance.
		/// </summary>
		Assembly privCommonAsm;

		public gxpl_DPAccess()
		{
		}

		/// <summary>
		/// Errors are not thrown to the caller; they are reported in Errdsc of the returned
		/// collection. That covers an assembly load error, the first parameter conversion error, or
		/// the message of any exception raised while invoking or converting.
		/// </summary>
		public Sdtgxpl_SDTStructCol ExecuteDataprovider(Sdtgxpl_DataproviderInfo dpInfo, IList parameters)
		{
			string loadError;
			Sdtgxpl_SDTStructCol ret = new Sdtgxpl_SDTStructCol();

			string objNameSpace = dpInfo.gxTpr_Namespace;
			if (LoadDataProviderAssembly(dpInfo.gxTpr_Name.ToLower(), out loadError))
			{
				// The type name is the namespace plus the lower-cased provider name, the same
				// lower-cased name used as the assembly name.
				object obj = privDataProvider.CreateInstance(objNameSpace + "." + dpInfo.gxTpr_Name.ToLower());

				MethodInfo method = obj.GetType().GetMethod("execute");
				ParameterInfo[] prms = method.GetParameters();

				int i = 0;
				object[] qryParams = new object[prms.Length];
				object p;
				string err = "";

				// Parameters are matched to execute's formal parameters by position, so they must
				// arrive in signature order; conversion stops at the first error.
				foreach (Sdtgxpl_Parameter param in parameters)
				{
					p = parseParameter(dpInfo.gxTpr_Namespace, param.gxTpr_Type, param.gxTpr_Value, param.gxTpr_Iscollection, prms[i].ParameterType, out err);
					if (err != "")
						break;
					qryParams[i] = p;
					i++;
				}

				if (err == "")
				{
					// The last formal parameter is the output slot and is cleared before the call.
					// Reflection copies by-reference arguments back into the array, so after
					// Invoke this slot holds the provider's result.
					qryParams[prms.Length - 1] = null;
					try
					{
						ret.gxTpr_Errdsc = "";
						method.Invoke(obj, qryParams);

						object retParam = qryParams[prms.Length - 1];
						// The first struct of the output SDT description is the template for every
						// returned item; these collections are indexed from 1.
						Sdtgxpl_SDTStruct templateSdtStruct = dpInfo.gxTpr_Outputsdt.gxTpr_Structcol.Item(1) as Sdtgxpl_SDTStruct;

						// Either flag selects the collection path; a single result is still added
						// as one entry, so callers always read a collection.
						if ((dpInfo.gxTpr_Iscollection) || (dpInfo.gxTpr_Outputsdt.gxTpr_Iscollection))
						{
							SdtColToGenericSdtCol(retParam as GeneXus.Utils.IGxCollection, ret, templateSdtStruct);
						}
						else
						{
							Sdtgxpl_SDTStruct genericSdt = SdtToGenericSdt(retParam, templateSdtStruct);
							ret.gxTpr_Sdtstructs.Add(genericSdt, 0);
						}
					}
					catch (Exception ex)
					{
						ret.gxTpr_Errdsc = ex.Message;
					}
				}
				else
				{
					ret.gxTpr_Errdsc = err;
				}
			}
			else
			{
				ret.gxTpr_Errdsc = loadError;
			}
			return ret;
		}

		/// <summary>
		/// Reuses the cached assembly when the requested name equals its simple name, ignoring
		/// case; otherwise it loads by name and replaces the cache only on success.
		/// </summary>
		private bool LoadDataProviderAssembly(string dpName, out string err)
		{
			bool ret;
			if (privDataProvider == null || !privDataProvider.GetName().Name.Equals(dpName, StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					privDataProvider = Assembly.Load(dpName);
					err = "";
					ret = true;
				}
				catch (Exception exc)
				{
					err = "Error loading dataprovider. " + exc.Message + " Did you set the 'Expose as Web Service' property to true?";
					ret = false;
				}
			}
			else
			{
				err = "";
				return true;
			}
			return ret;
		}

		/// <summary>
		/// Loads ns + ".Common" on first use only; once it is cached, later calls return true
		/// without looking at ns.
		/// </summary>
		private bool LoadSDTsAssembly(string ns, out string err)
		{
			bool ret;
			if (privCommonAsm == null)
			{
				try
				{
					privCommonAsm = Assembly.Load(ns + ".Common");
					err = "";
					ret = true;
				}
				catch (Exception exc)
				{
					err = "Error loading " + ns + ".Common.dll. " + exc.Message;
					ret = false;
				}
			}
			else
			{
				err = "";
				return true;
			}
			return ret;
		}

		private void SdtColToGenericSdtCol(GeneXus.Utils.IGxCollection colSdt, Sdtgxpl_SDTStructCol sdt_structcol, Sdtgxpl_SDTStruct templateSdtStruct)
		{
			// IGxCollection indexes run from 1 to Count inclusive.
			for (int i = 1; i <= colSdt.Count; i++)
			{
				object item = colSdt.Item(i);

				Sdtgxpl_SDTStruct genericSdt = SdtToGenericSdt(item, templateSdtStruct);

				sdt_structcol.gxTpr_Sdtstructs.Add(genericSdt, 0);
			}
		}

		/// <summary>
		/// Walks the template's items rather than the object's properties, so properties without a
		/// template item are ignored. Each item name is mapped to a property with GetPropertyName
		/// and read by reflection. The item then becomes a formatted scalar, a collection of
		/// scalars or structs, or a nested struct converted recursively with the item's own first
		/// template struct.
		/// </summary>
		private Sdtgxpl_SDTStruct SdtToGenericSdt(object sdt, Sdtgxpl_SDTStruct templateSdtStruct)
		{
			Sdtgxpl_SDTStruct genericSdt = new Sdtgxpl_SDTStruct();

			for (int i = 1; i <= templateSdtStruct.gxTpr_Items.Count; i++)
			{
				Sdtgxpl_SDTItem item = templateSdtStruct.gxTpr_Items.Item(i) as Sdtgxpl_SDTItem;

				String propertyName = item.gxTpr_Name;
				PropertyInfo prop = sdt.GetType().GetProperty(GetPropertyName(propertyName));
				string GXType = item.gxTpr_Type;
				Sdtgxpl_SDTItem genericItem = new Sdtgxpl_SDTItem();
				genericItem.gxTpr_Name = propertyName;

				// A scalar is stored as a one-element string list in Simplecol, formatted with
				// DateAsChar false, so dates are expected as DateTime values.
				if (item.gxTpr_Issimpleitem && !item.gxTpr_Iscollection)
				{
					object value = prop.GetValue(sdt, null);

					genericItem.gxTpr_Type = GXType;
					genericItem.gxTpr_Issimpleitem = true;
					genericItem.gxTpr_Iscollection = false;
					genericItem.gxTpr_Simplecol.Add(gxpl_Functions.ValueToStr(value, GXType, false), 0);
				}
				else
				if (item.gxTpr_Iscollection)
				{
					genericItem.gxTpr_Iscollection = true;

					GeneXus.Utils.IGxCollection propertyCol = prop.GetValue(sdt, null) as GeneXus.Utils.IGxCollection;

					for (int j = 1; j <= propertyCol.Count; j++)
					{
						object itemCol = propertyCol.Item(j);
						// Each element of a scalar collection becomes one string in Simplecol;
						// each element of a struct collection is converted recursively against the
						// item's first template struct.
						if (item.gxTpr_Issimpleitem)
						{
							genericItem.gxTpr_Simplecol.Add(gxpl_Functions.ValueToStr(itemCol, GXType, false), 0);
						}
						else
						{
							Sdtgxpl_SDTStruct innerSdt = SdtToGenericSdt(itemCol, item.gxTpr_Structcol.Item(1) as Sdtgxpl_SDTStruct);
							genericItem.gxTpr_Structcol.Add(innerSdt, 0);
						}
					}
					if (item.gxTpr_Issimpleitem)
					{
						genericItem.gxTpr_Issimpleitem = true;
						genericItem.gxTpr_Type = GXType;
					}
					else
					{
						genericItem.gxTpr_Issimpleitem = false;
					}
				}
				else
				{
					object itemSdt = prop.GetValue(sdt, null);

					genericItem.gxTpr_Issimpleitem = false;
					genericItem.gxTpr_Iscollection = false;
					Sdtgxpl_SDTStruct innerSdt = SdtToGenericSdt(itemSdt, item.gxTpr_Structcol.Item(1) as Sdtgxpl_SDTStruct);
					genericItem.gxTpr_Structcol.Add(innerSdt, 0);
				}
				genericSdt.gxTpr_Items.Add(genericItem, 0);
			}
			return genericSdt;
		}

		/// <summary>
		/// Turns a string value into the object execute expects, guided by the type letter and, for
		/// integers and structured types, by the formal parameter type. A type letter not listed
		/// here returns null with err empty; err is set only when loading the common assembly
		/// fails.
		/// </summary>
		private object parseParameter(string ns, string GXType, string value, bool isCollection, Type realType, out string err)
		{
			err = "";
			object param = null;
			switch (GXType)
			{
				case "S":
					if (LoadSDTsAssembly(ns, out err))
					{
						// An instance of the exact formal type is made with its parameterless
						// constructor and filled from the JSON text through its FromJSonString
						// method.
						param = realType.GetConstructor(Type.EmptyTypes).Invoke(new object[] { });
						MethodInfo method = param.GetType().GetMethod("FromJSonString", new Type[] { typeof(String) });
						object[] methArgs = new object[] { value };
						method.Invoke(param, methArgs);
					}
					break;
				default:
					if (isCollection)
					{
						switch (GXType)
						{
							case "I":
								// The element width follows the formal type: Int16 or Int32
								// collections when declared that way, otherwise Int64.
								if (realType == typeof(GxSimpleCollection<Int16>))
								{
									param = new GxSimpleCollection<Int16>();
									((GxSimpleCollection<Int16>)param).FromJSonString(value);
								}
								else if (realType == typeof(GxSimpleCollection<Int32>))
								{
									param = new GxSimpleCollection<Int32>();
									((GxSimpleCollection<Int32>)param).FromJSonString(value);
								}
								else
								{
									param = new GxSimpleCollection<Int64>();
									((GxSimpleCollection<Int64>)param).FromJSonString(value);
								}
								break;
							case "R":
								param = new GxSimpleCollection<Decimal>();
								((GxSimpleCollection<Decimal>)param).FromJSonString(value);
								break;
							case "C":
								param = new GxSimpleCollection<String>();
								((GxSimpleCollection<String>)param).FromJSonString(value);
								break;
							case "B":
								param = new GxSimpleCollection<Boolean>();
								((GxSimpleCollection<Boolean>)param).FromJSonString(value);
								break;
							case "D":
							case "T":
								param = new GxSimpleCollection<DateTime>();
								((GxSimpleCollection<DateTime>)param).FromJSonString(value);
								break;
							case "G":
									param = new GxSimpleCollection<Guid>();
									((GxSimpleCollection<Guid>)param).FromJSonString(value);
								break;
							case "P":
								param = new GxSimpleCollection<Geospatial>();
								((GxSimpleCollection<Geospatial>)param).FromJSonString(value);
								break;
						}
					}
					else
					{
						switch (GXType)
						{
							case "I":
								if (realType == typeof(Int16))
									param = Convert.ToInt16(value);
								else if (realType == typeof(Int32))
									param = Convert.ToInt32(value);
								else
									param = Convert.ToInt64(value);
								break;
							case "R":
								// A fixed en-US culture makes the dot the decimal separator
								// whatever the server culture, so "3.75" parses as 3.75.
								CultureInfo provider = new CultureInfo("en-US");
								param = Convert.ToDecimal(value, provider);
								break;
							case "C":
								param = value;
								break;
							case "B":
								param = Convert.ToBoolean(value);
								break;
							case "D":
							case "T":
								// An empty string means an empty date and becomes
								// DateTime.MinValue; other text is parsed by Convert.ToDateTime
								// with the current culture.
								param = (value == "") ? DateTime.MinValue : Convert.ToDateTime(value);
								break;
							case "G":
								param = Guid.Parse(value);
								break;
							case "P":
								param = new Geospatial(value);
								break;
						}

					}
					break;
			}
			return param;
		}

		/// <summary>
		/// Strips one trailing "&amp;", turning "System.Int32&amp;" into "System.Int32".
		/// </summary>
		private string FixTypeName(string typeName)
		{
			if (typeName.EndsWith("&"))
			{
				return typeName.Substring(0, typeName.Length - 1);
			}
			else
			{
				return typeName;
			}
		}

		private string GetPropertyName(string Name)
		{
			// Upper-cases the first letter and lower-cases the rest, so "CustomerName" becomes
			// "gxTpr_Customername". An empty name makes Substring throw.
			return "gxTpr_" + Name.Substring(0, 1).ToUpper() + Name.Substring(1, Name.Length - 1).ToLower();
		}
	}
	public class gxpl_Encoding
	{
		public string GetBOM()
		{
			Encoding encoding = new UTF8Encoding(true);
			Byte[] bom = new Byte[] { 0xEF, 0xBB, 0xBF };
			return encoding.GetString(bom);
		}
	}

	public class gxpl_MathFunctions
	{
		public decimal MaxReal()
		{
			return decimal.MaxValue;
		}

		public decimal MinReal()
		{
			return decimal.MinValue;
		}

		public decimal Floor(decimal Num)
		{
			return decimal.Floor(Num);
		}

		public decimal Ceiling(decimal Num)
		{
			return decimal.Ceiling(Num);
		}

		public decimal Pow(decimal Base, long Exp)
		{
			// The power is computed in double, so the result has only double precision, and
			// Convert.ToDecimal throws OverflowException when the result is out of decimal range
			// or not finite.
			return Convert.ToDecimal(Math.Pow(Convert.ToDouble(Base), Exp));
		}

		public decimal Abs(decimal Num)
		{
			return Math.Abs(Num);
		}

		public decimal Log(decimal Num)
		{
			// Natural logarithm computed in double; zero or negative input gives infinity or NaN
			// from Math.Log, which Convert.ToDecimal rejects with OverflowException.
			return Convert.ToDecimal(Math.Log(Convert.ToDouble(Num)));
		}
	}

	/// <summary>
	/// Class for shared access to structures associated with caching.
	/// </summary>
	public class gxpl_StaticRecordsetCache
	{
		/// <summary>
		/// Reference to the Recordset structure.
		/// </summary>
		public static Sdtgxpl_RecordsetCache RecordsetCache
		{
			get { return gxpl_StaticRecordsetCache.m_recordsetCache; }
		}

		/// <summary>
		/// Enter a non-exclusive lock in the cache.
		/// </summary>
		public static void EnterNonExclusiveLock()
		{
			// Many threads may hold the read lock at once. Each Enter must be matched by the Exit
			// on the same thread, and the default no-recursion policy makes re-entering on the
			// same thread throw.
			m_cacheLock.EnterReadLock();
		}
		/// <summary>
		/// Exit a non-exclusive lock in the cache.
		/// </summary>
		public static void ExitNonExclusiveLock()
		{
			m_cacheLock.ExitReadLock();
		}

		/// <summary>
		/// Enter an exclusive lock in the cache.
		/// </summary>
		public static void EnterExclusiveLock()
		{
			// Blocks until every read lock and any other write lock is released, and keeps new
			// readers out while held.
			m_cacheLock.EnterWriteLock();
		}
		/// <summary>
		/// Exit an exclusive lock in the cache.
		/// </summary>
		public static void ExitExclusiveLock()
		{
			m_cacheLock.ExitWriteLock();
		}

		/// <summary>
		/// One instance is shared by all threads for the process lifetime; RecordsetCache hands out
		/// this reference, so callers take the locks themselves.
		/// </summary>
		private static Sdtgxpl_RecordsetCache m_recordsetCache = new Sdtgxpl_RecordsetCache();
		private static System.Threading.ReaderWriterLockSlim m_cacheLock = new System.Threading.ReaderWriterLockSlim();
	}

	public class gxpl_URI
	{
		public string Decode(string uri)
		{
			return GXUtil.UrlDecode(uri);
		}
	}
}
