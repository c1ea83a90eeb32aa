using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Scatto
{
	/// <summary>
	/// Drop-down list that is 22 px tall when closed and 102 px when open (22 header + 80 list).
	/// Items must be set before any mouse event, because the handlers read items.Count.
	/// </summary>
	public class gcombobox: Control
	{
		private int first = 0;
		private int first2 = 0;
		private int list = 5; 			// number of list's elements
		private int height = 14; 		// element height
		private int test = 0;
		private bool showlist = false;
		private bool downlist = false;
		private bool listup = false;
		private bool listdown = false;
		private ArrayList items;
		private string text2 = ""; // comboboxe's value

		private Color coloractive;
		private Color colorinactive;

		private Rectangle marker;

		private Rectangle slider;
		private Rectangle slider2;
		private bool sliderpressed = false;
		private int shift = 0;
		private Bitmap picture;

		public Bitmap Picture {
			get { return picture; }
			set { picture = value; }
		}

		public bool ShowList {
			get { return showlist; }
			set {
				showlist = value; 
				if (showlist) {
					// Keep these heights in step with the hit rectangles in OnMouseDown.
					Height = 102;
				} else {
					Height = 22;
				}
				
				Invalidate ();
			}
		}

		public ArrayList Items {
			get { return items; }
			set { items = value; }
		}

		public int First {
			get { return first; }
			// first is the selected index and first2 is the first visible row. Setting First
			// resets both.
			set { first = value; first2 = value; }
		}

		public string Text2 {
			get { return text2; }
		}

		public int List {
			get { return list; }
			set { list = value; }
		}
		
		protected override void OnMouseUp (MouseEventArgs e)
		{
			// The slider exists only when there are more items than visible rows.
			if (list < items.Count) {
				sliderpressed = false;
				Invalidate ();
			}
			base.OnMouseUp (e);
		}

		protected override void OnMouseDown (MouseEventArgs e)
		{
			if (list < items.Count && slider.Contains (e.X, e.Y)) {
				shift = e.Y - slider.Top;
			}
			
			// activation des listes
			if (new Rectangle (0, 0, Width, 22).Contains (e.X, e.Y)) {
				downlist = true;
				// The form closes a list by its Height alone.
				if (Height > 22) {
					showlist = false;
					Height = 22;
				} else {
					showlist = true;
					// Reopening the list scrolls it back to the selected item, as far as the rows
					// stay filled.
					first2 = Math.Max (0, Math.Min (first, items.Count - list));
					Height = 102;
				}
				Invalidate ();
			}
			
			//deplacement vers le haut de la liste
			if (list < items.Count) {
				// The up arrow is the 22 px square at the top right of the list. The down arrow is
				// the square at y = 80 to 102.
				if (new Rectangle (Width - 22, 22, 22, 22).Contains (e.X, e.Y)) {
					listup = true;
					Invalidate ();
				}
			}
			//deplacement vers le bas de la liste
			if (list < items.Count) {
				if (new Rectangle (Width - 22, 80, 22, 22).Contains (e.X, e.Y)) {
					listdown = true;
					Invalidate ();
				}
			}
			//selection d'un item
			if (showlist) {
				// The item area starts 4 px below the header and leaves out the 22 px scroll
				// column. With the defaults it is 14 * 5 - 4 = 66 px tall.
				if (new Rectangle (2, 22 + 4, Width - 22 - 1 - 2, height * list - 4).Contains (e.X, e.Y)) {
					// Row = (Y - 26) / height, added to the first visible row. For example, Y = 40
					// with height 14 and first2 = 3 gives 3 + 1 = 4.
					first = first2 + (e.Y - 22 - 4) / height;
					first2 = first;
					test = first;
					showlist = false;
					Height = 22;
					Invalidate ();
				}
			}

			if (list < items.Count && slider.Contains (e.X, e.Y)) {
				sliderpressed = true;
				shift = e.Y - slider.Top;
				Graphics g = CreateGraphics ();
				// Drawn straight to the screen outside OnPaint, so the next repaint replaces it.
				g.DrawImage (picture, slider.Left, slider.Top, 
				             new Rectangle (110, 102, 22, 22), 
				             GraphicsUnit.Pixel);
				g.Dispose ();
			}
			base.OnMouseDown (e);
		}

		/// <summary>
		/// Closed, the header shows the selected item over the picture's top 22 rows; open, the
		/// picture's box follows with up to list rows of height px from first2, the selected one
		/// framed.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImage (Scatto.boardOff, 0, 0, 
			                      new Rectangle (Left, Top, Width, Height), 
			                      GraphicsUnit.Pixel);
			e.Graphics.DrawImage (picture, new Rectangle (0, 0, Width, Height), 
			                      0, 0, Width, Height, 
			                      GraphicsUnit.Pixel, 
			                      Scatto.imageAttributes);
			SolidBrush brush = new SolidBrush (ForeColor);
			Pen pen = new Pen (ForeColor);
			e.Graphics.DrawString ((string)items[first], Font, brush, 4, 4);
			if (Height > 22) {
				for (int i = 0; i < list && first2 + i < items.Count; i++) {
					if (first2 + i == first) {
						e.Graphics.DrawRectangle (pen, 2, 22 + 4 + i * height, Width - 22 - 1 - 2, height);
					}
					e.Graphics.DrawString ((string)items[first2 + i], Font, brush, 4, 22 + 4 + i * height);
				}
			}
			brush.Dispose ();
			pen.Dispose ();
			base.OnPaint (e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}		
}
