/*
 * Shows the memory tape as a scrolling text list, one line per cell with its index, decimal value
 * and hex value, and the current cell drawn in yellow. It observes a MemoryBand: Update sets a
 * static flag and invalidates, and OnPaint then either recenters on the current cell or, without
 * the flag, takes the first line from the vertical scrollbar. The Memoryband setter must run
 * before anything is drawn, since resizing and painting return early while no band is set.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BrainfuckStudio 
{

	public class MemTable : System.Windows.Forms.Panel, IObserver
	{
		private Font font;
		/// <summary>
		/// Static, so one MemoryBand update flags a recenter for every MemTable instance.
		/// </summary>
		private static bool bRepaintFromMem = false;
		private int numOfLines;

		private MemoryBand Memory;

		private int firstVisibleLine;
		private int lastVisibleLine;

		private VScrollBar scrollbar = new VScrollBar();

		public MemTable()
		{			
			firstVisibleLine = 0;

			scrollbar.Parent = this;
			scrollbar.Location = new Point(base.Width- SystemInformation.VerticalScrollBarWidth - SystemInformation.Border3DSize.Width - 5, 0);
			scrollbar.Size = new Size(SystemInformation.VerticalScrollBarWidth, base.Height);
			scrollbar.Minimum = 0;
			scrollbar.SmallChange = 1;
			scrollbar.LargeChange = 5;
			scrollbar.Scroll += new ScrollEventHandler(this.OnScrolling);
			scrollbar.BringToFront();

			CreateFont();

			this.MouseWheel += new MouseEventHandler(this.MemTable_MouseWheel);
			this.Click += new EventHandler(this.MemTable_Click);
		}

		private void OnScrolling(object obj, ScrollEventArgs sea)
		{
			base.Invalidate();
		}

		private void CreateFont()
		{
			font = new Font("Courier New", 10);
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);

			// Until a MemoryBand is set, the layout waits; the Memoryband setter lays it out then.
			if (Memory == null)
				return;

			scrollbar.Location = new Point(base.Width - SystemInformation.VerticalScrollBarWidth - SystemInformation.Border3DSize.Width,
				0);
			scrollbar.Size = new Size(SystemInformation.VerticalScrollBarWidth,
				base.Height - SystemInformation.Border3DSize.Height);

			// The extra line covers a partly visible row at the bottom; with a font height of 16
			// pixels, a 147-pixel panel gives 9 + 1 = 10 lines.
			numOfLines = (int)(base.Height / font.GetHeight());
			numOfLines++;

			lastVisibleLine = firstVisibleLine + numOfLines;
			base.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);		

			if (Memory == null)
				return;

			int currentpos = Memory.CurrentPos;
			int first = 0;
			int last = 0;

			if (bRepaintFromMem)
			{				
				if (currentpos < firstVisibleLine || currentpos > lastVisibleLine)
				{
					int mydif = currentpos - numOfLines / 2;
	
					if (mydif < 0)
						mydif = 0;

					if (mydif > Memory.MemLength)
						mydif = Memory.MemLength - 1;

					// The scroll range is a 200-line window around the new first line rather than
					// the whole tape, e.g. 52 gives 0 to 152.
					scrollbar.Minimum = Math.Max(0, mydif - 100);
					scrollbar.Maximum = Math.Min(Memory.MemLength, mydif + 100);
					// The scrollbar holds the first visible line, as user scrolling reads it.
					scrollbar.Value = mydif;
	
					firstVisibleLine = mydif;
					lastVisibleLine = Math.Min(Memory.MemLength - 1, mydif + numOfLines);
				}
				bRepaintFromMem = false;

				first = firstVisibleLine;
				last = lastVisibleLine;
			}
			else
			{
				first = scrollbar.Value;
				last = Math.Min(Memory.MemLength - 1, first + numOfLines);
			
			}
			// An index outside the tape is written to the log instead of escaping from the paint
			// handler.
			try
			{
				DrawLines(first, last, e);
			} 
			catch (IndexOutOfRangeException iobe) 
			{
				Logger.getLogger().LogWithTime("MemTable :" + iobe.Message);
			}

			e.Graphics.Flush();
		}


		private void DrawLines(int firstLine, int lastLine, PaintEventArgs e)
		{
			string str = "";
			string tmp;

			int pos = Memory.CurrentPos;
			
			// Cells before the current one are drawn as one multi-line string from the top, the
			// current cell is drawn alone at its row offset, and later cells start one row below
			// it.
			for (int i = firstLine; i < pos; i++)
			{
				tmp = String.Format("{0:D6}  {1:D3}  0x{2:X2}  ", i,Memory.Memory[i], Memory.Memory[i]);
				str += tmp +"\n";
			}
			e.Graphics.DrawString(str, this.font, Brushes.Black , 0, 0);

			str  = tmp = "";
			// Only signed short and signed byte reinterpret the stored int here; every other data
			// type prints the value as stored.
			if (Memory.DataType == MemoryBand.DATATYPE.SIGNED_SHORT)
			{
				str = String.Format("{0:D6}  {1:D3}  0x{2:X2}  ", pos, (short)Memory.Memory[pos], (short)Memory.Memory[pos]);
			}
			else if (Memory.DataType == MemoryBand.DATATYPE.SIGNED_BYTE)
			{
				str = String.Format("{0:D6}  {1:D3}  0x{2:X2}  ", pos, (sbyte)Memory.Memory[pos], (sbyte)Memory.Memory[pos]);
			}
			else
			{
				str = String.Format("{0:D6}  {1:D3}  0x{2:X2}  ", pos, Memory.Memory[pos], Memory.Memory[pos]);
			}

			e.Graphics.DrawString(str, font, Brushes.Yellow , 0, (pos - firstLine)*font.GetHeight());
			
			str = tmp = "";
			for (int i = pos + 1; i <= lastLine; i++)
			{
				tmp = String.Format("{0:D6}  {1:D3}  0x{2:X2}  ", i,Memory.Memory[i], Memory.Memory[i]);
				str += tmp +"\n";
			}
			e.Graphics.DrawString(str, this.font, Brushes.Black , 0,(pos - firstLine +1)*font.GetHeight());


		}
		
		private void MemTable_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Wheel delta comes in steps of 120 per notch, so one notch with 3 scroll lines moves
			// by 3. A result outside the scrollbar range throws ArgumentException, which is
			// ignored.
			int val = e.Delta*SystemInformation.MouseWheelScrollLines/120;

			// need to force the "Paint"
			try
			{
				scrollbar.Value -= val;
			}
			catch (ArgumentException) {}
			Invalidate();

		}

		public MemoryBand Memoryband
		{
			set
			{
				this.Memory = value;
				// Calling OnResize directly computes the line count and scrollbar layout now that
				// a band exists.
				OnResize(EventArgs.Empty);
			}
		}

		private void MemTable_Click(object sender, EventArgs e)
		{
			base.Focus();
		}

		public void Update(ISubject sender) 
		{
			if (Memory == null)
				return;

			bRepaintFromMem = true;
			base.Invalidate();

		}

	}
}
