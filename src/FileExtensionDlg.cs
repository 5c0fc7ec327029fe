/*
 * Lets the user tie the .b, .bf and .bfs extensions to this program under HKEY_CLASSES_ROOT. On
 * Load it checks which extension keys hold Description as their default value, ticks the matching
 * boxes and keeps a snapshot of them. OK registers or unregisters only the boxes whose state
 * differs from that snapshot. Each extension key points to one shared key named Description, which
 * holds the icon and the open command. FinishRegisterAndNotify writes that shared key, and
 * FinishUnregister deletes it once no box is left checked; both then tell the shell that
 * associations changed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;


namespace BrainfuckStudio
{
	/// <summary>
	/// Zusammenfassung für FileExtensionDlg.
	/// </summary>
	public class FileExtensionDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button CancButton;

		private System.Windows.Forms.CheckBox bCheckBox;
		private System.Windows.Forms.CheckBox bfCheckBox;
		private System.Windows.Forms.CheckBox bfsCheckBox;

		/// <summary>
		/// The box states as read from the registry in Load. OKButton_Click compares the boxes
		/// against these to find what the user toggled.
		/// </summary>
		private bool bExt;
		private bool bfExt;
		private bool bfsExt;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FileExtensionDlg()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FileExtensionDlg));
			this.bCheckBox = new System.Windows.Forms.CheckBox();
			this.bfCheckBox = new System.Windows.Forms.CheckBox();
			this.bfsCheckBox = new System.Windows.Forms.CheckBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.CancButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// bCheckBox
			// 
			this.bCheckBox.Location = new System.Drawing.Point(8, 8);
			this.bCheckBox.Name = "bCheckBox";
			this.bCheckBox.Size = new System.Drawing.Size(144, 24);
			this.bCheckBox.TabIndex = 0;
			this.bCheckBox.Text = "associate with *.b files";
			// 
			// bfCheckBox
			// 
			this.bfCheckBox.Location = new System.Drawing.Point(8, 32);
			this.bfCheckBox.Name = "bfCheckBox";
			this.bfCheckBox.Size = new System.Drawing.Size(144, 24);
			this.bfCheckBox.TabIndex = 1;
			this.bfCheckBox.Text = "associate with *.bf files";
			// 
			// bfsCheckBox
			// 
			this.bfsCheckBox.Location = new System.Drawing.Point(8, 56);
			this.bfsCheckBox.Name = "bfsCheckBox";
			this.bfsCheckBox.Size = new System.Drawing.Size(144, 24);
			this.bfsCheckBox.TabIndex = 2;
			this.bfsCheckBox.Text = "associate with *.bfs files";
			// 
			// OKButton
			// 
			this.OKButton.Location = new System.Drawing.Point(24, 104);
			this.OKButton.Name = "OKButton";
			this.OKButton.TabIndex = 3;
			this.OKButton.Text = "OK";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// CancButton
			// 
			this.CancButton.Location = new System.Drawing.Point(136, 104);
			this.CancButton.Name = "CancButton";
			this.CancButton.TabIndex = 4;
			this.CancButton.Text = "Cancel";
			this.CancButton.Click += new System.EventHandler(this.CancButton_Click);
			// 
			// FileExtensionDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(248, 136);
			this.Controls.Add(this.CancButton);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.bfsCheckBox);
			this.Controls.Add(this.bfCheckBox);
			this.Controls.Add(this.bCheckBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FileExtensionDlg";
			this.Text = "File Extension Associations";
			this.Load += new System.EventHandler(this.FileExtensionDlg_Load);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// This string is written as the default value of each extension key and is also the name
		/// of the shared key. Every ownership test compares against it, so changing it would make
		/// existing associations look like they belong to another program.
		/// </summary>
		private static string Description = "Brainfuck Source File";

		#region Registry Management
		public static void RegisterFileExtension(string extension)
		{
			// Turns "bf" into ".bf"; an empty string throws an IndexOutOfRangeException here.
			if(extension[0] != '.')
				extension = '.' + extension;

			RegistryKey ext = Registry.ClassesRoot.OpenSubKey(extension, true);

			if(ext == null)	//extension doesn't already exist
			{
				// The new key is reopened writable so that the code after the if/else works on ext
				// in both branches.
				Registry.ClassesRoot.CreateSubKey(extension).Close();
				ext = Registry.ClassesRoot.OpenSubKey(extension, true);
			}
			else	//extension already registered - is registered to us? 
			{
				// A missing default value reads as "". Any value other than Description means the
				// extension belongs to another program, so the user must confirm before it is
				// taken over.
				string value = ext.GetValue("", "").ToString();
				if(value != Description)
				{
					System.Windows.Forms.DialogResult Warn;
					Warn = System.Windows.Forms.MessageBox.Show("The file extension " +
						extension + 
						" is already associated toa programm. \n"  + 
						" Do you really want to associate it with Brainfuck Sutdio?",
						"Warning!", 
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Warning);
					if(Warn == System.Windows.Forms.DialogResult.No)
					{
						ext.Close();
						return;
					}
				}
			}
			// Only the link to the shared key is stored here; the icon and command come from
			// FinishRegisterAndNotify.
			ext.SetValue("", Description); //singnal to us..
			ext.Close();
		}


		public static void FinishRegisterAndNotify()
		{
			RegistryKey Description_SubKey = Registry.ClassesRoot.CreateSubKey( Description);
			Description_SubKey.SetValue("", Description );

			// add a icon to the key
			RegistryKey DefaultIcon = Description_SubKey.CreateSubKey( "defaulticon" );
			DefaultIcon.SetValue( "", Application.ExecutablePath );
			DefaultIcon.Close();

			// create the file shell open command
			RegistryKey shell = Description_SubKey.CreateSubKey( "shell" );
			RegistryKey open = shell.CreateSubKey( "open" );
			RegistryKey command = open.CreateSubKey( "command" );
			// Both the executable path and %1 are quoted, so paths with spaces arrive as single
			// arguments.
			command.SetValue( "", '\"' + Application.ExecutablePath + "\" \"%1\"" );
			command.Close();
			open.Close();
			shell.Close();

			Description_SubKey.Close();

			//notify the shell
			SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
		}

		public static void UnregisterFileExtension(string extension)
		{
			if(extension[0] != '.')
				extension = '.' + extension;

			//check if extension already exists
			RegistryKey ext = Registry.ClassesRoot.OpenSubKey(extension, true);

			if(ext != null)	//extension exists
			{
				//check if we've created it
				string value = ext.GetValue("", "").ToString();
				if(value != Description)
				{
					System.Windows.Forms.DialogResult Warn;
					Warn = System.Windows.Forms.MessageBox.Show("The file extension " +
						extension + 
						" is associated toanother  programm. \n"  + 
						" Do you really want to delete it?",
						"Warning!", 
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Warning);
					if(Warn == System.Windows.Forms.DialogResult.No)
					{
						ext.Close();
						return;
					}
				}
					// Reached when the key is ours or the user confirmed. The whole extension key
					// is removed, including any subkeys.
					Registry.ClassesRoot.DeleteSubKeyTree(extension);
					ext.Close();
					SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);//notify
			}
		}

		public static void FinishUnregister()
		{
			RegistryKey Description_SubKey = Registry.ClassesRoot.OpenSubKey(Description);

			// Nothing to delete if the shared key was never created.
			if(Description_SubKey == null)
				return;
			
			Registry.ClassesRoot.DeleteSubKeyTree(Description);
			Description_SubKey.Close();
			//notify the shell
			SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
		}

		public static bool IsRegisteredToUs(string extension)
		{
			if(extension[0] != '.')
				extension = '.' + extension;


			// Opened read-only, since this only checks the default value.
			RegistryKey ext = Registry.ClassesRoot.OpenSubKey(extension);
			if(ext == null)	//extension doesn't exist
			{
				return false;
			}
			else	//extension already registered - is registered to us?
			{
				string value = ext.GetValue("", "").ToString();
				if(value != Description)
				{
					ext.Close();
					return false;
				}
			}
			ext.Close();
			return true;
		}

		[DllImport("shell32.dll")]
		public static extern void SHChangeNotify(int eventId, uint flags, IntPtr item1, IntPtr item2); 

		private const int SHCNE_ASSOCCHANGED = 0x08000000;
		private const uint SHCNF_IDLIST = 0x0000;

		#endregion

		private void FileExtensionDlg_Load(object sender, System.EventArgs e)
		{
			if(IsRegisteredToUs(".b"))
				bCheckBox.Checked = true;
			else
				bCheckBox.Checked = false;

			if(IsRegisteredToUs(".bf"))
				bfCheckBox.Checked = true;
			else
				bfCheckBox.Checked = false;

			if(IsRegisteredToUs(".bfs"))
				bfsCheckBox.Checked = true;
			else
				bfsCheckBox.Checked = false;


			bExt = bCheckBox.Checked;
			bfExt = bfCheckBox.Checked;
			bfsExt = bfsCheckBox.Checked;

		}

		private void CancButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			bool bChanged = false;

			// Only toggled boxes cause registry work; a box left as it was, checked or not, is
			// skipped.
			if(bExt != bCheckBox.Checked)
			{
				bChanged = true;

				if(bCheckBox.Checked == true)
					RegisterFileExtension(".b");
				else
					UnregisterFileExtension(".b");
			}

			if(bfExt != bfCheckBox.Checked)
			{
				bChanged = true;

				if(bfCheckBox.Checked == true)
					RegisterFileExtension(".bf");
				else
					UnregisterFileExtension(".bf");
			}

			if(bfsExt != bfsCheckBox.Checked)
			{
				bChanged = true;

				if(bfsCheckBox.Checked == true)
					RegisterFileExtension(".bfs");
				else
					UnregisterFileExtension(".bfs");
			}


			//notify shell, description is registered anyway
			if(bChanged)
			{
				// When all three boxes end up unchecked, the shared key is removed. Otherwise it
				// is rewritten with the current executable path.
				if(bCheckBox.Checked == false &&
					bfCheckBox.Checked == false &&
					bfsCheckBox.Checked == false)
					FinishUnregister();
				else
					FinishRegisterAndNotify();
			}

			this.Close();
		}
	}
}
