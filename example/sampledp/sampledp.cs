// The caller's part, not this library's: a sample data provider of the calling GeneXus app, which
// gxpl_DPAccess loads by its name in lower case. It returns <count> items of a small SDT that has a simple
// item, a date, a collection of simple values, a nested structure and a collection of nested structures.
using System;
using GeneXus.Utils;

namespace GeneXus.Programs
{
	public class SdtSampleAddress
	{
		public string gxTpr_City { get; set; }
	}

	public class SdtSampleItem
	{
		public string gxTpr_Name { get; set; }
		public DateTime gxTpr_Born { get; set; }
		public GxSimpleCollection<string> gxTpr_Tags { get; set; } = new GxSimpleCollection<string>();
		public SdtSampleAddress gxTpr_Address { get; set; } = new SdtSampleAddress();
		public GxSimpleCollection<SdtSampleAddress> gxTpr_Branches { get; set; } = new GxSimpleCollection<SdtSampleAddress>();
	}

	public class sampledp
	{
		public void execute(long count, out GxSimpleCollection<SdtSampleItem> Gxm2rootcol)
		{
			Gxm2rootcol = new GxSimpleCollection<SdtSampleItem>();
			for (int i = 1; i <= count; i++)
			{
				SdtSampleItem item = new SdtSampleItem();
				item.gxTpr_Name = "Item " + i;
				item.gxTpr_Born = new DateTime(2024, 1, i);
				item.gxTpr_Address.gxTpr_City = "City " + i;
				for (int j = 1; j <= i; j++)
				{
					item.gxTpr_Tags.Add("tag" + j, 0);
					item.gxTpr_Branches.Add(new SdtSampleAddress { gxTpr_City = "Branch " + i + "." + j }, 0);
				}
				Gxm2rootcol.Add(item, 0);
			}
		}
	}
}
