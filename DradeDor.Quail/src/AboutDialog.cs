using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;

namespace DradeDor.Quail
{
	/// <summary>
	/// This class manages display of the About dialog box.
	/// </summary>
	public class AboutDialog : Form
	{
		#region Class variables
		
		private Button        btnClose;
		private PictureBox    pictureBox2;
		private Label         lblCopy;
		
		/// <summary>
		/// Created lazily by ShowAboutDialog and then kept for the life of the process, so
		/// construction and the attribute scan happen once.
		/// </summary>
		static AboutDialog    aboutDialog;
		LinkLabel lblAppName;

		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Exposed method for displaying the About box. This method ensures
		/// that only one About box is visible at a time.
		/// </summary>
		public static void ShowAboutDialog()
		{
			if (aboutDialog == null)
			{
                aboutDialog = new AboutDialog();
			}
			// ShowDialog blocks until the window closes. A form closed from a modal loop is hidden
			// rather than disposed, which is what lets this same instance be shown again.
			aboutDialog.ShowDialog();
		}

		private AboutDialog()
		{
			InitializeComponent();

			#region Version and title block construction

            String productName = String.Empty;
            
            String strCopyRight = string.Empty;
            Attribute attrib;
            // Scans every assembly attribute. If an attribute is absent, the matching label ends
            // up with an empty string and the designer's placeholder text is replaced.
            Object[] aoAttr = this.GetType().Assembly.GetCustomAttributes(true);
            for (int i = 0; i < aoAttr.Length; i++)
            {
                attrib = (Attribute)aoAttr[i];
                if (attrib is AssemblyTitleAttribute)
                {
                    productName = (attrib as AssemblyTitleAttribute).Title;
                }

                if (attrib is AssemblyCopyrightAttribute)
                {
                    strCopyRight = (attrib as AssemblyCopyrightAttribute).Copyright;
                }
            }

            lblCopy.Text = strCopyRight;
            lblAppName.Text = productName;

            #endregion
		}

		#endregion

		#region Overridden Dispose

		/// <summary>
		/// Override IDisposable.Dispose. Note that this form is actually never
		/// disposed, just hidden. Having this here is just good style programming.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnClose     = new System.Windows.Forms.Button();
			this.lblCopy       = new System.Windows.Forms.Label();
			this.pictureBox2  = new System.Windows.Forms.PictureBox();
            this.lblAppName = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.CausesValidation = false;
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.Location = new System.Drawing.Point(309, 322);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 0;
			this.btnClose.TabStop = false;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblCopy
			// 
			this.lblCopy.Location = new System.Drawing.Point(6, 23);
			this.lblCopy.Name = "lblCopy";
			this.lblCopy.Size = new System.Drawing.Size(378, 23);
			this.lblCopy.TabIndex = 8;
			this.lblCopy.Text = "Application name";
			this.lblCopy.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBox2
			// 
			this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBox2.Image = global::DradeDor.Quail.Properties.Resources.quail;
			this.pictureBox2.Location = new System.Drawing.Point(0, 0);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(396, 355);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox2.TabIndex = 7;
			this.pictureBox2.TabStop = false;
            // 
            // lblAppName
            // 
            this.lblAppName.Location = new System.Drawing.Point(12, 271);
            this.lblAppName.Name = "lblAppName";
            this.lblAppName.Size = new System.Drawing.Size(372, 23);
            this.lblAppName.TabIndex = 9;
            this.lblAppName.TabStop = true;
            this.lblAppName.Text = "http://www.quail-tool.example/quail";
            this.lblAppName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblAppName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblAppName_LinkClicked);
            // 
            // AboutDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(396, 357);
            this.Controls.Add(this.lblAppName);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblCopy);
            this.Controls.Add(this.pictureBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Closes the dialog
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnClose_Click(object sender, EventArgs e)
		{
			// Ends the modal loop and returns control to the ShowDialog call in ShowAboutDialog.
			Close();
		}

        private void lblAppName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Hands the address to the shell, which opens it in the default browser. Any
                // failure is swallowed, so a click never raises an error to the user.
                Process.Start("http://www.quail-tool.example/quail");
            }
            catch
            {
            }
        }
		#endregion
	}
}
