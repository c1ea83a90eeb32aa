using System.Drawing;
using System.Windows.Forms;

namespace Scatto
{
	/// <summary>
	/// Check box whose marker is a Height x Height cell of the picture: 'off' at x = 0 and 'on' at
	/// x = Height, so the picture needs a width of at least 2 * Height.
	/// </summary>
	public class gcheckbox: Control
	{
		private bool check = true;
		/// <summary>
		/// Only the exact string "Left" puts the marker on the left. Any other value puts it
		/// against the right edge.
		/// </summary>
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

		/// <summary>
		/// A press of any mouse button anywhere on the control toggles the state.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (!check) {
				check = true;
			} else {
				check = false;
			}
			Invalidate ();
			base.OnMouseDown (e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// draw the backgound of the checklist
			e.Graphics.DrawImage (Scatto.boardOff, 0, 0, 
			                      new Rectangle (Left, Top, Width, Height), 
			                      GraphicsUnit.Pixel);
			SolidBrush brush = new SolidBrush (ForeColor);

			// draw the image of the marker of the checklist
			if (align == "Left") {
				// the image attributes can be use to transform a part of the image called the selector icon 

				// this line change the selector icon to his 'on' state.
				if (check) {
					e.Graphics.DrawImage (picture, new Rectangle (0, 0, Height, Height), 
					                      Height, 0, Height, Height, 
					                      GraphicsUnit.Pixel, 
					                      Scatto.imageAttributes);
				} else {
					e.Graphics.DrawImage (picture, new Rectangle (0, 0, Height, Height), 
					                      0, 0, Height, Height, 
					                      GraphicsUnit.Pixel, 
					                      Scatto.imageAttributes);
				}
				
				// this line print the text of the check button
				e.Graphics.DrawString (Text, Font, brush, 26, 3);
			} else {
				if (check) {
					e.Graphics.DrawImage (picture, new Rectangle (Width - Height, 0, Height, Height), 
					                      Height, 0, Height, Height, 
					                      GraphicsUnit.Pixel, 
					                      Scatto.imageAttributes);
				} else {
					e.Graphics.DrawImage (picture, new Rectangle (Width - Height, 0, Height, Height), 
					                      0, 0, Height, Height, 
					                      GraphicsUnit.Pixel, 
					                      Scatto.imageAttributes);
				}
								
				// With the marker on the right, the text starts at x = 0, so long text can run
				// under the marker.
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
