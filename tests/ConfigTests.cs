/*
 * Checks that gxpl_Config getters return the values in the test program's configuration, and that
 * a key absent for a datastore gives an empty string rather than an error. The theory shows
 * GetDBMS mapping configured names such as AS400 to DB2iSeries and Hana to SAPHana, with the names
 * Other and Missing both falling back to SQLServer.
 */
using QueryViewer.Services;
using Xunit;

public class ConfigTests
{
	[Fact]
	public void GettersReadTheirKeys()
	{
		gxpl_Config config = new gxpl_Config();
		Assert.Equal("Character", config.GetDB2iSeriesDateDatatype("AS400"));
		Assert.Equal("MDY", config.GetDateFmt("English"));
		Assert.Equal(".", config.GetDecimalPoint("English"));
		Assert.Equal(1940, config.GetYearLimit());
		Assert.Equal("localhost", config.GetDatastoreKeyValue("Default", "Datasource"));
		Assert.Equal("", config.GetDatastoreKeyValue("Default", "Missing"));
		Assert.Equal("GeneXus.Programs", config.GetNamespace());
		Assert.True(config.GetEnableIntegratedSecurity());
	}

	[Theory]
	[InlineData("Default", "PostgreSQL")]
	[InlineData("AS400", "DB2iSeries")]
	[InlineData("Hana", "SAPHana")]
	[InlineData("Other", "SQLServer")]
	[InlineData("Missing", "SQLServer")]
	public void GetDBMSMapsTheConfigValue(string dsName, string dbms)
	{
		// A fresh gxpl_Config per case, so each data row checks GetDBMS on its own.
		Assert.Equal(dbms, new gxpl_Config().GetDBMS(dsName));
	}
}
