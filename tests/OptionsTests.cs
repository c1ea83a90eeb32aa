/*
 * Drives the options page through the reflecting Form helper. Each test writes scatto.ini, builds
 * a form that reads it, opens the options page from the menu and calls the controls' click
 * handlers directly. The checks cover Ok, which is enabled only while a setting differs, Ok
 * applying and saving the settings, Cancel restoring them, the colour buttons' wrap-around, and
 * the defaults that replace a missing or unreadable file.
 */
using System;
using System.IO;
using Xunit;

namespace Scatto.Tests
{
	public class OptionsTests
	{
		static Form Options(string settings)
		{
			File.WriteAllText("scatto.ini", settings);
			Form form = new Form();
			// Setting ItemId picks the fourth menu entry without a tap, and the click handler acts
			// on it.
			form.Get<gmenuitems>("fMenuItems").ItemId = 3;
			form.Click("fmenuitems_click");
			return form;
		}

		[Fact]
		public void OkAppliesTheChangedSettingsAndTheNextStartReadsThemBack()
		{
			Form form = Options("H\nC\n1\n5\n3\n0\n1\nmatch\nTrue\n");
			Assert.Equal("options", form.Get<string>("page"));
			Assert.False(form.Get<gbutton>("ok").Enabled);
			form.Click("player1rotate_click");
			// Each control's Check is set before its handler runs, since the handler reads the
			// state it finds.
			form.Get<gradiobox>("player2human").Check = true;
			form.Click("player2human_click");
			Assert.False(form.Get<gcombobox>("player2level").Visible);
			form.Get<gradiobox>("theme2").Check = true;
			form.Click("theme2_click");
			form.Get<gcheckbox>("soundonoff").Check = false;
			form.Click("soundonoff_click");
			Assert.True(form.Get<gbutton>("ok").Enabled);
			form.Click("ok_click");
			Assert.Equal(2, form.Get<int>("Player1Color"));
			Assert.Equal(2, form.Get<int>("themeid"));
			Assert.Equal(System.Drawing.Color.DarkGreen, form.Get<System.Drawing.Color>("textcolor"));
			// A second form reads the file again, so these checks pass only if ok_click wrote the
			// new settings.
			Form next = new Form();
			Assert.Equal("H", next.Get<string>("Player2"));
			Assert.Equal(2, next.Get<int>("Player1Color"));
			Assert.Equal(2, next.Get<int>("themeid"));
			Assert.False(next.Get<bool>("soundon"));
		}

		[Fact]
		public void CancelLeavesTheSettingsAsTheyWere()
		{
			Form form = Options("H\nC\n1\n5\n3\n0\n1\nmatch\nTrue\n");
			form.Click("player2rotate_click");
			form.Get<gradiobox>("gamerandom").Check = true;
			form.Click("gamerandom_click");
			form.Click("cancel_click");
			Assert.Equal(5, form.Get<int>("Player2Color"));
			Assert.Equal("match", form.Get<string>("gamemode"));
			Assert.Equal("balls", form.Get<string>("page"));
			// The file's fourth line is still 5, so Cancel left the stored colour unchanged.
			Assert.Equal("5", File.ReadAllLines("scatto.ini")[3]);
		}

		[Fact]
		public void ColourStepsSkipTheOtherSideAndWrap()
		{
			Form form = Options("H\nC\n18\n19\n3\n0\n1\nmatch\nTrue\n");
			// Colour 18 steps past 19, the other side's colour, and wraps to 0; the second side's
			// 19 then wraps past the now-taken 0 to 1.
			form.Click("player1rotate_click");
			Assert.Equal("0", form.Get<gbutton>("player1rotate").Text);
			form.Click("player2rotate_click");
			Assert.Equal("1", form.Get<gbutton>("player2rotate").Text);
		}

		[Fact]
		public void OkIsEnabledOnlyWhileSomethingDiffers()
		{
			Form form = Options("H\nC\n1\n5\n3\n4\n1\nmatch\nTrue\n");
			gbutton ok = form.Get<gbutton>("ok");
			form.Click("gamematch_click");
			Assert.False(ok.Enabled);
			form.Get<gradiobox>("theme0").Check = true;
			form.Click("theme0_click");
			Assert.True(ok.Enabled);
			form.Get<gradiobox>("theme1").Check = true;
			form.Click("theme1_click");
			Assert.False(ok.Enabled);
			gcombobox level = form.Get<gcombobox>("player2level");
			// The first tap opens the level list and theme1_click shuts it at its 22-pixel height.
			// A second tap opens it to 102, and a tap at y 30, below the head, closes it with
			// First at 0, a change that turns Ok on.
			form.Tap(level, 10, 10);
			form.Click("theme1_click");
			Assert.Equal(22, level.Height);
			form.Tap(level, 10, 10);
			Assert.Equal(102, level.Height);
			form.Tap(level, 10, 30);
			Assert.Equal(22, level.Height);
			Assert.Equal(0, level.First);
			Assert.True(ok.Enabled);
		}

		/// <summary>
		/// An unreadable colour, a file one line short and no file at all each fall back to the
		/// defaults, which are then written back as nine lines.
		/// </summary>
		[Theory]
		[InlineData("H\nC\nx\n5\n3\n0\n1\nmatch\nTrue\n")]
		[InlineData("C\nH\n2\n6\n1\n2\n0\nrandom\n")]
		[InlineData(null)]
		public void AMissingOrUnreadableSettingsFileGivesTheDefaults(string settings)
		{
			if (settings == null)
				File.Delete("scatto.ini");
			else
				File.WriteAllText("scatto.ini", settings);
			Form form = new Form();
			Assert.Equal("H", form.Get<string>("Player1"));
			Assert.Equal(3, form.Get<int>("Player1Level"));
			Assert.Equal(1, form.Get<int>("themeid"));
			Assert.Equal(new[] { "H", "C", "1", "5", "3", "0", "1", "match", "True" }, File.ReadAllLines("scatto.ini"));
		}
	}
}
