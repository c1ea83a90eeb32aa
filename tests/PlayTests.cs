/*
 * Plays matches and random sets through the form's private handlers. Game writes settings for a
 * human first player against the computer with sound off, opens a new game from the menu and turns
 * Go2 off. Only rewrites BallsStatus in place to choose which pieces remain, and EndOfMove adds
 * one DoBalls tick with ballgo set. The tests tap the form, call DoBalls, moveit and DoStep
 * themselves, and read the piece arrays, which Get returns by reference.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Scatto.Tests
{
	public class PlayTests
	{
		/// <summary>A new match, you (player 1, the bottom row) against the computer.</summary>
		static Form Game(string mode)
		{
			File.WriteAllText("scatto.ini", "H\nC\n1\n5\n3\n4\n1\n" + mode + "\nFalse\n");
			Form form = new Form();
			form.Get<gmenuitems>("fMenuItems").ItemId = 0;
			form.Click("fmenuitems_click");
			form.Get<System.Windows.Forms.Timer>("Go2").Enabled = false;
			return form;
		}

		/// <summary>Leaves only the given pieces on the board, all at rest.</summary>
		static void Only(Form form, params int[] pieces)
		{
			int[] status = form.Get<int[]>("BallsStatus");
			for (int i = 0; i < status.Length; i++)
				status[i] = Array.IndexOf(pieces, i) >= 0 ? 1 : 0;
		}

		/// <summary>The animation's last tick, with only the given pieces left on the board.</summary>
		static void EndOfMove(Form form, params int[] pieces)
		{
			Only(form, pieces);
			form.Set("ballgo", true);
			form.Call("DoBalls", form.It, EventArgs.Empty);
		}

		[Fact]
		public void ATapShootsYourPieceAndPassesTheTurn()
		{
			Form form = Game("match");
			form.Tap(null, 100, 318);
			Assert.True(form.Get<bool>("ballgo"));
			// A tap at the piece's x, below its centre, gives Atan2 of a positive dy and a zero
			// dx, which is π/2; as BallsTop counts up from the bottom, the piece goes straight up
			// the board.
			Assert.Equal(Math.PI / 2, form.Get<double[]>("BallsDirection")[2], 6);
			form.Settle();
			Assert.Equal(2, form.Get<int>("Player"));
			Assert.Equal(0, form.Get<int[]>("BallsStatus")[8]);
			// Player 2 is the computer, so OnMouseDown shoots nothing for this tap.
			form.Tap(null, 20, 318);
			Assert.False(form.Get<bool>("ballgo"));
		}

		[Fact]
		public void AMoveStoppedByTheMenuGoesOnAfterTheRules()
		{
			Form form = Game("match");
			form.It.Show();
			form.Tap(null, 100, 318);
			// One tick leaves the move unfinished when the rules page opens; the loop below then
			// pumps messages for up to ten seconds until the turn passes.
			form.Call("DoBalls", form.It, EventArgs.Empty);
			form.Get<gmenuitems>("fMenuItems").ItemId = 2;
			form.Click("fmenuitems_click");
			Assert.False(form.Get<System.Windows.Forms.Timer>("BallsMoving").Enabled);
			form.Click("ok_rules_click");
			for (DateTime end = DateTime.Now.AddSeconds(10); form.Get<int>("Player") == 1 && DateTime.Now < end; )
				Application.DoEvents();
			form.It.Hide();
			Assert.Equal(2, form.Get<int>("Player"));
		}

		[Fact]
		public void AMoveStoppedByTheMenuIsTakenBackByTheOptionsOk()
		{
			Form form = Game("match");
			double top2 = form.Get<double[]>("BallsTop")[2];
			form.Tap(null, 100, 318);
			form.Call("DoBalls", form.It, EventArgs.Empty);
			form.Get<gmenuitems>("fMenuItems").ItemId = 3;
			form.Click("fmenuitems_click");
			form.Click("ok_click");
			Assert.Equal(top2, form.Get<double[]>("BallsTop")[2]);
			form.Tap(null, 100, 318);
			// The taken-back piece can be shot again at the full launch speed of 10.
			Assert.Equal(10, form.Get<double[]>("BallsSpeed")[2]);
		}

		[Fact]
		public void ATapThatShootsNothingShowsAndHidesTheBars()
		{
			Form form = Game("random");
			form.Tap(null, 120, 160);
			Assert.False(form.Get<bool>("fullscreen"));
			form.Set("Player", 2);
			// Each tap that shoots nothing flips fullscreen, on the human's turn or the
			// computer's; a game starts with it on.
			form.Tap(null, 120, 160);
			Assert.True(form.Get<bool>("fullscreen"));
		}

		[Fact]
		public void TheComputerPlaysItsTurn()
		{
			Form form = Game("match");
			form.Set("Player", 2);
			double[] before = (double[])form.Get<double[]>("BallsTop").Clone();
			// moveit runs every 50 ms, at most 100 times, until ballid reads −2, after which the
			// computer's shot is moving.
			for (int tick = 0; form.Get<int>("ballid") != -2 && tick < 100; tick++)
			{
				form.Call("moveit", form.It, EventArgs.Empty);
				Thread.Sleep(50);
			}
			Assert.True(form.Get<bool>("ballgo"));
			form.Settle();
			Assert.Equal(1, form.Get<int>("Player"));
			Assert.NotEqual(before, form.Get<double[]>("BallsTop"));
		}

		[Fact]
		public void AClassShotIsPutBackAndTheComputerShotReplays()
		{
			Form form = new Form();
			form.Call("masterclass");
			double[] left = form.Get<double[]>("BallsLeft");
			double[] top = form.Get<double[]>("BallsTop");
			double left6 = left[6], top6 = top[6];
			// The tap lands 10 pixels below the point (left+19, 320−top+19) and shoots piece 6;
			// OnMouseDown then disables back.
			form.Tap(null, (int)left6 + 19, 320 - (int)top6 + 19 + 10);
			Assert.False(form.Get<pbutton>("back").Enabled);
			form.Settle();
			Assert.Equal("done", form.Get<string>("status"));
			Assert.True(form.Get<pbutton>("back").Enabled);
			Assert.NotEqual(top6, top[6]);
			form.Click("back_click");
			Assert.Equal(left6, left[6]);
			Assert.Equal(top6, top[6]);
			form.Click("shot_click");
			for (int tick = 0; form.Get<int>("ballid") != -2 && tick < 200; tick++)
			{
				form.Call("moveit", form.It, EventArgs.Empty);
				Thread.Sleep(50);
			}
			form.Settle();
			// Tops at the end of the computer's replayed shot; another shot_click must reproduce
			// them exactly.
			double[] after = (double[])top.Clone();
			form.Click("shot_click");
			Assert.True(form.Get<bool>("ballgo"));
			form.Settle();
			Assert.Equal(after, top);
		}

		[Fact]
		public void APieceSlidesItsSpeedSquaredTimesFriction()
		{
			Form form = Game("match");
			Only(form, 0);
			form.Get<double[]>("BallsLeft")[0] = 20;
			form.Get<double[]>("BallsTop")[0] = 160;
			form.Get<double[]>("BallsSpeed")[0] = 6;
			form.Get<double[]>("BallsPath")[0] = 108;
			// Each step moves min(step × speed, path) and takes that off the path, so the piece
			// stops after exactly 108, at 128. The loop ends because once path ≤ 0.36 / friction,
			// a single step covers all of it.
			while ((int)form.Call("DoStep", false, 0.6, 10) != 0) { }
			Assert.Equal(128, form.Get<double[]>("BallsLeft")[0], 6);
			Assert.Equal(0, form.Get<double[]>("BallsPath")[0]);
		}

		[Fact]
		public void ACollisionKnocksThePieceItHitsOffTheBoard()
		{
			Form form = Game("match");
			Only(form, 0, 6);
			double[] left = form.Get<double[]>("BallsLeft");
			double[] top = form.Get<double[]>("BallsTop");
			left[0] = 100;
			left[6] = 180;
			top[0] = top[6] = 160;
			form.Get<double[]>("BallsSpeed")[0] = 10;
			form.Get<double[]>("BallsPath")[0] = 300;
			// Piece 0 runs into piece 6 along the same row; 6 is pushed off the screen and 0 comes
			// to rest at about 141.
			while ((int)form.Call("DoStep", false, 0.1, 10) != 0) { }
			Assert.Equal(0, form.Get<int[]>("BallsStatus")[6]);
			Assert.Equal(1, form.Get<int[]>("BallsStatus")[0]);
			Assert.Equal(141, left[0], 0);
		}

		[Fact]
		public void AnEmptiedSideMovesTheRowsAndTheLastRowWinsTheMatch()
		{
			Form form = Game("match");
			// Leaving only piece 0 empties the other side, which refills the board with 12 pieces,
			// moves player 1's row to 1 and sets piece 0 at top 79.
			EndOfMove(form, 0);
			Assert.Equal(1, form.Get<int>("player1line"));
			Assert.Equal(12, Array.FindAll(form.Get<int[]>("BallsStatus"), s => s == 1).Length);
			Assert.Equal(79, form.Get<double[]>("BallsTop")[0]);
			EndOfMove(form, 6);
			Assert.Equal(2, form.Get<int>("Player"));
			Assert.Equal(6, form.Get<int>("player2line"));
			Assert.Equal(1, form.Get<int>("player1line"));
			// With these rows, the next emptying of the second side ends the match and turns
			// fullscreen off.
			form.Set("player1line", 6);
			form.Set("player2line", 7);
			EndOfMove(form, 0);
			Assert.Equal("done", form.Get<string>("status"));
			Assert.False(form.Get<bool>("fullscreen"));
		}

		[Fact]
		public void ARandomSetScoresForTheSideLeftOnTheBoard()
		{
			Form form = Game("random");
			EndOfMove(form, 6);
			// In a random set, the lone piece 6 scores one for player 2 and a fresh set of 12
			// starts.
			Assert.Equal(1, form.Get<int>("Player2Score"));
			Assert.Equal(0, form.Get<int>("Player1Score"));
			Assert.Equal(2, form.Get<int>("Player"));
			Assert.Equal(12, Array.FindAll(form.Get<int[]>("BallsStatus"), s => s == 1).Length);
		}

		[Fact]
		public void TheComputerFindsAnOpenKnockOff()
		{
			Form form = Game("match");
			Only(form, 0, 1, 6);
			double[] left = form.Get<double[]>("BallsLeft");
			double[] top = form.Get<double[]>("BallsTop");
			left[0] = 100;
			top[0] = 90;
			left[1] = 10;
			top[1] = 300;
			left[6] = 100;
			// Piece 6 stands straight above piece 0, at the same left with 200 against 90, so
			// −π/2, which lowers BallsTop, aims it right at 0; piece 1 lies far off near the
			// top-left.
			top[6] = 200;
			form.Set("Player", 2);
			form.Call("copyballs");
			form.Call("BestBall");
			Assert.Equal(6, form.Get<int>("ballid"));
			Assert.Equal(-Math.PI / 2, form.Get<double>("balliddirection"), 6);
		}
	}
}
