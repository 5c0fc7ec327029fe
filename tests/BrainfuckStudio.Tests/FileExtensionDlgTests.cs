/*
 * Checks that the file-extension dialog adds and then removes the ".bf" association under
 * HKEY_CLASSES_ROOT. The test shows the dialog and reaches its private checkbox through
 * reflection. It then calls the private OK handler directly, so it runs the same code a user's
 * click would. A finally block deletes both registry trees, so a failed assertion leaves no
 * association behind.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using BrainfuckStudio;
using Microsoft.Win32;
using Xunit;

namespace BrainfuckStudio.Tests
{
    public class FileExtensionDlgTests
    {
        /// <summary>
        /// Shown, not just constructed, so the form's load handling runs before the checkbox state
        /// is read.
        /// </summary>
        static FileExtensionDlg OpenDialog()
        {
            FileExtensionDlg dlg = new FileExtensionDlg();
            dlg.Show();
            return dlg;
        }

        static CheckBox BfBox(FileExtensionDlg dlg)
        {
            return (CheckBox)typeof(FileExtensionDlg).GetField("bfCheckBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dlg);
        }

        static void PressOK(FileExtensionDlg dlg)
        {
            typeof(FileExtensionDlg).GetMethod("OKButton_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(dlg, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void TickingBfRegistersItAndUntickingRemovesIt()
        {
            try
            {
                FileExtensionDlg dlg = OpenDialog();
                Assert.False(BfBox(dlg).Checked);
                BfBox(dlg).Checked = true;
                PressOK(dlg);

                // Ticking only the bf box must leave the other extension ".b" unregistered.
                Assert.True(FileExtensionDlg.IsRegisteredToUs("bf"));
                Assert.False(FileExtensionDlg.IsRegisteredToUs(".b"));
                // The open command's default value must end with the quoted "%1" placeholder, so
                // the shell passes the opened file's path as one argument.
                using (RegistryKey command = Registry.ClassesRoot.OpenSubKey(@"Brainfuck Source File\shell\open\command"))
                    Assert.EndsWith("\" \"%1\"", (string)command.GetValue(""));

                dlg = OpenDialog();
                Assert.True(BfBox(dlg).Checked);
                BfBox(dlg).Checked = false;
                PressOK(dlg);

                Assert.False(FileExtensionDlg.IsRegisteredToUs(".bf"));
                Assert.Null(Registry.ClassesRoot.OpenSubKey(".bf"));
                Assert.Null(Registry.ClassesRoot.OpenSubKey("Brainfuck Source File"));
            }
            finally
            {
                // With false as the second argument, DeleteSubKeyTree does not throw when the key
                // is already gone, so cleanup works whether the test passed or stopped midway.
                Registry.ClassesRoot.DeleteSubKeyTree(".bf", false);
                Registry.ClassesRoot.DeleteSubKeyTree("Brainfuck Source File", false);
            }
        }
    }
}
