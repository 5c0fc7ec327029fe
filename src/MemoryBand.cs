/*
 * Holds a 30000-cell int tape with a cursor and executes single tape commands against it. It wraps
 * cell values to the chosen data type and writes output characters to a text box. After each
 * executed command, and after Reset, it notifies registered observers such as the memory views
 * unless bDisableNotify is set. Input and jumps are left to the caller through status codes.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace BrainfuckStudio 
{

	public class MemoryBand : ISubject
	{
		public const int STATUS_JUMPOUT = 1;
		public const int STATUS_JUMPLOOP = -1;
		public const int STATUS_INPUTREQUIRED = 2;

		public enum DATATYPE : int {BYTE, SIGNED_BYTE, SHORT, SIGNED_SHORT, SIGNED_INT};
		private DATATYPE currentType;

		private int[] memory;
		private int currentPos;

		public TextBox OutputBox;
		public TextBox InputBox;

		private ArrayList clients = new ArrayList(5);

		/// <summary>
		/// When true, Notify returns without calling any observer, so views keep their last
		/// picture.
		/// </summary>
		public bool bDisableNotify = false;
		private int commandcount = 0;

		public MemoryBand()
		{
			memory = new int[30000];

			// The default SIGNED_INT leaves sums unwrapped in WrapToDataType.
			currentType = DATATYPE.SIGNED_INT;
		}

		public MemoryBand(TextBox inbox, TextBox outbox):this()
		{
			OutputBox = outbox;
			InputBox = inbox;
		}

		public void Reset()
		{
			for (int i = 0; i < memory.Length; i++)
			{
				memory[i] = 0;
			}
			currentPos = 0;
			commandcount = 0;
			Notify();
		}

		public void Register(IObserver observer)
		{
			clients.Add(observer);
		}

		public void UnRegister(IObserver observer)
		{
			clients.Remove(observer);
		}
		
		public void Notify()
		{
			if (bDisableNotify)
				return;

			for (int i = 0; i < clients.Count; i++)
			{
				((IObserver)clients[i]).Update(this);	
			}
		}
		
		/// <summary>
		/// Interprets one command on the tape. Returns STATUS_JUMPOUT, STATUS_JUMPLOOP or
		/// STATUS_INPUTREQUIRED when the caller has to act, else 0; '\0' (end of text) does nothing.
		/// </summary>
		public int InterpretCommand(char cmd)
		{
			int status = 0;

			switch (cmd)
			{
				case '>':
					// Moves go through the CurrentPos setter, which ignores steps past either end,
					// so '<' at cell 0 stays at 0.
					CurrentPos++;
					break;
				case '<':
					CurrentPos--;
					break;
				case '+':
					memory[currentPos] = WrapToDataType(memory[currentPos] + 1);
					break;
				case '-':
					memory[currentPos] = WrapToDataType(memory[currentPos] - 1);
					break;
				case '.':
					// Casting the cell value to char writes it as one UTF-16 code unit.
					OutputBox.AppendText(((char)memory[currentPos]).ToString());
					break;
				case ',':
					// The caller writes the input into the current cell.
					status = STATUS_INPUTREQUIRED;
					break;
				case '[':
					if (memory[currentPos] == 0)
						status = STATUS_JUMPOUT;
					break;
				case ']':
					if (memory[currentPos] != 0)
						status = STATUS_JUMPLOOP;
					break;
				default:
					// Any other character returns here, so it neither counts as a command nor
					// notifies observers.
					return 0;
			}

			commandcount++;
			Notify();
			return status;
		}

		/// <summary>
		/// Wraps a value into the range of the current data type, e.g. 256 becomes 0 for BYTE.
		/// </summary>
		private int WrapToDataType(int value)
		{
			switch (currentType)
			{
				case DATATYPE.BYTE:
					return (byte)value;
				case DATATYPE.SIGNED_BYTE:
					// For SIGNED_BYTE, 127 + 1 = 128 casts to -128.
					return (sbyte)value;
				case DATATYPE.SHORT:
					return (ushort)value;
				case DATATYPE.SIGNED_SHORT:
					return (short)value;
				default:
					return value;
			}
		}
		
		public int CurrentPos
		{
			get { return currentPos; }
			set 
			{
				// An out-of-range position is dropped, and the cursor stays where it was.
				if (value < 0 || value >= memory.Length)
					return;

				currentPos = value;
			}
		}
		
		public int[] Memory
		{
			// Returns the array itself, so callers can write cells directly, as the ',' status
			// expects.
			get { return memory; }
		}

		public int MemLength
		{
			get { return memory.Length; }
		}
		
		public int NumberOfCommands
		{
			get { return commandcount; }
		}

		public DATATYPE DataType
		{
			get { return currentType; }
			set { currentType = value; }
		}
	}
}
