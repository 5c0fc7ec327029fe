/*
 * Keeps one shared ListBox that collects log lines for the application. Callers get the single
 * instance through getLogger, add text with Log or its timestamped variants, and place the box in
 * a form through getListBox. The box trims its oldest lines itself, and its context menu clears
 * it.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;

namespace BrainfuckStudio
{
	public class Logger
	{
		private static Logger logger = null;
		private ListBox logbox = null;

		//make it a singleton class
		private Logger() 
		{
			logbox = new ListBox();
			logbox.Dock = DockStyle.Bottom;
			logbox.Location = new Point(0,0);
			logbox.Name = "LogList";
			logbox.Size = new Size(363,147);
			logbox.TabIndex = 0;

			ContextMenu cmenu = new ContextMenu();
			cmenu.MenuItems.Add("Clear box");
			cmenu.MenuItems[0].Click += new System.EventHandler(Menu_Clear);
			logbox.ContextMenu = cmenu;
		}

		public static Logger getLogger()
		{
			if (logger == null)
			{
				logger = new Logger();
			}

			return logger;
		}

		public void Log(string s)
		{
			if (s != null)
				logbox.Items.Add(s);

			// Once the count passes 50, the ten oldest lines are removed at once, so 51 items drop
			// to 41 and trimming happens only once every ten additions.
			if (logbox.Items.Count > 50)
			{
				for (int i = 0; i < 10; i++)
				{
					logbox.Items.RemoveAt(0);
				}
			}

			// Selecting the last item scrolls it into view, and clearing the selection right after
			// leaves no row highlighted.
			logbox.SelectedIndex = logbox.Items.Count-1;
			logbox.SelectedIndex = -1;

		}

		public void LogWithTime(string s)
		{
			if (s != null)
			{
				DateTime dt = DateTime.Now;
				string tmp = String.Format("{0:G} - ", dt);

				Log(tmp + s);
			}
		}

		public void LogErrorWithTime(string s)
		{
			LogWithTime("ERROR: " + s);
		}


		private void Menu_Clear(object sender, System.EventArgs e)
		{
			logbox.Items.Clear();
		}

		public ListBox getListBox()
		{
			return logbox;
		}
	}
}
