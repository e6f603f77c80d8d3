// Stand-in for the GeneXus .NET runtime's context (GeneXus.Application), written from this project's calls only.
using System.Collections.Generic;
using System.Web;
using GeneXus.Data.ADO;

namespace GeneXus.Application
{
	public interface IGxContext
	{
		HttpCookieCollection localCookies { get; set; }
		GxDataStore GetDataStore(string name);
		void CloseConnections();
	}

	public class GxContext : IGxContext
	{
		internal readonly Dictionary<string, GxDataStore> DataStores = new Dictionary<string, GxDataStore>();

		public HttpCookieCollection localCookies { get; set; }

		public GxDataStore GetDataStore(string name)
		{
			GxDataStore ds;
			if (!DataStores.TryGetValue(name, out ds))
				throw new KeyNotFoundException("Datastore '" + name + "' is not configured (Connection-" + name + "-DBMS).");
			return ds;
		}

		public void CloseConnections()
		{
			foreach (GxDataStore ds in DataStores.Values)
				ds.Connection.Disconnect();
		}
	}
}
