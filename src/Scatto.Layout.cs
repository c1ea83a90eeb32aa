/*
 * Fits the form to the primary screen. setsize reads the screen's size, records whether it is
 * portrait, square or landscape, and replaces the three full-screen bitmaps and the Graphics
 * objects that draw on them. It then places the controls from the width, the height, the centre
 * column and a vertical offset. WindowState shadows the form's own property, so its getter returns
 * the last value set here rather than what the base form reports.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Scatto
{
	public partial class Scatto
	{
		FormWindowState windowstate = FormWindowState.Normal;

		/// <summary>
		/// Remembers the state it was last set to, since Mono never reads Maximized back on 64-bit
		/// machines and OnPaint would show the splash on every paint.
		/// </summary>
		new public FormWindowState WindowState
		{
			get { return windowstate; }
			// The copy is stored before the base form is told, so the getter answers with the
			// value set even when the base property reads back differently.
			set { windowstate = value; base.WindowState = value; }
		}

		/// <summary>
		/// Reads the screen, sizes the form, the off-screen boards and the controls to it. Portrait
		/// and square screens lay the options out in the same block as landscape, centred.
		/// </summary>
		void setsize()
		{
			ScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
			ScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
			// Portrait gives 0, landscape 2 and square 1: a 240×320 screen gives 0 and a 320×240
			// one gives 2.
			if(ScreenHeight>ScreenWidth)
				screensize = 0;
			else if(ScreenWidth>ScreenHeight)
				screensize = 2;
			else
				screensize = 1;
			rotateballs();
			this.ClientSize = new Size(ScreenWidth, ScreenHeight);
			boardempty = new Bitmap(ScreenWidth, ScreenHeight);
			boardOff = new Bitmap(ScreenWidth, ScreenHeight);
			boardOff2 = new Bitmap(ScreenWidth, ScreenHeight);
			// These must follow the new bitmaps, because a Graphics from FromImage draws only on
			// the bitmap it was made from, so an old one would keep drawing on the replaced
			// boards.
			drawit = Graphics.FromImage(boardOff);
			drawit2 = Graphics.FromImage(boardOff2);
			showit = this.CreateGraphics();
			setbackground();
			int middle = ScreenWidth/2;
			// Centres a 240-pixel block for the options controls, which reach down to y0+210; on a
			// 320-high screen y0 is 40.
			int y0 = (ScreenHeight-240)/2;
			top.Bounds = new Rectangle(0, 0, ScreenWidth, topborder);
			bottom.Bounds = new Rectangle(0, ScreenHeight-topborder, ScreenWidth, topborder);
			exit.Bounds = new Rectangle(0, 0, 30, 30);
			help.Bounds = new Rectangle(ScreenWidth-60, 0, 30, 30);
			fMenu.Bounds = new Rectangle(ScreenWidth-30, 0, 30, 30);
			fMenuItems.Bounds = new Rectangle(ScreenWidth-100, topborder, 100, 110);
			back.Bounds = new Rectangle(middle-45, ScreenHeight-topborder, 30, 30);
			shot.Bounds = new Rectangle(middle-15, ScreenHeight-topborder, 30, 30);
			forth.Bounds = new Rectangle(middle+15, ScreenHeight-topborder, 30, 30);
			// A 180-pixel square card in the middle; close sits at (100,148) inside it and ends at
			// (160,172), so it stays within the card.
			helpbox.Bounds = new Rectangle((ScreenWidth-180)/2, (ScreenHeight-180)/2, 180, 180);
			close.Bounds = new Rectangle(helpbox.Left+100, helpbox.Top+148, 60, 24);
			ok_rules.Bounds = new Rectangle(middle-30, ScreenHeight-topborder-30, 60, 24);
			player1rotate.Bounds = new Rectangle(middle-67, y0+38, 22, 22);
			player2rotate.Bounds = new Rectangle(middle+45, y0+38, 22, 22);
			player1cpu.Bounds = new Rectangle(4, y0+70, middle-8, 18);
			player1human.Bounds = new Rectangle(4, y0+90, middle-8, 18);
			player2cpu.Bounds = new Rectangle(middle+4, y0+70, middle-8, 18);
			player2human.Bounds = new Rectangle(middle+4, y0+90, middle-8, 18);
			player1level.Bounds = new Rectangle(middle-114, y0+110, 110, 22);
			player2level.Bounds = new Rectangle(middle+4, y0+110, 110, 22);
			gamemodes.Bounds = new Rectangle(4, y0+136, ScreenWidth-128, 16);
			gamematch.Bounds = new Rectangle(4, y0+152, ScreenWidth-128, 18);
			gamerandom.Bounds = new Rectangle(4, y0+172, ScreenWidth-128, 18);
			themes.Bounds = new Rectangle(ScreenWidth-122, y0+136, 56, 16);
			theme0.Bounds = new Rectangle(ScreenWidth-122, y0+152, 56, 18);
			theme1.Bounds = new Rectangle(ScreenWidth-122, y0+172, 56, 18);
			theme2.Bounds = new Rectangle(ScreenWidth-122, y0+192, 56, 18);
			soundonoff.Bounds = new Rectangle(ScreenWidth-64, y0+132, 24, 24);
			ok.Bounds = new Rectangle(ScreenWidth-64, y0+158, 60, 24);
			cancel.Bounds = new Rectangle(ScreenWidth-64, y0+186, 60, 24);
		}
	}
}
