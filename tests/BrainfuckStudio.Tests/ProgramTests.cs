/*
 * End-to-end tests of the main window Form1 and its parts. They are driven through the same menu
 * items, event handlers and private fields a user's actions reach, found by reflection. WithSource
 * clears the shared log list before building a form and setting its source, so log assertions see
 * only the current test's messages. Several tests start timers to answer modal prompts or pause a
 * running program. These timers fire only while a prompt or a run is processing window messages.
 * Parallel test runs are switched off for the whole assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrainfuckStudio;
using Xunit;

// Windows Forms under Mono must not create controls from several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrainfuckStudio.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Reads a private instance field by name; a wrong name gives a null FieldInfo and a
        /// NullReferenceException, a wrong type an InvalidCastException.
        /// </summary>
        static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>
        /// PerformClick raises the item's Click event, running the same handler as choosing it from
        /// the menu.
        /// </summary>
        static void Click(Form1 form, string menu)
        {
            Get<MenuItem>(form, menu).PerformClick();
        }

        static Form1 WithSource(string source)
        {
            // The logger is reached statically and shared by all forms, so its list is emptied
            // before each form is built.
            Logger.getLogger().getListBox().Items.Clear();
            Form1 form = new Form1();
            Get<BfSourceTextBox>(form, "SourceTextBox").Text = source;
            return form;
        }

        static string LastLog()
        {
            ListBox.ObjectCollection items = Logger.getLogger().getListBox().Items;
            // Returns the newest log entry; throws if the log is empty.
            return (string)items[items.Count - 1];
        }

        static int Logged(string text)
        {
            // Counts entries containing the text, used where a message must appear an exact number
            // of times.
            return Logger.getLogger().getListBox().Items.Cast<string>().Count(s => s.Contains(text));
        }

        /// <summary>
        /// Calls a private event handler with a null sender, which the handlers called here must
        /// accept.
        /// </summary>
        static void Invoke(object o, string method, EventArgs e)
        {
            o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { null, e });
        }

        /// <summary>
        /// The checkbox is set before the text and the click, so the handler reads the text as a
        /// number when ticked and as characters otherwise.
        /// </summary>
        static void GiveInput(Form1 form, string text, bool asNumber)
        {
            Get<CheckBox>(form, "AsNumberCheckBox").Checked = asNumber;
            Get<TextBox>(form, "InputBox").Text = text;
            Invoke(form, "InputButton_Click", EventArgs.Empty);
        }

        [Fact]
        public void StartWithFileArgumentLoadsTheFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "start-test.b");
            File.WriteAllText(path, "; comment\n+++.");

            // The constructor that takes arguments loads the first one as a file; the assertion
            // matches the log text exactly as the form writes it.
            Form1 form = new Form1(new string[] { path });

            Assert.Equal("; comment\n+++.", Get<BfSourceTextBox>(form, "SourceTextBox").Text);
            Assert.EndsWith(path + " succesfully loaded.", LastLog());
            File.Delete(path);
        }

        [Fact]
        public void StartWithAMissingFileLogsItAndTypingIsStillColoured()
        {
            // A missing file is logged as a failure rather than thrown, and text typed afterwards
            // must still be coloured.
            Form1 form = new Form1(new string[] { Path.Combine(Path.GetTempPath(), "missing-test.b") });
            form.Show();
            BfSourceTextBox source = Get<BfSourceTextBox>(form, "SourceTextBox");
            Assert.Contains("Loading failed.", LastLog());

            source.Text = "x+";
            source.Select(2, 0);
            // Inserting "-" through SelectedText goes through the normal edit path, and selecting
            // it afterwards checks it got the command colour white.
            source.SelectedText = "-";

            source.Select(2, 1);
            Assert.Equal(System.Drawing.Color.White, source.SelectionColor);
        }

        [Fact]
        public void RunPrintsOutputAndLogsCommandCount()
        {
            // Eight '+' set cell 0 to 8, the loop adds 8 to cell 1 eight times giving 64, then
            // "+." prints 'A' and "+." prints 'B'. The count of 117 is 7 more than a straight
            // trace (8, '[', 8 passes of 12, 5 at the end), one for each backward jump.
            Form1 form = WithSource(";Hello\n++++++++[>++++++++<-]>+.+.");

            Click(form, "menu_Run");

            Assert.Equal("AB", Get<TextBox>(form, "OutputBox").Text);
            Assert.Equal(1, Logged("File Execution finished : 117 commands executed."));
        }

        [Fact]
        public void StepRunsOneCommandAndMarksTheNext()
        {
            // In "+>;x\n+" the ';' starts a comment to the end of the line, so after the '>' the
            // next marked command is the '+' at index 5.
            Form1 form = WithSource("+>;x\n+");
            BfSourceTextBox source = Get<BfSourceTextBox>(form, "SourceTextBox");
            MemoryBand band = Get<MemoryBand>(form, "memBand");

            Click(form, "menu_Step");
            Assert.Equal(1, band.Memory[0]);
            Assert.Equal(0, band.CurrentPos);
            Assert.Equal(1, source.SelectionStart);

            Click(form, "menu_Step");
            Assert.Equal(1, band.CurrentPos);
            Assert.Equal(5, source.SelectionStart);
            Assert.Equal(2, band.NumberOfCommands);
        }

        [Fact]
        public void InputTakesACharacterThenANumberAndKeepsWaitingOnABadNumber()
        {
            Form1 form = WithSource(",.,.");
            Label waiting = Get<Label>(form, "WaitForInputLabel");

            Click(form, "menu_Run");
            Assert.Equal("Input required!", waiting.Text);

            // Empty input is ignored and the prompt stays.
            GiveInput(form, "", false);
            Assert.Equal("Input required!", waiting.Text);

            // Only the first character of "AB" is stored; '.' prints it and the run stops again at
            // the second ','.
            GiveInput(form, "AB", false);
            Assert.Equal("A", Get<TextBox>(form, "OutputBox").Text);

            // Text that is not a number in number mode logs an error, and the program keeps
            // waiting on the same ','.
            GiveInput(form, "sixty", true);
            Assert.Contains("Error: No valid number.", LastLog());
            Assert.Equal("Input required!", waiting.Text);

            // 66 entered as a number is printed by '.' as 'B', and with the program finished the
            // prompt clears.
            GiveInput(form, "66", true);
            Assert.Equal("AB", Get<TextBox>(form, "OutputBox").Text);
            Assert.Equal("", waiting.Text);
        }

        [Fact]
        public void ChosenDataTypeWrapsTheCell()
        {
            Form1 form = WithSource("-");

            // The byte menu item sets the band's data type, so '-' on 0 wraps to 255.
            Click(form, "menu_Byte");
            Click(form, "menu_Run");

            Assert.Equal(255, Get<MemoryBand>(form, "memBand").Memory[0]);
        }

        [Fact]
        public void CheckBracketsRefusesUnbalancedText()
        {
            Form1 form = WithSource("[+");

            // After the bracket check item is clicked, running unbalanced "[+" ends with the
            // bracket error as the newest log entry and executes nothing.
            Click(form, "menu_CheckBrackets");
            Click(form, "menu_Run");

            Assert.EndsWith("ERROR: Brackets invalid!", LastLog());
            Assert.Equal(0, Get<MemoryBand>(form, "memBand").NumberOfCommands);
        }

        [Fact]
        public void RunToCursorStopsWhenInputIsRequired()
        {
            Form1 form = WithSource("+,++");
            BfSourceTextBox source = Get<BfSourceTextBox>(form, "SourceTextBox");
            // The cursor is after the last '+', but run to cursor stops at the ',' that needs
            // input, leaving Position at 2, just past it.
            source.SelectionStart = 4;

            Click(form, "menu_RunToCursor");

            Assert.Equal(2, source.Position);
            Assert.Equal("Input required!", Get<Label>(form, "WaitForInputLabel").Text);
        }

        [Fact]
        public void PausedRunAfterInputResumesWithExecute()
        {
            // After input 'A' the cell is nonzero, so "[]" loops forever and only the timer's
            // pause ends each run.
            Form1 form = WithSource(",[]");
            Timer pause = new Timer();
            pause.Interval = 200;
            pause.Tick += delegate { pause.Stop(); Click(form, "menu_PauseExec"); };

            Click(form, "menu_Run");
            // Started after Run has stopped at ','; it fires while the input handler is running
            // the endless loop.
            pause.Start();
            GiveInput(form, "A", false);
            Assert.Equal(1, Logged("File Execution interrupted..."));

            int before = Get<MemoryBand>(form, "memBand").NumberOfCommands;
            pause.Start();
            // Run after a pause resumes instead of restarting, so the count rises above its paused
            // value, and the second pause is logged as well.
            Click(form, "menu_Run");
            Assert.True(Get<MemoryBand>(form, "memBand").NumberOfCommands > before);
            Assert.Equal(2, Logged("File Execution interrupted..."));
        }

        [Fact]
        public void RestartClearsMemoryOutputAndPosition()
        {
            // After a run that changed memory, output and position, Restart must return all of
            // them to their start.
            Form1 form = WithSource("+++.>+");
            Click(form, "menu_Run");

            Click(form, "menu_Restart");

            MemoryBand band = Get<MemoryBand>(form, "memBand");
            Assert.Equal(0, band.Memory[0]);
            Assert.Equal(0, band.CurrentPos);
            Assert.Equal("", Get<TextBox>(form, "OutputBox").Text);
            Assert.Equal(0, Get<BfSourceTextBox>(form, "SourceTextBox").Position);
        }

        [Fact]
        public void OpenAndDropAskFirstForAModifiedTextAndCancelKeepsIt()
        {
            string path = Path.Combine(Path.GetTempPath(), "drop-test.b");
            File.WriteAllText(path, "-");
            Form1 form = WithSource("+.");
            string asked = "";
            Timer answer = new Timer();
            answer.Interval = 100;
            // Each tick records the title of the first modal form found and closes it, which
            // cancels that prompt.
            answer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                    if (open.Modal) { asked += open.Text + ";"; open.Close(); return; }
            };
            answer.Start();

            // Both Open and the drop must ask first because "+." is unsaved; cancelling each keeps
            // the text, so the dropped file's "-" never replaces it.
            Click(form, "menu_Open");
            Invoke(Get<BfSourceTextBox>(form, "SourceTextBox"), "BfSourceTextBox_DragDrop",
                new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None));
            answer.Stop();

            Assert.Equal("File was modified!;File was modified!;", asked);
            Assert.Equal("+.", Get<BfSourceTextBox>(form, "SourceTextBox").Text);
            File.Delete(path);
        }
        [Fact]
        public void SaveWritesTheFileAndCloseThenAsksNothing()
        {
            string path = Path.Combine(Path.GetTempPath(), "save-test.b");
            File.WriteAllText(path, "+");
            Form1 form = new Form1(new string[] { path });
            BfSourceTextBox source = Get<BfSourceTextBox>(form, "SourceTextBox");
            source.Text = "++.";

            // Saving writes the text back to the loaded file and clears the modified state, so
            // CloseFile reports NOT_MODIFIED, empties the editor and marks no file open.
            Click(form, "menu_Save");

            Assert.Equal("++.", File.ReadAllText(path));
            Assert.Equal(Form1.CLOSE_RESULT.NOT_MODIFIED, form.CloseFile());
            Assert.Equal("", source.Text);
            Assert.False(form.isFileOpened);
            File.Delete(path);
        }

        [Fact]
        public void SyntaxColoringMarksCommandsAndCommentsAndStatusBarShowsLineAndColumn()
        {
            Form1 form = WithSource("x+;c\n-");
            BfSourceTextBox source = Get<BfSourceTextBox>(form, "SourceTextBox");

            // The source box's first context menu item colours the text: other characters black,
            // commands white, the comment from ';' forest green.
            source.ContextMenu.MenuItems[0].PerformClick();

            source.Select(0, 1);
            Assert.Equal(System.Drawing.Color.Black, source.SelectionColor);
            source.Select(1, 1);
            Assert.Equal(System.Drawing.Color.White, source.SelectionColor);
            source.Select(3, 1);
            Assert.Equal(System.Drawing.Color.ForestGreen, source.SelectionColor);
            form.Show();
            source.Select(6, 0);
            Assert.Equal("Line: 1    Col: 1", Get<StatusBar>(form, "statusBar1").Panels[1].Text);
        }

        [Fact]
        public void MemoryViewsFollowTheHeadAndAreHiddenFromTheViewMenu()
        {
            // A hundred '>' move the head to cell 100, so both views must scroll well past cell
            // 50.
            Form1 form = WithSource(new string('>', 100));
            VisualMemPanel panel = Get<VisualMemPanel>(form, "MemPanel");
            MemTable table = Get<MemTable>(form, "MemTable");
            Assert.True(Get<int>(table, "numOfLines") > 1);
            form.Show();

            Click(form, "menu_Run");
            panel.Refresh();
            table.Refresh();

            Assert.True(Get<int>(panel, "firstVisibleCell") > 50);
            Assert.True(Get<int>(table, "firstVisibleLine") > 50);
            // A later plain repaint or scroll starts from the scrollbar, so it must hold the first cell.
            Assert.Equal(Get<int>(panel, "firstVisibleCell"), Get<HScrollBar>(panel, "scrollbar").Value);
            Assert.Equal(Get<int>(table, "firstVisibleLine"), Get<VScrollBar>(table, "scrollbar").Value);
            // Paints the table into an offscreen bitmap through OnPaint, so drawing at the
            // scrolled position runs without error.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(200, 300))
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                typeof(MemTable).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(table, new object[] { new PaintEventArgs(graphics, new System.Drawing.Rectangle(0, 0, 200, 300)) });
                graphics.Clear(System.Drawing.Color.White);
            }

            // Each View item hides its view and unchecks its menu entry.
            Click(form, "Menu_View_MemTable");
            Click(form, "Menu_View_MemPanel");
            Assert.False(table.Visible);
            Assert.False(panel.Visible);
            Assert.False(Get<MenuItem>(form, "Menu_View_MemTable").Checked);
        }

        [Fact]
        public void AboutBoxStaysUnderTheMouseWhenDraggedAndClosesWithItsX()
        {
            AboutBox box = new AboutBox();
            box.Show();
            System.Drawing.Point start = box.Location;
            // Mouse down and move at the same point is a drag of zero distance, so the box must
            // stay where it was.
            MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

            Invoke(box, "AboutBox_MouseDown", left);
            Invoke(box, "AboutBox_MouseMove", left);
            Assert.Equal(start, box.Location);

            // Clicking label1 closes the box, which disposes it.
            Invoke(box, "label1_Click", EventArgs.Empty);
            Assert.True(box.IsDisposed);
        }

        [Fact]
        public void LogIsCappedAndClearedFromItsContextMenu()
        {
            ListBox log = Logger.getLogger().getListBox();
            log.Items.Clear();

            // 51 messages are logged but 41 remain, the newest last, so the oldest entries beyond
            // the cap are dropped.
            for (int i = 0; i < 51; i++)
                Logger.getLogger().LogWithTime("message " + i);

            Assert.Equal(41, log.Items.Count);
            Assert.EndsWith("message 50", (string)log.Items[40]);
            // The log's first context menu item empties it.
            log.ContextMenu.MenuItems[0].PerformClick();
            Assert.Empty(log.Items);
        }
    }
}
