/*
 * Draws a scrolling list of a document's images, with one row per image holding a thumbnail and a
 * line of text, and edits the document's selected-index list from mouse clicks and arrow keys. A
 * row is m_itemHeight tall plus padding above and below. The scroll bar value is the index of the
 * top row, so painting and hit-testing both map row i to image i + value. The scroll range comes
 * from VirtualListSize rather than the image count, so callers set it alongside SetActiveDocument.
 * Each selection change repaints the control and then raises SelectedIndicesChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace NORDENEX.Controls
{
	internal partial class ImageListControl : UserControl
	{
		/// <summary>
		/// Rows the scroll bar accounts for; set only through VirtualListSize and not taken from
		/// m_doc.Images.Count.
		/// </summary>
		private int m_listSize;
		private int m_itemHeight = 32;
		/// <summary>
		/// Pixels above and below each thumbnail, so a row occupies m_itemHeight + 2 * m_padding,
		/// which is 38 by default.
		/// </summary>
		private int m_padding = 3;

		private Document				m_doc;

		public event NORDENEX.Delegates.Basic		SelectedIndicesChanged;

		public ImageListControl()
		{
			m_listSize = 0;
			m_doc = null;
			InitializeComponent();
		}

		private void ImageListControl_KeyDown( object sender, KeyEventArgs e )
		{
			if( m_doc == null || m_doc.Images.Count == 0 )
				return;

			#region Arrow Down
			if( e.KeyCode == Keys.Down )
			{
				if( m_doc.SelectedImageIndices.Count == 0 )
				{
					// When nothing is selected, the first press only selects item 0.
					m_doc.SelectedImageIndices.Add( 0 );
					Refresh();

					if( SelectedIndicesChanged != null )
						SelectedIndicesChanged();
					return;
				}

				// The new index is one step from FirstSelectedIndex and replaces the whole
				// selection; at the last image nothing changes and no event is raised.
				int current = m_doc.FirstSelectedIndex;
				if( current < m_doc.Images.Count - 1 )
				{
					m_doc.SelectedImageIndices.Clear();	// we want up/down not shift/up
					m_doc.SelectedImageIndices.Add( current + 1 );
					Refresh();

					if( SelectedIndicesChanged != null )
						SelectedIndicesChanged();
				}
			}
			#endregion

			#region Arrow Up
			else if( e.KeyCode == Keys.Up )
			{
				if( m_doc.SelectedImageIndices.Count == 0 )
				{
					m_doc.SelectedImageIndices.Add( 0 );
					Refresh();

					if( SelectedIndicesChanged != null )
						SelectedIndicesChanged();
					return;
				}

				int current = m_doc.FirstSelectedIndex;
				// At index 0 the key does nothing.
				if( current > 0 )
				{
					m_doc.SelectedImageIndices.Clear();	// we want up/down not shift/up
					m_doc.SelectedImageIndices.Add( current - 1 );
					Refresh();

					if( SelectedIndicesChanged != null )
						SelectedIndicesChanged();
				}
			}
			#endregion
		}

		private void ImageListControl_MouseDown( object sender, MouseEventArgs e )
		{
			if( m_doc == null )
				return;

			// determine which node was clicked
			int itemHeight = m_itemHeight + m_padding * 2;
			// Example: with 38-pixel rows, a click at Y=80 with scroll value 5 gives 80/38 = 2, so
			// index 7.
			int index = (e.Y / itemHeight) + vScrollBar1.Value;

			// index is past the last item if the user clicks an area with no item
			if( index >= m_doc.Images.Count )
			{
				if( m_doc.SelectedImageIndices.Count != 0 )
				{
					m_doc.SelectedImageIndices.Clear();
					Refresh();

					if( SelectedIndicesChanged != null )
						SelectedIndicesChanged();
				}

				return;
			}

			// Exact comparison: Control held with Shift or Alt falls through to the replace
			// branch.
			if( ModifierKeys == Keys.Control )
			{
				// if it wasn't selected, add it to the selection list
				// if it was, remove it from the selection list
				if( !m_doc.SelectedImageIndices.Contains( index ) )
					m_doc.SelectedImageIndices.Add( index );
				else
					m_doc.SelectedImageIndices.Remove( index );

				Refresh();

				if( SelectedIndicesChanged != null )
					SelectedIndicesChanged();
			}
			else
			{
				// replace the selected item(s)
				m_doc.SelectedImageIndices.Clear();
				m_doc.SelectedImageIndices.Add( index );
				Refresh();

				if( SelectedIndicesChanged != null )
					SelectedIndicesChanged();
			}
		}

		private void ImageListControl_Paint( object sender, PaintEventArgs e )
		{
			Rectangle client = new Rectangle( 0, 0, Width, Height );

			if( m_doc == null )
			{
				using( Brush b = new SolidBrush( Color.Red ) )
				{
					e.Graphics.FillRectangle( b, client );
				}
				return;
			}

			int itemHeight = m_itemHeight + m_padding * 2;
			// Width of the highlighted text band to the right of the thumbnail.
			Size size = new Size( Width - m_padding * 2 - vScrollBar1.Width, m_itemHeight );
			using( Brush fc = new SolidBrush( ForeColor ) )
			{
				// draw nodes
				string type = (m_doc.WorkingMode == Document.eWorkingMode.Layers ? "Layer" : "Frame");
				// ItemsShown counts a partly visible bottom row, so indices can pass the image
				// count; those rows are skipped.
				for( int i = 0; i < ItemsShown; ++i )
				{
					int index = i + vScrollBar1.Value;

					if( index >= m_doc.Images.Count )
						continue;

					string name = m_doc.Images.GetName( index );
					// Example: Layers mode, index 2, name "bg", 64x48, 100 ms gives "Layer2, bg,
					// 64x48, 100 ms"; an empty name drops the middle part.
					string text = string.Format( "{0}{1}{2}, {3}x{4}, {5} ms",
						type,
						index,
						string.IsNullOrEmpty( name ) ? string.Empty : (", " + name),
						m_doc.Images.GetWidth( index ),
						m_doc.Images.GetHeight( index ),
						m_doc.Images.GetFrameDelayMS( index ) );
					bool selected = m_doc.SelectedImageIndices.Contains( index );

					// A new thumbnail is made for each row on every paint and disposed once drawn.
					Bitmap b = m_doc.Images.GetBitmapResized( index, m_itemHeight, m_itemHeight, false );
					Color c = selected ? Color.Navy : BackColor;

					client = new Rectangle( m_padding * 2 + m_itemHeight, i * itemHeight + m_padding, size.Width, m_itemHeight );

					using( Brush bc = new SolidBrush( c ) )
						e.Graphics.FillRectangle( bc, client );

					e.Graphics.DrawString( text, Font, fc, client.Left, client.Top );
					e.Graphics.DrawImage( b, new Point( m_padding, i * itemHeight + m_padding ) );

					b.Dispose(); b = null;
				}
			}
		}

		private void ImageListControl_Resize( object sender, EventArgs e )
		{
			if( m_listSize > ItemsCompletelyShown )
			{
				vScrollBar1.Enabled = true;
				// With LargeChange 1 this is the top index that shows the last full page; for 10
				// rows with 4 fully visible it is 6, showing rows 6 to 9.
				vScrollBar1.Maximum = m_listSize - ItemsCompletelyShown;
			}
			else
			{
				// When every row fits, the list is returned to the top.
				vScrollBar1.Value = 0;
				vScrollBar1.Enabled = false;
			}
		}

		public int ItemHeight
		{
			get { return m_itemHeight; }
			set
			{
				if( m_itemHeight != value )
				{
					m_itemHeight = value;
					// The handler ignores its arguments, so passing null is enough to refit the
					// scroll range.
					ImageListControl_Resize( this, null );
					Refresh();
				}
			}
		}

		public int ItemsShown
		{
			get
			{
				int total = m_itemHeight + m_padding * 2;
				// Example: Height 150 with 38-pixel rows leaves remainder 36, so 4 rows count, the
				// last one partial.
				return (Height % total == 0) ? (Height / total) : (Height / total + 1);
			}
		}
		/// <summary>
		/// Only rows fully inside the control; 3 in the example above.
		/// </summary>
		public int ItemsCompletelyShown { get { return Height / (m_itemHeight + m_padding * 2); } }

		/// <summary>
		/// Leaves the scroll range and the selection unchanged.
		/// </summary>
		public void SetActiveDocument( Document doc, bool repaint )
		{
			m_doc = doc;
			if( repaint )
				Refresh();
		}
		public int VirtualListSize
		{
			get { return m_listSize; }
			set
			{
				m_listSize = value;

				// Refits the scroll range to the new size before repainting.
				ImageListControl_Resize( this, null );
				Refresh();
			}
		}

		private void vScrollBar1_Scroll( object sender, ScrollEventArgs e )
		{
			// Paint reads vScrollBar1.Value directly, so a repaint is all that scrolling needs.
			Refresh();
		}
	}
}
