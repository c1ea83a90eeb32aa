/*
 * Checks the start page's demo, where DoStepBouncing moves pieces without friction and bounces
 * them off the edges and off each other. It also checks the menu, the rules and help pages, and
 * the layout. Each test builds a form and changes its fields and arrays in place through the
 * reflecting helper before calling a handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Scatto.Tests
{
	public class StartTests
	{
		[Fact]
		public void DemoPiecesBounceOffTheEdgesAtTheirOwnSpeed()
		{
			Form form = new Form();
			int[] status = form.Get<int[]>("BallsStatus");
			double[] left = form.Get<double[]>("BallsLeft");
			double[] top = form.Get<double[]>("BallsTop");
			double[] speed = form.Get<double[]>("BallsSpeed");
			double[] direction = form.Get<double[]>("BallsDirection");
			status[2] = status[3] = 0;
			// Piece 0 sits on the left edge heading π, so it turns to 0 and moves 5 right with its
			// top unchanged; piece 1, at top 320 heading π/2, turns to −π/2 and drops to 316.
			left[0] = 0;
			top[0] = 160;
			direction[0] = Math.PI;
			speed[0] = 5;
			left[1] = 150;
			top[1] = 320;
			direction[1] = Math.PI / 2;
			speed[1] = 4;
			form.Call("DoStepBouncing");
			Assert.Equal(5, left[0], 6);
			Assert.Equal(160, top[0], 6);
			Assert.Equal(316, top[1], 6);
			Assert.Equal(5, speed[0]);
			Assert.Equal(4, speed[1]);
		}

		[Fact]
		public void DemoPiecesBounceOffEachOther()
		{
			Form form = new Form();
			int[] status = form.Get<int[]>("BallsStatus");
			double[] left = form.Get<double[]>("BallsLeft");
			double[] top = form.Get<double[]>("BallsTop");
			double[] speed = form.Get<double[]>("BallsSpeed");
			double[] direction = form.Get<double[]>("BallsDirection");
			status[2] = status[3] = 0;
			left[0] = 60;
			left[1] = 98;
			// In this head-on hit at speeds 5 and 3, the pieces swap speeds and both reverse, so 0
			// goes back 3 to 57 and 1 goes on 5 to 103.
			top[0] = top[1] = 160;
			direction[0] = 0;
			direction[1] = Math.PI;
			speed[0] = 5;
			speed[1] = 3;
			form.Call("DoStepBouncing");
			Assert.Equal(3, speed[0], 6);
			Assert.Equal(5, speed[1], 6);
			Assert.Equal(57, left[0], 6);
			Assert.Equal(103, left[1], 6);
		}

		[Fact]
		public void MenuGreysTheItemOfThePageAndTakesOnlyTheOthers()
		{
			Form form = new Form();
			gmenuitems items = form.Get<gmenuitems>("fMenuItems");
			form.Set("page", "class");
			form.Click("fmenu_click");
			// On the class page its own second entry is greyed, and a tap on it at y 35 leaves
			// ItemId at −1; the options page greys the fourth entry.
			Assert.Equal("10111", items.ActiveItems);
			form.Tap(items, 50, 35);
			Assert.Equal(-1, items.ItemId);
			form.Set("page", "options");
			form.Click("fmenu_click");
			Assert.Equal("11101", items.ActiveItems);
			form.Set("page", "balls");
			form.Click("fmenu_click");
			form.Tap(items, 50, 55);
			// On the start page a tap at y 55 takes entry 2, which opens the rules and shuts the
			// list.
			Assert.Equal(2, items.ItemId);
			form.Click("fmenuitems_click");
			Assert.Equal("rules", form.Get<string>("page"));
			Assert.False(items.Enabled);
		}

		[Fact]
		public void ExitOrABarTapClosesTheOpenMenu()
		{
			Form form = new Form();
			gmenuitems items = form.Get<gmenuitems>("fMenuItems");
			form.Call("mainpagecontrols", true);
			form.Click("fmenu_click");
			Assert.True(form.Get<pbutton>("exit").Enabled);
			// With the menu open, exit only closes the menu and the form is not disposed;
			// just_click, a tap on the bar, does the same and leaves fMenu usable.
			form.Click("quitgame_click");
			Assert.False(items.Enabled);
			Assert.False(form.It.IsDisposed);
			form.Click("fmenu_click");
			form.Click("just_click");
			Assert.False(items.Enabled);
			Assert.True(form.Get<pbutton>("fMenu").Enabled);
		}

		[Fact]
		public void RulesOkReturnsToThePageBefore()
		{
			Form form = new Form();
			form.Call("masterclass");
			form.Get<gmenuitems>("fMenuItems").ItemId = 2;
			form.Click("fmenuitems_click");
			// The rules page disables the class's back button, and ok_rules restores it on the way
			// back.
			Assert.False(form.Get<pbutton>("back").Enabled);
			Assert.True(form.Get<gbutton>("ok_rules").Enabled);
			form.Click("ok_rules_click");
			Assert.Equal("class", form.Get<string>("page"));
			Assert.True(form.Get<pbutton>("back").Enabled);
			Assert.False(form.Get<gbutton>("ok_rules").Enabled);
		}

		[Fact]
		public void HelpCardHoldsThePageAndCloseGivesItBack()
		{
			Form form = new Form();
			PictureBox helpbox = form.Get<PictureBox>("helpbox");
			form.Set("page", "rules");
			form.Call("rulescontrols", true);
			form.Click("help_click");
			// A pixel of this card is compared later with the options page's card, showing that
			// each page draws its own.
			Color rules = ((Bitmap)helpbox.Image).GetPixel(50, 45);
			Assert.True(helpbox.Enabled);
			// While the card is up, the page's own controls are disabled; close gives them back.
			Assert.False(form.Get<gbutton>("ok_rules").Enabled);
			form.Click("close_click");
			Assert.False(helpbox.Enabled);
			Assert.True(form.Get<gbutton>("ok_rules").Enabled);
			form.Set("page", "options");
			form.Click("help_click");
			Assert.False(form.Get<gradiobox>("theme0").Enabled);
			Assert.NotEqual(rules, ((Bitmap)helpbox.Image).GetPixel(50, 45));
			form.Click("close_click");
			Assert.True(form.Get<gradiobox>("theme0").Enabled);
		}

		[Fact]
		public void EveryControlLiesInsideTheScreen()
		{
			Form form = new Form();
			Rectangle screen = new Rectangle(0, 0, form.Get<int>("ScreenWidth"), form.Get<int>("ScreenHeight"));
			foreach (Control control in form.It.Controls)
				Assert.True(screen.Contains(control.Bounds), control.GetType().Name + " " + control.Bounds);
			Control level = form.Get<gcombobox>("player2level");
			// The level list opens to 102 pixels, so its open height must fit on the screen too.
			Assert.True(level.Top + 102 <= screen.Bottom);
			Control helpbox = form.Get<PictureBox>("helpbox");
			Assert.True(helpbox.Bounds.Contains(form.Get<gbutton>("close").Bounds));
		}

		[Fact]
		public void TheFirstMoveOfAGameAndOfAClassIsLeftToThePlayer()
		{
			// Without a settings file the defaults make player 1 human, so about 400 ms of message
			// pumping must pass without a shot, both in a new game and in a class.
			System.IO.File.Delete("scatto.ini");
			Form form = new Form();
			form.It.Show();
			Application.DoEvents();
			form.Click("fmenu_click");
			form.Get<gmenuitems>("fMenuItems").ItemId = 0;
			form.Click("fmenuitems_click");
			for (int i = 0; i < 10; i++)
			{
				System.Threading.Thread.Sleep(40);
				Application.DoEvents();
			}
			Assert.Equal(1, form.Get<int>("Player"));
			Assert.False(form.Get<bool>("ballgo"));
			form.Call("mainpagecontrols", true);
			form.Click("fmenu_click");
			form.Get<gmenuitems>("fMenuItems").ItemId = 1;
			form.Click("fmenuitems_click");
			for (int i = 0; i < 10; i++)
			{
				System.Threading.Thread.Sleep(40);
				Application.DoEvents();
			}
			Assert.False(form.Get<bool>("ballgo"));
			form.It.Hide();
		}
	}
}
