using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrainfuckStudio
{
	/// <summary>
	/// Extended TextBox, adapted to the need of a brainfuck source code file
	/// </summary>
	public class BfSourceTextBox : System.Windows.Forms.RichTextBox
	{
		char [] KeyWords= {'<', '>', '.', ',', '+', '-', '[', ']'};
		//references
		public Form1 parentForm = null;

		public StatusBar statusBar;

		private void BfSourceTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Set even while a file is loading, so a freshly loaded file also counts as modified.
			this.Modified = true;

			//Synchronizes parsing and typing, only if not loading
			if(!bReactOnChanging)
				return;

			if(TextLength == 0)	//happens on clear, avoid crash !
				return;

			//attention to the order! else, if changed to paint = true, the old rtf file 
			//will be loaded once. So, disable update AFTER parse.. should be enable first.
			bPaint = false;	
			ProcessCurrentLine();

			//Enable updates
			bPaint = true;
		}

		//default color scheme of syntax highlighting
		System.Drawing.Color HighlightColor = System.Drawing.Color.White;
		System.Drawing.Color CommentColor = System.Drawing.Color.ForestGreen;

		int SourcePos;	//Cursor position in sourcetext (brainfuck commands only)

		/// <summary>
		/// Initializes a new instance of the <see cref="BfSourceTextBox"/> class.
		/// </summary>
		public BfSourceTextBox()
		{
			this.BackColor = System.Drawing.Color.Silver;

			this.TextChanged += new System.EventHandler(this.BfSourceTextBox_TextChanged);
			SourcePos = 0;
			SelectionChanged += new EventHandler(BfSourceTextBox_SelectionChanged);

			DragEnter += new DragEventHandler(BfSourceTextBox_DragEnter);
			DragDrop += new DragEventHandler(BfSourceTextBox_DragDrop);

			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			//Insert context menu
			ContextMenu conmenu = new ContextMenu();
			conmenu.MenuItems.Add("Syntax coloring now!");
			conmenu.MenuItems[0].Click += new EventHandler(MenuSyntax_Click);
			ContextMenu = conmenu;
		}

		/// <summary>
		/// Determines whether keychar is a keyword (brainfuck command)
		/// </summary>
		/// <param name="keychar">The keychar.</param>
		/// <returns>
		/// 	<c>true</c> if the specified keychar is key word; otherwise, <c>false</c>.
		/// </returns>
		private bool isKeyWord(char keychar)
		{
			foreach(char commandchar in KeyWords)
				if(commandchar == keychar)
					return true;

			return false;
		}

		/// <summary>
		/// Marks the next command.
		/// </summary>
		public void markNextCommand()
		{
			// Uses the same scan as getNextCommand but does not move SourcePos. If no command
			// remains, lookahead equals the text length and the selection sits at the end.
			int lookahead = SourcePos;
			for(;lookahead < this.Text.Length;lookahead++)
			{
				//avoid actually executing comments..
				if(this.Text[lookahead] == ';')
				{
					for(;lookahead < this.Text.Length;lookahead++)
						if(this.Text[lookahead] == '\n')
							break;
				}
							
				//break if reached end of file
				if(lookahead == this.Text.Length)
					break;

				//see if command-char and break
				bool ok = false;
				foreach(char commandchar in KeyWords)
					if(commandchar == this.Text[lookahead])
						ok = true;
				if(ok)
					break;
			}

			SelectionStart = lookahead;
			this.SelectionLength = 1;
			SelectionColor = System.Drawing.Color.LightPink;
		}

		/// <summary>
		/// Unmarks the previous command.
		/// </summary>
		public void unmarkPreviousCommand()
		{
			//try to find the previous keyword
			int lookahead = Math.Min(SourcePos, this.Text.Length - 1);
			
			for(;lookahead >= 0;lookahead--)
			{
				//see if command-char and break
				bool ok = false;
				foreach(char commandchar in KeyWords)
					if(commandchar == this.Text[lookahead])
						ok = true;
				if(ok)
					break;
			}

			// Selects the character one before the position where the backward scan stopped, or
			// the first one when the scan reached the start.
			SelectionStart = Math.Max(lookahead - 1, 0);
			this.SelectionLength = 1;
			SelectionColor = System.Drawing.Color.White;
		}

		/// <summary>
		/// Unmarks the next command.
		/// </summary>
		public void unmarkNextCommand()
		{
			int lookahead = SourcePos;
			for(;lookahead < this.Text.Length;lookahead++)
			{
				//avoid actually executing comments..
				if(this.Text[lookahead] == ';')
				{
					for(;lookahead < this.Text.Length;lookahead++)
						if(this.Text[lookahead] == '\n')
							break;
				}
							
				//break if reached end of file
				if(lookahead == this.Text.Length)
					break;

				//see if command-char and break
				bool ok = false;
				foreach(char commandchar in KeyWords)
					if(commandchar == this.Text[lookahead])
						ok = true;
				if(ok)
					break;
			}

			SelectionStart = lookahead;
			this.SelectionLength = 1;
			SelectionColor = System.Drawing.Color.White;
		}

		/// <summary>
		/// Marks the current command.
		/// </summary>
		public void markCurrentCommand()
		{
			// SourcePos points one past the command last returned by getNextCommand, hence the -1.
			SelectionStart = SourcePos-1;
			this.SelectionLength = 1;
			SelectionColor = System.Drawing.Color.LightPink;
		}

		/// <summary>
		/// Unmarks the current command.
		/// </summary>
		public void unmarkCurrentCommand()
		{

			SelectionStart = SourcePos-1;
			char t = this.Text[SourcePos-1];
			this.SelectionLength = 1;
			SelectionColor = System.Drawing.Color.White;
		}

		/// <summary>
		/// Returns the next command
		/// </summary>
		/// <returns>next command char or \0 if end of file</returns>
		public char getNextCommand()
		{
			// Advances SourcePos past the returned command. A ';' skips to the end of the line,
			// and text at the end of the file yields '\0'.
			while(SourcePos < Text.Length)
			{
					//avoid actually executing comments..
					if(this.Text[SourcePos] == ';')
					{
						// The loop stops on the '\n', which is not a command, so the outer loop
						// simply moves past it.
						while(SourcePos < Text.Length && this.Text[SourcePos] != '\n') //search comment's end
							SourcePos++;

						
						if(SourcePos == Text.Length)	//file ended
							break;
					}
					

				if(isKeyWord(Text[SourcePos++]))
					return Text[SourcePos-1];
			}


			return '\0';
		}

		/// <summary>
		/// find the next matching closing bracket ']'
		/// </summary>
		/// <returns>true if found</returns>
		public bool goToClosingBracket()
		{
			// Expects SourcePos just past an opening '['. Inner pairs raise and lower the level.
			// For example, in "[+[-]]" starting at 1, the '[' at 2 gives level 1, the ']' at 4
			// gives level 0, and the ']' at 5 matches, leaving SourcePos at 6.
			int nestinglevel = 0;
			
			while(SourcePos < this.Text.Length)
			{
				char cur=this.Text[SourcePos++];
				if(cur=='[')
					nestinglevel++;
				if(cur==']')
				{
					if(nestinglevel == 0)
						return true;
					else
						if(nestinglevel > 0)
							nestinglevel--;
						else if(nestinglevel < 0)
						{
							return false;
						}
				}
			}

			return false;
		}

		/// <summary>
		/// find the previous matching bracket '['
		/// </summary>
		/// <returns>true if found</returns>
		public bool goToOpeningBracket()
		{
			int nestinglevel=0;
			char cur;
			// After getNextCommand returned ']', SourcePos is one past it. This decrement steps
			// back onto the ']', and the pre-decrement below then reads the character before it.
			// On success SourcePos rests on the matching '['.
			SourcePos--;

			while(SourcePos > 0)
			{
				cur=this.Text[--SourcePos];
				if(cur==']')
					nestinglevel++;
				if(cur=='[')
				{
					if(nestinglevel == 0)
						return true;
					else
						if(nestinglevel > 0)
							nestinglevel--;
						else if(nestinglevel < 0)
						{
							return false;
						}
				}
			}

			return false;
		}


		/// <summary>
		/// Checks if all brackets have a closing/opening partner.
		/// </summary>
		public bool CheckBrackets()	
		{
			// Only the totals are compared, so a text such as "][" also counts as balanced. This
			// leaves SourcePos at Text.Length, so PrepeareForExecution must run before stepping.
			int nestinglevel=0;
			
			SourcePos = 0;
			while(SourcePos < Text.Length)
			{
				if(this.Text[SourcePos] == '[')
					nestinglevel++;
				else if(this.Text[SourcePos] == ']')
					nestinglevel--;

				SourcePos++;
			}
			
			if(nestinglevel != 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// If Selectionlength == 0, will update status bar. Attached to SelectionChanged Event
		/// </summary>
		private void BfSourceTextBox_SelectionChanged(object sender, EventArgs e)
		{
			if(this.SelectionLength == 0)
				UpdateStatusBar();
		}

		/// <summary>
		/// Updates the status bar, especially if file was modified (*).
		/// </summary>
		private void UpdateStatusBar()
		{
			//happens only in release version: designer will CLEAR the code above
			//where statusbar gets initialized...it works in debug..
			if(statusBar == null)
				return;

			//Update cursor position in line/col
			int curline;
			int col;
			int curpos = SelectionStart;
			curline = GetLineFromCharIndex(curpos);

			// The line start is found by mapping the caret to pixels, setting X to 0 and mapping
			// back. col is the zero-based offset from that start.
			Point pt = GetPositionFromCharIndex(curpos);
			pt.X = 0;
			int linestart = GetCharIndexFromPosition(pt);
			col = curpos - linestart;

			statusBar.Panels[1].Text = "Line: " + curline + "    Col: " + col;
		}
		#region RTF PARSER & SYNTAX COLORING
		/// <summary>
		/// Checks if command, checks if comment, if cmd paint it - works on complete text.
		/// </summary>
		public void ParseRichTextBox()
		{
			//Save selection
			int u_selectstart = SelectionStart;
			int u_sellength   = SelectionLength;
		
			//Set everything black
			SelectionStart = 0;
			// Everything is blackened first so that characters which are no longer commands lose
			// their old colour.
			SelectionLength = Text.Length;
			SelectionColor = Color.Black;

			int textlen = Text.Length;
			string bfsource = Text;
			int pos=0, start;
			
			//Color keywords
			while(pos < textlen)
			{
				start = pos;
				//search (and skip the rest while we're at it)
				while (pos < textlen && 
					 (bfsource[pos] == '[' || 
					 bfsource[pos] == ']' ||
					 bfsource[pos] == '>' ||
					 bfsource[pos] == '<' || 
					 bfsource[pos] == '+' || 
					 bfsource[pos] == '-' || 
					 bfsource[pos]  == '.' || 
					 bfsource[pos]  == ','
					)
				) pos++;
			
				if(pos > start)	//found sequence of commands
				{
					SelectionStart = start;
					this.SelectionLength = pos-start;
					SelectionColor = HighlightColor;
				
				}
				else
					pos++;
			}//end while


			//Color comments
			pos=0;
			for(pos = 0; pos < textlen;pos++)
			{
				if(bfsource[pos] == ';')
				{
					start = pos;
					for(;pos < textlen;pos++)
						if(bfsource[pos] == '\n')
							break;

				if(pos > start)	//found a comment
				{
					SelectionStart = start;
					this.SelectionLength = pos-start;
					SelectionColor = CommentColor;
				
				}
				}
			}//end for


			//restore selection
			if(u_selectstart >= 0)
			{
				// The colour is reset after restoring the caret so that newly typed text starts
				// black.
				Select(u_selectstart, u_sellength);
				SelectionColor = Color.Black;
			}
		}

		/// <summary>
		/// Does RTFC only within the current line
		/// </summary>
		public void ProcessCurrentLine()
		{
			//Save selection
			int u_selectstart = SelectionStart;
			int u_sellength   = SelectionLength;

			//search EOLs
			int curline1 = u_selectstart;
			// curline1 and curline2 bracket the caret's line, excluding its '\n'. Only this
			// substring is recoloured.
			while(curline1 > 0 && this.Text[curline1 - 1] != '\n')
				curline1--;

			int curline2 = u_selectstart;
			while(curline2 < Text.Length && this.Text[curline2] != '\n')
				curline2++;

			int curM = curline2-curline1;
			string curstr = Text.Substring(curline1, curline2-curline1);


			//ok, we have a line
			int pos=0, start;
			try
			{
				//Color keywords
				while(pos < curM)
				{
					start = pos;
					//search (and skip the rest while we're at it)
					while (pos < curM && 
						(curstr[pos] == '[' || 
						curstr[pos] == ']' ||
						curstr[pos] == '>' ||
						curstr[pos] == '<' || 
						curstr[pos] == '+' || 
						curstr[pos] == '-' || 
						curstr[pos]  == '.' || 
						curstr[pos]  == ','
						)
						) pos++;
			
					if(pos > start)	//found sequence of commands
					{
						SelectionStart = curline1 + start;
						this.SelectionLength = pos-start;
						SelectionColor = HighlightColor;
				
					}
					else
						pos++;
				}//end while
			}
			catch(System.IndexOutOfRangeException)
			{;}


			//Color comments
			pos=0;
			start = 0;
			for(pos = 0; pos < curM;pos++)
			{
				if(curstr[pos] == ';')
				{
					start = pos;
					for(;pos < curM;pos++)
						if(curstr[pos] == '\n')
							break;

					if(pos > start)	//found a comment
					{
						SelectionStart = curline1 + start;
						this.SelectionLength = pos-start;
						SelectionColor = CommentColor;
				
					}
				}
			}//end for



			//restore selection
			this.SelectionLength = 0;
			if(u_selectstart >= 0)
			{
				Select(u_selectstart, u_sellength);
				SelectionColor = Color.Black;
			}
		}




		#endregion
		#region load & save, rtf parsing, prepearing for execution
		/// <summary>
		/// Loads the source file.
		/// </summary>
		/// <param name="filename">The filename.</param>
		/// <param name="rtst">The type of the file.</param>
		public void LoadSourceFile(string filename, RichTextBoxStreamType rtst)
		{
			// Turning off repaint and TextChanged parsing while loading keeps the control from
			// recolouring line by line. The full parse then runs once; both are turned back on
			// even when loading throws.
			bPaint = false;//ugly, but kills flickering..
			bReactOnChanging = false;
			try
			{
				LoadFile(filename, rtst);
				ParseRichTextBox();
			}
			finally
			{
				bReactOnChanging = true;
				bPaint = true;
			}
		}

		/// <summary>
		/// Saves the source file.
		/// </summary>
		/// <param name="filename">The filename.</param>
		/// <param name="rtst">The type of the file.</param>
		/// <returns>true if successful</returns>
		public bool SaveSourceFile(string filename, RichTextBoxStreamType rtst)
		{
			SaveFile(filename, rtst);
			return true;
		}

		/// <summary>
		/// Resets SourcePos 
		/// </summary>
		public void PrepeareForExecution()
		{
			SourcePos = 0;
			SelectionStart = 0;
			SelectionLength = 0;
		}

		/// <summary>
		/// Handles context menu onclick event.
		/// </summary>
		private void MenuSyntax_Click(Object sender, EventArgs e)
		{
			bPaint = false;
			bReactOnChanging = false;
			ParseRichTextBox();
			bReactOnChanging = true;
			bPaint = true;
			this.Invalidate();
		}

		//ugly..but kills flickering... could make trouble when reapplying peripherals
		public static bool bReactOnChanging = true;
		/// <summary>
		/// These flags are static, so they are shared by every instance of this box.
		/// </summary>
		public static bool bPaint           = true;
		const short WM_PAINT = 0x000F;
		const short WM_PASTE = 0x0302;
		/// <summary>
		/// Occurs when a window message (WndProc) is received, overridden to prevent updating.
		/// </summary>
		/// <param name="m">The windows message.</param>
		protected override void WndProc( ref Message m )
		{
			// While bPaint is false, paint messages are swallowed, and the control keeps its last
			// picture.
			if( m.Msg == WM_PAINT )
			{
				if(bPaint == true)
					base.WndProc(ref m);
				else
					m.Result=IntPtr.Zero;
				
			}
			else
				base.WndProc (ref m);
		}
		


		#endregion
		/// <summary>
		/// Gets the current position in the source text.
		/// </summary>
		/// <value>
		/// 	The index of the next character to be read.
		/// </value>
		public int Position
		{
			get {return SourcePos;}
		}


		#region drag & drop
		private void BfSourceTextBox_DragEnter(object sender, DragEventArgs e)
		{
			// Only file drops are accepted. Any other data leaves the effect at None.
			if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
				e.Effect = DragDropEffects.All | DragDropEffects.Copy;

		}

		private void BfSourceTextBox_DragDrop(object sender, DragEventArgs e)
		{
			string[] filePaths = (string[])(e.Data.GetData(DataFormats.FileDrop));
			
			if(parentForm == null)
				return;

			if(parentForm.CloseFile() == Form1.CLOSE_RESULT.CANCEL)
				return;
			
			if(parentForm.isFileOpened == false)
				parentForm.LoadFile(filePaths[0]);
		}
		#endregion drag & drop

		/// <summary>
		/// The base is not called, so the Resize event is never raised for this control.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
		}



	}
}
