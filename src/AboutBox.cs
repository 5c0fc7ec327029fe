/*
 * A borderless black About window that shows a picture, the title, the version and a link. The "X"
 * label closes it, and clicking the link passes the link text to the shell. Dragging with the left
 * button on the form or on the picture moves the window. MouseDown stores the cursor's offset from
 * the form's corner, and each MouseMove places the form so that this offset is kept.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BrainfuckStudio
{
	/// <summary>
	/// AboutBox  -  About-Dialog of BrainfuckStudio
	/// </summary>
	public partial class AboutBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutBox));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(-16, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(200, 240);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Black;
			this.label1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.label1.Font = new System.Drawing.Font("Arial Black", 15, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(392, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(24, 32);
			this.label1.TabIndex = 1;
			this.label1.Text = "X";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.ForeColor = System.Drawing.Color.White;
			this.label2.Location = new System.Drawing.Point(168, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(232, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "Moonbeam\'s Brainfuck Studio";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Verdana", 10, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.ForeColor = System.Drawing.Color.White;
			this.label3.Location = new System.Drawing.Point(168, 96);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(208, 16);
			this.label3.TabIndex = 3;
			this.label3.Text = "Version 0.61 (April 2007)";
			// 
			// linkLabel1
			// 
			this.linkLabel1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.linkLabel1.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.linkLabel1.LinkColor = System.Drawing.Color.DeepSkyBlue;
			this.linkLabel1.Location = new System.Drawing.Point(168, 152);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(144, 23);
			this.linkLabel1.TabIndex = 4;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "www.bfstudio-author.example";
			this.linkLabel1.VisitedLinkColor = System.Drawing.Color.Tomato;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Verdana", 8, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.ForeColor = System.Drawing.Color.White;
			this.label4.Location = new System.Drawing.Point(168, 216);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(240, 16);
			this.label4.TabIndex = 5;
			this.label4.Text = "For more information refer to readme.txt.";
			// 
			// AboutBox
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(416, 240);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AboutBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About...";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AboutBox_MouseMove);
			this.ResumeLayout(false);

		}

		private void label1_Click(object sender, System.EventArgs e)
		{
			// The form has no border, so this "X" label is the only close control it offers.
			this.Close();
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The label's own Text is what gets opened, so editing the shown text also changes the
			// target.
			System.Diagnostics.Process.Start(linkLabel1.Text);
		}
	
		/// <summary>
		/// The cursor's offset from the form's top-left corner at the last press. For example, with
		/// the form at (100,50) and a press at (130,60), it stores (30,10). A later move to
		/// (200,90) then puts the form at (170,80).
		/// </summary>
		System.Drawing.Point distanceFormMouse;
		private void AboutBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Remembers where the form was grabbed, in screen coordinates like AboutBox_MouseMove.
			distanceFormMouse = new Point(Control.MousePosition.X - this.Location.X, Control.MousePosition.Y - this.Location.Y);
		}

		private void AboutBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Moves without the left button held are ignored, so hovering never shifts the window.
			if(e.Button == MouseButtons.Left)
			{
				int mouseX;
				int mouseY;
				mouseX = Control.MousePosition.X;
				mouseY = Control.MousePosition.Y;
				this.Location = new Point(mouseX - distanceFormMouse.X, mouseY - distanceFormMouse.Y);
			}

		}

		private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The picture covers much of the left side, so forwarding lets a drag start there too.
			// The handlers read Control.MousePosition in screen coordinates, so the
			// picture-relative values in e do not matter.
			AboutBox_MouseDown(sender, e);
		}

		private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			AboutBox_MouseMove(sender, e);
		}
	}
}
