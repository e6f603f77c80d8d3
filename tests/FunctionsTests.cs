/*
 * Checks value formatting in gxpl_Functions, the date-as-char decision per datastore and the three
 * parameter placeholder forms of dbmsHelper. It also covers two math classes, the one in
 * QueryViewer.Services and the global one, which differ in names such as MaxReal and MaxFloat. The
 * last tests cover the encoding and URI helpers and the shared recordset cache with its locks.
 */
using System;
using QueryViewer.Services;
using Xunit;

public class FunctionsTests
{
	[Fact]
	public void ValueToStrFormatsEachType()
	{
		// The real format drops trailing zeros, so 12.50 prints as 12.5.
		Assert.Equal("12.5", gxpl_Functions.ValueToStr(12.50m, "R", false));
		// With the flag set, the value is yyyymmdd text, and "00000000" is the empty date, giving
		// "".
		Assert.Equal("2024-01-15", gxpl_Functions.ValueToStr("20240115", "D", true));
		Assert.Equal("", gxpl_Functions.ValueToStr("00000000", "D", true));
		// Years below 1000 are padded to four digits, and DateTime.MinValue counts as the empty
		// date.
		Assert.Equal("0987-03-04", gxpl_Functions.ValueToStr(new DateTime(987, 3, 4), "D", false));
		Assert.Equal("", gxpl_Functions.ValueToStr(DateTime.MinValue, "D", false));
		Assert.Equal("2024-01-15 10:20:30", gxpl_Functions.ValueToStr(new DateTime(2024, 1, 15, 10, 20, 30), "T", false));
		// Milliseconds are printed only when they are not zero, so 45 ms gives ".045".
		Assert.Equal("2024-01-15 10:20:30.045", gxpl_Functions.ValueToStr(new DateTime(2024, 1, 15, 10, 20, 30, 45), "T", false));
		Assert.Equal("", gxpl_Functions.ValueToStr(DateTime.MinValue, "T", false));
	}

	[Theory]
	[InlineData("AS400", true)]
	[InlineData("Hana", false)]
	[InlineData("Default", false)]
	public void DateAsCharOnlyForDB2iSeriesSetToCharacter(string dsName, bool expected)
	{
		// Only AS400 is configured as DB2iSeries with the Character date datatype, as ConfigTests
		// shows; Hana and Default give false.
		Assert.Equal(expected, gxpl_Functions.DateAsChar(dsName));
	}

	[Fact]
	public void DBMSParameterNameHasThreeForms()
	{
		Assert.Equal("@id", dbmsHelper.DBMSParameterName("SQLServer", "id"));
		Assert.Equal("?", dbmsHelper.DBMSParameterName("MySQL", "id"));
		Assert.Equal(":id", dbmsHelper.DBMSParameterName("PostgreSQL", "id"));
	}

	[Fact]
	public void MathFunctionsOfBothVersions()
	{
		QueryViewer.Services.gxpl_MathFunctions math = new QueryViewer.Services.gxpl_MathFunctions();
		Assert.Equal(decimal.MaxValue, math.MaxReal());
		Assert.Equal(decimal.MinValue, math.MinReal());
		Assert.Equal(-3m, math.Floor(-2.5m));
		Assert.Equal(3m, math.Ceiling(2.1m));
		// The services Pow is checked with a positive exponent, 2^10 = 1024; the global one with a
		// negative exponent, 2^-2 = 0.25.
		Assert.Equal(1024m, math.Pow(2m, 10));
		Assert.Equal(2.5m, math.Abs(-2.5m));
		Assert.Equal(1m, Math.Round(math.Log(2.718281828m), 6));

		global::gxpl_MathFunctions gxMath = new global::gxpl_MathFunctions();
		Assert.Equal(decimal.MaxValue, gxMath.MaxFloat());
		Assert.Equal(decimal.MinValue, gxMath.MinFloat());
		Assert.Equal(-3m, gxMath.Floor(-2.5m));
		Assert.Equal(3m, gxMath.Ceiling(2.1m));
		Assert.Equal(0.25m, gxMath.Pow(2m, -2));
		Assert.Equal(2.5m, gxMath.Abs(-2.5m));
		Assert.Equal(0m, gxMath.Log(1m));
	}

	[Fact]
	public void EncodingAndURI()
	{
		Assert.Equal("\uFEFF", new gxpl_Encoding().GetBOM());
		Assert.Equal("a b/c?", new QueryViewer.Services.gxpl_URI().Decode("a%20b%2Fc%3F"));
		// The global Decode also turns '+' into a space and accepts lowercase hex escapes.
		Assert.Equal("a b/c?", new global::gxpl_URI().Decode("a+b%2fc%3f"));
	}

	[Fact]
	public void StaticRecordsetCacheIsSharedAndLocks()
	{
		Assert.Same(gxpl_StaticRecordsetCache.RecordsetCache, gxpl_StaticRecordsetCache.RecordsetCache);
		gxpl_StaticRecordsetCache.EnterExclusiveLock();
		gxpl_StaticRecordsetCache.ExitExclusiveLock();
		gxpl_StaticRecordsetCache.EnterNonExclusiveLock();
		gxpl_StaticRecordsetCache.ExitNonExclusiveLock();
		// Enter and exit calls must pair, so a second exit with no matching enter throws.
		Assert.Throws<System.Threading.SynchronizationLockException>(() => gxpl_StaticRecordsetCache.ExitNonExclusiveLock());
	}
}
