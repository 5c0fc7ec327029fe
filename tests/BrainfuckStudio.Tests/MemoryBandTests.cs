/*
 * Exercises MemoryBand, the interpreter's cell tape, without any form around it. One test checks
 * that increment and decrement wrap within the range of each selectable cell data type. The other
 * checks the status codes InterpretCommand returns for brackets and input, output written to a
 * text box, the command count and observer notification. A small counting observer records how
 * often the band notifies its subscribers.
 */
using System.Windows.Forms;
using BrainfuckStudio;
using Xunit;

namespace BrainfuckStudio.Tests
{
    public class MemoryBandTests
    {
        class CountingObserver : IObserver
        {
            public int Updates;
            public void Update(ISubject sender) { Updates++; }
        }

        /// <summary>
        /// Runs one command on cell 0 of a fresh band set to the given type and returns the cell,
        /// e.g. BYTE starting at 0 with '-' returns 255.
        /// </summary>
        static int After(MemoryBand.DATATYPE type, int start, char cmd)
        {
            MemoryBand band = new MemoryBand();
            band.DataType = type;
            band.Memory[0] = start;
            band.InterpretCommand(cmd);
            return band.Memory[0];
        }

        [Fact]
        public void CellsWrapWithinTheRangeOfEachDataType()
        {
            // Unsigned types wrap between 0 and their maximum. Signed ones wrap between their
            // maximum and minimum, e.g. SIGNED_BYTE 127 plus one gives -128 and SIGNED_INT
            // int.MaxValue plus one gives int.MinValue.
            Assert.Equal(255, After(MemoryBand.DATATYPE.BYTE, 0, '-'));
            Assert.Equal(0, After(MemoryBand.DATATYPE.BYTE, 255, '+'));
            Assert.Equal(-128, After(MemoryBand.DATATYPE.SIGNED_BYTE, 127, '+'));
            Assert.Equal(127, After(MemoryBand.DATATYPE.SIGNED_BYTE, -128, '-'));
            Assert.Equal(65535, After(MemoryBand.DATATYPE.SHORT, 0, '-'));
            Assert.Equal(0, After(MemoryBand.DATATYPE.SHORT, 65535, '+'));
            Assert.Equal(-32768, After(MemoryBand.DATATYPE.SIGNED_SHORT, 32767, '+'));
            Assert.Equal(32767, After(MemoryBand.DATATYPE.SIGNED_SHORT, -32768, '-'));
            Assert.Equal(int.MinValue, After(MemoryBand.DATATYPE.SIGNED_INT, int.MaxValue, '+'));
            Assert.Equal(-1, After(MemoryBand.DATATYPE.SIGNED_INT, 0, '-'));
        }

        [Fact]
        public void CommandsReportJumpsAndInputAndAreCountedAndNotified()
        {
            TextBox output = new TextBox();
            MemoryBand band = new MemoryBand(new TextBox(), output);
            CountingObserver observer = new CountingObserver();
            band.Register(observer);

            // With cell 0 at zero, '[' returns STATUS_JUMPOUT so the caller skips past the
            // matching ']', while ']' on zero returns 0 and execution falls through.
            Assert.Equal(MemoryBand.STATUS_JUMPOUT, band.InterpretCommand('['));
            Assert.Equal(0, band.InterpretCommand(']'));
            // '<' at position 0 leaves the head at 0 instead of moving below the first cell.
            Assert.Equal(0, band.InterpretCommand('<'));
            Assert.Equal(0, band.CurrentPos);
            band.InterpretCommand('+');
            // After '+' the cell is 1, so the bracket roles swap: '[' falls through and ']'
            // returns STATUS_JUMPLOOP to jump back.
            Assert.Equal(0, band.InterpretCommand('['));
            Assert.Equal(MemoryBand.STATUS_JUMPLOOP, band.InterpretCommand(']'));
            // ',' does not read anything itself; it returns STATUS_INPUTREQUIRED so the caller can
            // supply a value.
            Assert.Equal(MemoryBand.STATUS_INPUTREQUIRED, band.InterpretCommand(','));
            Assert.Equal(0, band.InterpretCommand('\0'));
            // '.' writes the current cell as a character into the output box passed to the
            // constructor, so 'A' becomes the box's text.
            band.Memory[0] = 'A';
            band.InterpretCommand('.');

            Assert.Equal("A", output.Text);
            // Nine InterpretCommand calls give eight counted commands and eight notifications, so
            // one of the calls is neither counted nor notified.
            Assert.Equal(8, band.NumberOfCommands);
            Assert.Equal(8, observer.Updates);

            // bDisableNotify stops observer updates while the command still takes effect: the head
            // moves to 1 but the update count stays at 8.
            band.bDisableNotify = true;
            band.InterpretCommand('>');
            Assert.Equal(8, observer.Updates);
            Assert.Equal(1, band.CurrentPos);
        }
    }
}
