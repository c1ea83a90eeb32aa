/*
 * A label draws its text centred over the part of Scatto.boardOff behind it. It composes both on
 * an offscreen bitmap and copies that to the screen in one DrawImage.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Scatto
{
	public class glabel: Control
	{
		private string label = "";

		public string Label {
			get { return label; }
			set { label = value; Invalidate (); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// the text is drawn on an offscreen bitmap first, then the bitmap is drawn on the control
			Bitmap im = new Bitmap (Width, Height);
			Graphics bitmapgraphics = Graphics.FromImage (im);
			
			bitmapgraphics.DrawImage (	Scatto.boardOff, 0, 0, new Rectangle (Left, Top, Width ,  Height), 
			                         GraphicsUnit.Pixel);

			// The size is measured with the screen Graphics, although the text is drawn on the
			// bitmap.
			SizeF stringSize = e.Graphics.MeasureString (label, Font);
			SolidBrush brush = new SolidBrush (ForeColor);
			bitmapgraphics.DrawString (	label, Font, 
			                         brush, 
			                         (ClientSize.Width - stringSize.Width) / 2, (ClientSize.Height - stringSize.Height) / 2);
			e.Graphics.DrawImage (im, 0, 0);
			brush.Dispose ();
			bitmapgraphics.Dispose ();
			im.Dispose ();

			base.OnPaint(e);
		}

		/// <summary>
		/// Nothing is erased first; the bitmap, sized to the control, covers every pixel.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}		
}
