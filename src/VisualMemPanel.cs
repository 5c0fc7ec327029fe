/*
 * Draws the tape as a horizontal strip of cells, each showing its value in the middle, its index
 * above, and its hex form and character below, with the current cell filled yellow. It observes a
 * MemoryBand and recenters on the current cell after Update; otherwise it follows the horizontal
 * scrollbar. A static bPaint flag can stop all painting at the window-message level.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrainfuckStudio
{

	public class VisualMemPanel : Panel, IObserver
	{
		private const short WM_PAINT = 0x000F;

		public const int CELLWIDTH = 50;
		public const int CELLWIDTH2 = CELLWIDTH / 2;
		public const int CELLHEIGHT = 20;
		public const int CELLHEIGHT2 = CELLHEIGHT / 2;
		private const int SCROLLBARDISTANCE2 = CELLWIDTH;

		private MemoryBand Memory;

		public int CellsY;		
		private int numOfCells;
		private int firstVisibleCell;
		private int lastVisibleCell;
		private bool bRepaintFromMem = false;

		/// <summary>
		/// Static, so setting it to false halts drawing for every VisualMemPanel at once.
		/// </summary>
		public static bool bPaint = true;

		private HScrollBar scrollbar = new HScrollBar();

		public VisualMemPanel()
		{			
			firstVisibleCell = 0;
			// This starting value of CELLHEIGHT2, 10, is replaced by OnResize with the first cell
			// plus the number of cells that fit.
			lastVisibleCell = CELLHEIGHT2;

			scrollbar.Parent = this;
			scrollbar.Location = new Point(0,
				Height - SystemInformation.HorizontalScrollBarHeight - SystemInformation.Border3DSize.Height-5);
			scrollbar.Size = new Size(Width, SystemInformation.HorizontalScrollBarHeight);
			scrollbar.Minimum = 0;
			scrollbar.SmallChange = 1;
			scrollbar.LargeChange = 5;
			scrollbar.Scroll += new ScrollEventHandler(this.OnScrolling);
			scrollbar.BringToFront();

		}

		private void OnScrolling(object obj, ScrollEventArgs sea)
		{
			base.Invalidate();
		}

		

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);						

			if (Memory == null)
				return;

			e.Graphics.Clear(this.BackColor);
			
			int currentpos = Memory.CurrentPos;
			int first = 0;
			int last = 0;
			int mydif = 0;

			if (bRepaintFromMem)
			{
				if (currentpos < firstVisibleCell || currentpos > lastVisibleCell)
				{
					// With a 400-pixel width there are 8 cells, so a current cell of 30 outside
					// the range puts the first cell at 30 - 4 = 26 and the scroll range at 0 to
					// 76.
					mydif = currentpos - numOfCells / 2;
	
					if (mydif < 0)
						mydif = 0;

					if (mydif > Memory.MemLength)
						mydif = Memory.MemLength - 1;

					scrollbar.Minimum = Math.Max(0, mydif - 50);
					scrollbar.Maximum = Math.Min(Memory.MemLength, mydif + 50);
					// The scrollbar holds the first visible cell, as user scrolling reads it.
					scrollbar.Value = mydif;
	
					firstVisibleCell = mydif;
					lastVisibleCell = mydif + numOfCells;
				}
				bRepaintFromMem = false;

				first = firstVisibleCell;
				last = lastVisibleCell;
			}
			else
			{
				first = scrollbar.Value;
				last = first + numOfCells;
			}
			
			// create a white panel with black lines
			Brush whitebrush = Brushes.White;
			// The strip is one CELLHEIGHT tall and centred on CellsY, which OnResize sets to 40,
			// so it spans y 30 to 50.
			int scrolly = CellsY - CELLHEIGHT2;
			int scrolly2 = CellsY + CELLHEIGHT2;

			e.Graphics.FillRectangle(whitebrush, 0, scrolly, Width, CELLHEIGHT);	

			Pen pen = new Pen(Color.Black, 1.0f);
			e.Graphics.DrawLine(pen, 0, scrolly, Width, scrolly);
			e.Graphics.DrawLine(pen, 0, scrolly2, Width, scrolly2);

			// Drawing numOfCells + 1 dividers closes both ends of the visible cells.
			for (int i = 0; i <= numOfCells; i++)
			{
				e.Graphics.DrawLine(pen, i * CELLWIDTH, scrolly, i * CELLWIDTH, scrolly2);
			}
			pen.Dispose();

			// The yellow fill is inset by one pixel so the black grid lines stay visible, and its
			// x comes from the current cell's offset from the first drawn cell.
			e.Graphics.FillRectangle(Brushes.Yellow, 
				(Memory.CurrentPos - first)*CELLWIDTH + 1,
				scrolly + 1,
				CELLWIDTH - 1,
				CELLHEIGHT - 1);

			FillVisibleValues(first, last, e);
			

			e.Graphics.Flush();
		}

		protected void FillVisibleValues(int startCell, int endCell, PaintEventArgs e)
		{
			Font f = new Font("Arial", 10.0f);
			Font f2 = new Font("Arial", 7.0f);

			for (int i = startCell; i <= endCell; i++)
			{
				string sz="";

				// Stops at the tape end, since last is not clamped and can run past it when the
				// view is near the final cells.
				if (i >= Memory.MemLength)
					break;

				int val = Memory.Memory[i];
				SizeF size = e.Graphics.MeasureString(val.ToString(), f);
				e.Graphics.DrawString(val.ToString(), f, Brushes.Black, 
					CELLWIDTH*(i - startCell)+CELLWIDTH2-size.Width/2,
					CellsY-size.Height/2);

				size = e.Graphics.MeasureString(i.ToString(), f2);
				e.Graphics.DrawString(i.ToString(), f2, Brushes.Black, 
					CELLWIDTH * (i - startCell) + CELLWIDTH2 - size.Width/2,
					CellsY - CELLHEIGHT2 - size.Height);

				// Signed types are cast first so negative values print at their narrow width, e.g.
				// -1 as FFFF or FF rather than FFFFFFFF.
				if (Memory.DataType == MemoryBand.DATATYPE.SIGNED_SHORT)
				{
					sz = String.Format("{0:X4}", (short)val);
				}
				else if (Memory.DataType == MemoryBand.DATATYPE.SIGNED_BYTE)
				{
					sz = String.Format("{0:X2}", (sbyte)val);
				}
				else
				{
					sz = String.Format("{0:X}", val);
				}

				size = e.Graphics.MeasureString(sz, f2);
				e.Graphics.DrawString(sz, f2, Brushes.Black, 
					CELLWIDTH * (i - startCell) + CELLWIDTH2 - size.Width/2,
					CellsY + CELLHEIGHT2 + size.Height/2);
				e.Graphics.DrawString(((char)Memory.Memory[i]).ToString(), f2, Brushes.Black, 
					CELLWIDTH * (i - startCell) + CELLWIDTH2 - size.Width/2,
					CellsY + CELLHEIGHT + CELLHEIGHT2 + size.Height/2);
			}
			f.Dispose();
			f2.Dispose();
		}	

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);

			// A 420-pixel width gives 8 whole cells, and the grid loop draws one more divider at x
			// 400.
			numOfCells = Width / CELLWIDTH;
			lastVisibleCell = firstVisibleCell + numOfCells;
			scrollbar.Size = new Size(Width - SystemInformation.BorderSize.Width - SystemInformation.Border3DSize.Width, SystemInformation.HorizontalScrollBarHeight);
			scrollbar.Location = new Point(0, Height - SystemInformation.HorizontalScrollBarHeight - 
				SystemInformation.Border3DSize.Height-1);
			CellsY = 40;
		}

		public MemoryBand Memoryband
		{
			set
			{
				this.Memory = value;
				// Sets an initial scroll range of 0 to 100, which stays until the first
				// recentering replaces it.
				scrollbar.Maximum = 100;
			}
		}

		public void Update(ISubject sender)
		{
			bRepaintFromMem = true;
			base.Invalidate();
		}

		protected override void WndProc(ref Message m)
		{
			// Only WM_PAINT is filtered; the default window procedure validates the region without
			// drawing, so the message is not sent again.
			if(m.Msg == WM_PAINT)
			{
				if(VisualMemPanel.bPaint == true)
				{
					base.WndProc(ref m);
				} else
				{
					DefWndProc(ref m);
				}
			}
			else
			{
				base.WndProc(ref m);
			}
		}
	}
}
