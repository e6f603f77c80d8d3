// Stand-in for the GeneXus .NET runtime's utilities (GeneXus.Utils), written from this project's calls only.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;

namespace GeneXus.Utils
{
	public static class GXUtil
	{
		public static string UrlDecode(string url)
		{
			return HttpUtility.UrlDecode(url);
		}
	}

	public static class DateTimeUtil
	{
		public static DateTime NullDate()
		{
			return DateTime.MinValue;
		}
	}

	public interface IGxCollection
	{
		int Count { get; }
		object Item(int index);
	}

	// A list whose items are numbered from 1, as GeneXus numbers them.
	public class GxSimpleCollection<T> : List<T>, IGxCollection
	{
		public object Item(int index)
		{
			return this[index - 1];
		}

		// Index 0 appends; any other index inserts before the item numbered so.
		public void Add(T item, int index)
		{
			if (index == 0)
				Add(item);
			else
				Insert(index - 1, item);
		}

		public void FromJSonString(string json)
		{
			Clear();
			AddRange(new JavaScriptSerializer().Deserialize<List<T>>(json));
		}
	}

	/// <summary>
	/// This stub keeps the text as given and never parses it, unlike the GeneXus Geospatial type.
	/// </summary>
	public class Geospatial
	{
		private string text;

		public Geospatial() : this("")
		{
		}

		public Geospatial(string text)
		{
			this.text = text;
		}

		public override string ToString()
		{
			return text;
		}
	}
}
