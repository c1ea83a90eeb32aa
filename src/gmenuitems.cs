/*
 * A vertical menu is drawn from one Picture of three Width-wide columns: normal at x 0, pressed at
 * x Width, inactive at x 2 × Width. Items are 20 px rows starting at y 5. ActiveItems holds one
 * '0' or '1' per row. A mouse down turns Y into a row index, which ItemId exposes, or -1 when the
 * row is missing or not "1".
 */
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
namespace Scatto
{
	public class gmenuitems: Control
	{
		private int itempressed = 0;
		private bool pressed = false;
		private string activeitems = "0";
		private Bitmap picture;

		public Bitmap Picture {
			get { return picture; }
			set { picture = value; }
		}

		protected override void OnMouseDown (MouseEventArgs e)
		{
			// With e.Y 47, the row is (47 - 5) / 20 = 2. Integer division truncates toward zero,
			// so y 0 to 4 also gives row 0.
			itempressed = (e.Y - 5) / 20;
			if (itempressed >= 0 && itempressed < activeitems.Length && activeitems.Substring (itempressed, 1) == "1") {
				pressed = true;
				Invalidate ();
			} else {
				itempressed = -1;
			}

			base.OnMouseDown (e);
		}

		public int ItemId {
			get { return itempressed; }
			set { itempressed = value; }
		}

		public string ActiveItems {
			get {return activeitems;}
			set {
				activeitems = value;
				// A new item mask drops any press still waiting to be painted.
				pressed = false;
			}
		}

		protected override void OnPaint (PaintEventArgs e)
		{
			// A press repaints only that row: the pressed cell, a 100 ms pause, then the normal
			// cell over it.
			if (pressed) {
				// draw the 'on' picture of the menu item and wait 100ms 
				e.Graphics.DrawImage (Picture, 0, 5 + itempressed * 20, 
				                      new Rectangle (Width, 5 + itempressed * 20, Width, 20), 
				                      GraphicsUnit.Pixel);
				Thread.Sleep (100);
				
				pressed = false;
				
				// draw the 'off' picture of the menu item
				e.Graphics.DrawImage (Picture, 0, 5 + itempressed * 20, 
				                      new Rectangle (0 , 5 + itempressed * 20 , Width, 20), 
				                      GraphicsUnit.Pixel);
			} else {
				// then display the full menu
				Bitmap im = new Bitmap (Width, Height);
				Graphics g = Graphics.FromImage (im);
				
				// The normal column is laid down first; rows marked '0' are then overwritten with
				// the inactive cell.
				g.DrawImage (picture, new Rectangle (0, 0, Width, Height), 
				             0, 0, Width, Height, 
				             GraphicsUnit.Pixel, 
				             Scatto.imageAttributes);
				
				// for each disactivated item draw the 'inactive' picture
				for (int i=0; i<activeitems.Length; i++) {
					// Only '0' greys a row, while a click needs '1', so any other character shows
					// normal but ignores clicks.
					if (activeitems.Substring (i, 1) == "0") {
						g.DrawImage (picture, new Rectangle (0, 5 + i * 20, Width, 20), 
						             Width * 2, 5 + i * 20, Width, 20, 
						             GraphicsUnit.Pixel, 
						             Scatto.imageAttributes);
					}
				}
				
				e.Graphics.DrawImage (im, 0, 0, new Rectangle (0, 0, Width, Height), 
				                      GraphicsUnit.Pixel);
				g.Dispose ();
				im.Dispose ();
			}

			base.OnPaint (e);
		}

		protected override void OnPaintBackground (PaintEventArgs e)
		{
		}
	}
}
