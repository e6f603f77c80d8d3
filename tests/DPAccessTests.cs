/*
 * Runs the sample data provider through gxpl_DPAccess and flattens each returned structure into
 * text for comparison. It also checks that failures while loading a provider or its parameter
 * types are reported in Errdsc, with no structures returned.
 */
using System.Collections.Generic;
using System.Linq;
using QueryViewer.Services;
using Xunit;

// Runs the sample data provider of example/sampledp, described as the example describes it.
public class DPAccessTests
{
	private static List<Sdtgxpl_Parameter> Parameters(string type, string value)
	{
		return new List<Sdtgxpl_Parameter> { new Sdtgxpl_Parameter { gxTpr_Name = "count", gxTpr_Type = type, gxTpr_Value = value } };
	}

	/// <summary>
	/// Writes each item as Name=value, joined by ';'. A simple item lists its values joined by ',',
	/// and a structured item puts each inner structure in braces, recursively. For example, item 2
	/// gives Tags=tag1,tag2 and Branches={City=Branch 2.1}{City=Branch 2.2}.
	/// </summary>
	private static string Text(Sdtgxpl_SDTStruct sdtStruct)
	{
		return string.Join(";", sdtStruct.gxTpr_Items.Select(item => item.gxTpr_Name + "="
			+ (item.gxTpr_Issimpleitem ? string.Join(",", item.gxTpr_Simplecol) : string.Concat(item.gxTpr_Structcol.Select(inner => "{" + Text(inner) + "}")))));
	}

	[Fact]
	public void SampleProviderGivesOneStructPerItem()
	{
		// With count 2 the provider yields two items, and item i has i tags and i branches. Born
		// prints as a date only.
		Sdtgxpl_SDTStructCol structs = new gxpl_DPAccess().ExecuteDataprovider(Program.SampleDataproviderInfo("SampleDP"), Parameters("I", "2"));
		Assert.Equal("", structs.gxTpr_Errdsc);
		Assert.Equal(new[]
		{
			"Name=Item 1;Born=2024-01-01;Tags=tag1;Address={City=City 1};Branches={City=Branch 1.1}",
			"Name=Item 2;Born=2024-01-02;Tags=tag1,tag2;Address={City=City 2};Branches={City=Branch 2.1}{City=Branch 2.2}"
		}, structs.gxTpr_Sdtstructs.Select(Text).ToArray());
	}

	[Fact]
	public void LoadErrorsGoToErrdsc()
	{
		gxpl_DPAccess dpAccess = new gxpl_DPAccess();
		// The first call succeeds, so the error for the unknown name arises on an instance that
		// has already loaded a provider.
		Assert.Equal("", dpAccess.ExecuteDataprovider(Program.SampleDataproviderInfo("SampleDP"), Parameters("I", "1")).gxTpr_Errdsc);
		Sdtgxpl_SDTStructCol unknown = dpAccess.ExecuteDataprovider(Program.SampleDataproviderInfo("NoSuchDP"), Parameters("I", "2"));
		Assert.StartsWith("Error loading dataprovider. ", unknown.gxTpr_Errdsc);
		Assert.Empty(unknown.gxTpr_Sdtstructs);

		// The test expects a parameter of type S to make gxpl_DPAccess load
		// GeneXus.Programs.Common.dll, and the load failure to show in Errdsc.
		Sdtgxpl_SDTStructCol noCommon = new gxpl_DPAccess().ExecuteDataprovider(Program.SampleDataproviderInfo("SampleDP"), Parameters("S", "{}"));
		Assert.StartsWith("Error loading GeneXus.Programs.Common.dll. ", noCommon.gxTpr_Errdsc);
		Assert.Empty(noCommon.gxTpr_Sdtstructs);
	}
}
