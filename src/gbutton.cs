/*
 * A picture-based button paints its whole client area itself. It draws a backdrop cut from a
 * shared image, then a Height-tall strip of Picture, then text centred in the client area. A mouse
 * down, when Enabled, sets pressed and invalidates. The next paint draws the second strip with
 * text nudged one pixel, blocks for 100 ms, clears the flag, then paints the first strip over it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Scatto
{
	public class gbutton: Control
	{
		private Bitmap picture;
		private bool pressed = false;
		private bool showtext = true;
		private bool drawbackground = true;

		private Color coloractive;
		private Color colorinactive;

		public bool Drawbackground {
			get { return drawbackground; }
			set { drawbackground = value; }
		}

		public bool ShowText {
			get { return showtext; }
			set { showtext = value; }
		}
		public Bitmap Picture {
			get { return picture; }
			set { picture = value; }
		}

		public Color ColorActive {
			get { return coloractive; }
			set { coloractive = value; }
		}

		public Color ColorInActive {
			get { return colorinactive; }
			set { colorinactive = value; }
		}

		protected override void OnMouseDown (MouseEventArgs e)
		{
			if (Enabled) {
				pressed = true;
				Invalidate ();
			}
			base.OnMouseDown (e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			SizeF stringSize = e.Graphics.MeasureString (Text, Font);
			SolidBrush active = new SolidBrush (coloractive);
			SolidBrush inactive = new SolidBrush (colorinactive);

			// draw the background of the button
			if (drawbackground) {
				// The source rectangle sits at the control's own Left/Top, so the button shows the
				// part of Scatto.boardOff behind its position in the parent.
				e.Graphics.DrawImage (Scatto.boardOff, 0, 0, 
				                      new Rectangle (Left, Top, Width, Height), 
				                      GraphicsUnit.Pixel);
			} else {
				// Without the board, a fixed region of Scatto.helpboximage starting at (100, 148)
				// is used, whatever the control's position.
				e.Graphics.DrawImage (Scatto.helpboximage, 0, 0, 
				                      new Rectangle (100, 148, Width, Height), 
				                      GraphicsUnit.Pixel);
			}

			// draw the pressed picture of the button
			if (pressed) {
				// The pressed look is Picture's second strip: with Height 30, source rows 30 to 59
				// fill the button.
				e.Graphics.DrawImage (picture, new Rectangle (0, 0, Width, Height), 
				                      0, Height, Width, Height, 
				                      GraphicsUnit.Pixel, 
				                      Scatto.imageAttributes);

				if (showtext) {
					// For a 100 px wide client and a 40 px wide string, x = (100 - 2 - 40) / 2 + 1
					// = 30, one pixel right of the normal text.
					e.Graphics.DrawString (Text, Font,
					                       active, 
					                       (ClientSize.Width - 2 - stringSize.Width) / 2 + 1, 
					                       (ClientSize.Height - 2 - stringSize.Height) / 2 + 1);
				}

				// The sleep runs on the thread that paints, holding the pressed frame on screen
				// for 100 ms before the normal strip covers it.
				System.Threading.Thread.Sleep (100);
				pressed = false;
			}

			// draw the active picture of the button
			e.Graphics.DrawImage (picture, new Rectangle (0, 0, Width, Height), 
			                      0, 0, Width, Height, 
			                      GraphicsUnit.Pixel, 
			                      Scatto.imageAttributes);
			
			// draw the active text of the button
			if (showtext) {
				// A disabled button still draws the normal strip and only switches the text to
				// colorinactive.
				if (Enabled) {
					e.Graphics.DrawString (Text, Font, active, 
					                       (ClientSize.Width - 2 - stringSize.Width) / 2, 
					                       (ClientSize.Height - 2 - stringSize.Height) / 2);
				} else {
					e.Graphics.DrawString (Text, Font, inactive, 
					                       (ClientSize.Width - 2 - stringSize.Width) / 2, 
					                       (ClientSize.Height - 2 - stringSize.Height) / 2);
				}
			}
			active.Dispose ();
			inactive.Dispose ();

			base.OnPaint (e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}
}
