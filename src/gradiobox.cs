/*
 * A radio-style toggle draws one square cell of Picture beside its text. Source x 0 is the off
 * cell and x Height the on cell. A mouse down only ever sets Check to true, so unchecking comes
 * solely through the Check setter.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Scatto
{
	public class gradiobox: Control
	{
		private bool check = true;
		private string align = "Left";

		private Bitmap picture;

		public Bitmap Picture {
			get { return picture; }
			set { picture = value; }
		}

		public string Align {
			get { return align; }
			set { align = value; }
		}

		public bool Check {
			get { return check; }
			set { check = value; Invalidate (); }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (!check) {
				check = true;
			} 
			Invalidate ();
			base.OnMouseDown (e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImage (Scatto.boardOff, 0, 0, 
			                      new Rectangle (Left, Top, Width, Height), GraphicsUnit.Pixel);
			SolidBrush brush = new SolidBrush (ForeColor);

			// Any Align value other than exactly "Left" puts the marker at the right edge.
			if (align == "Left") {
				if (check) {
					// Cells are Height square: with Height 20, the on cell is source columns 20 to
					// 39.
					e.Graphics.DrawImage (picture, new Rectangle (0, 0, Height, Height), Height, 0, Height, Height, GraphicsUnit.Pixel, Scatto.imageAttributes);
				} else {
					e.Graphics.DrawImage (picture, new Rectangle (0, 0, Height, Height), 0, 0, Height, Height, GraphicsUnit.Pixel, Scatto.imageAttributes);
				}
				// The text starts at a fixed x 26 and y 3, whatever Height is.
				e.Graphics.DrawString (Text, Font, brush, 26, 3);
			} else {
				if (check) {
					// Width - Height puts the square flush against the right edge.
					e.Graphics.DrawImage (picture, new Rectangle (Width - Height, 0, Height, Height), Height, 0, Height, Height, GraphicsUnit.Pixel, Scatto.imageAttributes);
				} else {
					e.Graphics.DrawImage (picture, new Rectangle (Width - Height, 0, Height, Height), 0, 0, Height, Height, GraphicsUnit.Pixel, Scatto.imageAttributes);
				}
				e.Graphics.DrawString (Text, Font, brush, 0, 3);
			}
			brush.Dispose ();

			base.OnPaint (e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}
}
