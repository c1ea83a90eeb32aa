/*
 * A button is drawn from a Picture of three Width-wide frames: normal at x 0, pressed at x Width,
 * disabled at x 2 × Width.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace Scatto
{
	public class pbutton: Control
	{
		private bool pressed = false;
		private Bitmap picture;
		
		public Bitmap Picture {
			get { return picture; }
			set { picture = value; }
		}

		protected override void OnMouseDown (MouseEventArgs e)
		{
				// Every mouse down marks a press, whatever Enabled is.
				pressed = true;
				Invalidate ();
			
			base.OnMouseDown (e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (pressed) {
				e.Graphics.DrawImage (picture, 0, 0, new Rectangle 
				                      (Width, 0, Width, Height), GraphicsUnit.Pixel);
				// The pressed frame is held for 100 ms, then covered in the same paint.
				Thread.Sleep (100);
			}
			
			if (Enabled) {
				e.Graphics.DrawImage (picture, 0, 0, new Rectangle 
				                      (0, 0, Width, Height), GraphicsUnit.Pixel);
			} else {
				e.Graphics.DrawImage (picture, 0, 0, new Rectangle 
				                      (Width * 2, 0, Width, Height), GraphicsUnit.Pixel);
			}
			
			// Clearing the flag makes later repaints show only the normal or disabled frame.
			pressed = false;

			base.OnPaint(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}
}
