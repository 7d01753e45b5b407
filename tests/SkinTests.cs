using System;
using System.IO;
using BelsaTra.SkinParser;
using Xunit;

namespace CytaRo.Tests
{
	public class SkinTests
	{
		[Fact]
		public void ShippedSkinHoldsTheMainWindowKeysAndMissingOnesGiveNull()
		{
			CSkin skin = new CSkin(Path.Combine(AppContext.BaseDirectory, "Skins", "Default"), "Default");
			CMeaningBuilder common = skin.GetSkinParser().GetMeaningfulSection("tormera", "common");

			Assert.Equal(800, common.GetXY("size_desired").intX());
			foreach (string key in new[] { "borderBottom_left_width", "tab_width", "borderLeft_top_height", "borderLeft_bottom_height",
				"borderRight_top_height", "borderRight_bottom_height", "rect_tab_buttons_height", "convert_basic_height",
				"convert_advanced_height", "ppq_unfold_height", "status_height", "bottom_buttons_height", "height_rgn_top", "height_rgn_bottom" })
				Assert.NotNull(common.GetInt(key));
			Assert.NotNull(skin.GetSkinParser().GetMeaningfulSection("tormera", "view_normal").GetInt("borderTop_left_width"));

			byte[] region;
			long size;
			Assert.True(skin.GetSkinResources().GetBytes(CFileLocator.MakeFileLocator("tormera", common.GetText("rgn_full_top")), out region, out size));
			Assert.Equal(region.Length, size);

			Assert.Null(common.GetInt("no_such_key"));
			Assert.Null(common.GetXY("tab_width"));
			Assert.Null(skin.GetSkinParser().GetMeaningfulSection("tormera", "no_such_section"));
			Assert.False(skin.GetSkinResources().GetBytes(CFileLocator.MakeFileLocator("tormera", "missing.bin"), out region, out size));
		}
	}
}
