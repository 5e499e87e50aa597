/*
 * Collects a timer name and a days/hours/minutes/seconds duration, checks them, and opens one
 * Watch window per timer, keeping each window in the watches list. A one-second WinForms timer
 * calls UpdateWatches, which ticks every Watch in that list. For watches that ended while hidden,
 * it shows a tray balloon and drops them from the list. The tray menu is rebuilt each time it
 * opens, with Show/Play/Pause/Stop items that act on the Watch stored in each item's Tag. Closing
 * the form only hides it, and Quit is the way out.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using QuailEngine = DradeDor.Quail.Engine;

namespace EggTimer
{
	public class EggTimer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Lets UpdateWatches route the balloon call through Invoke onto the form's thread.
		/// </summary>
		private delegate void NotifyTimerEndDelagate(string name);

		/// <summary>
		/// Holds Watch instances added by CreateClick; entries leave when their window closes or
		/// when they end while hidden.
		/// </summary>
		private System.Collections.ArrayList watches;		
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox nameEdit;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown secsUpDown;
		private System.Windows.Forms.NumericUpDown minsUpDown;
		private System.Windows.Forms.NumericUpDown hoursUpDown;
		private System.Windows.Forms.NumericUpDown daysUpDown;
		private System.Windows.Forms.Button up10SecsButton;
		private System.Windows.Forms.Button up5SecsButton;
		private System.Windows.Forms.Button up1SecButton;
		private System.Windows.Forms.Button up10MinsButton;
		private System.Windows.Forms.Button up5MinsButton;
		private System.Windows.Forms.Button up1MinButton;
		private System.Windows.Forms.Button up4HoursButton;
		private System.Windows.Forms.Button up1HourButton;
		private System.Windows.Forms.Button createButton;
		private System.Windows.Forms.Label timerLabel;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.ContextMenuStrip notifyMenu;
		private System.Windows.Forms.ToolStripMenuItem quitMenu;
		private System.Windows.Forms.Button resetButton;
		private System.Windows.Forms.ToolStripMenuItem homePageMenu;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem newTimerMenu;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.Button btnQuail;
		private System.ComponentModel.IContainer components = null;

		public EggTimer()
		{
			InitializeComponent();
			watches = new ArrayList ();
		}		

		/// <summary>
		/// Shared ValueChanged handler for all four spinners; for example 1 day, 2 h, 5 min, 7 s
		/// gives "1:02:05:07".
		/// </summary>
		private void UpdateTime (object sender, System.EventArgs e)
		{
			string days = String.Format ("{0:0}", daysUpDown.Value);
			string hours = String.Format ("{0:00}", hoursUpDown.Value);
			string mins = String.Format ("{0:00}", minsUpDown.Value);
			string secs = String.Format ("{0:00}", secsUpDown.Value);
			timerLabel.Text = days + ":" + hours + ":" + mins + ":" + secs;
		}

		/// <summary>
		/// Each Up handler adds its step and clamps with Math.Min to the spinner's Maximum, since
		/// NumericUpDown throws on values above it; hours at 21 plus 4 therefore gives 23, not 25.
		/// </summary>
		private void Up1Hour(object sender, System.EventArgs e)
		{
			hoursUpDown.Value = Math.Min (hoursUpDown.Value + 1, hoursUpDown.Maximum);
		}

		private void Up4Hours(object sender, System.EventArgs e)
		{
			hoursUpDown.Value = Math.Min (hoursUpDown.Value + 4, hoursUpDown.Maximum);
		}

		private void Up1Min(object sender, System.EventArgs e)
		{
			minsUpDown.Value = Math.Min (minsUpDown.Value + 1, minsUpDown.Maximum);
		}

		private void Up5Mins(object sender, System.EventArgs e)
		{
			minsUpDown.Value = Math.Min (minsUpDown.Value + 5, minsUpDown.Maximum);
		}

		private void Up10Mins(object sender, System.EventArgs e)
		{
			minsUpDown.Value = Math.Min (minsUpDown.Value + 10, minsUpDown.Maximum);
		}

		private void Up1Sec(object sender, System.EventArgs e)
		{
			secsUpDown.Value = Math.Min (secsUpDown.Value + 1, secsUpDown.Maximum);
		}

		private void Up5Secs(object sender, System.EventArgs e)
		{
			secsUpDown.Value = Math.Min (secsUpDown.Value + 5, secsUpDown.Maximum);
		}
		
		private void Up10Secs(object sender, System.EventArgs e)
		{
			secsUpDown.Value = Math.Min (secsUpDown.Value + 10, secsUpDown.Maximum);
		}

		private void UpdateWatches (object sender, System.EventArgs e)
		{
			// Walks backwards so that RemoveAt(i) only shifts items that were already visited.
			for (int i = watches.Count -1; 0 <= i; --i)
			{				
				Watch watch = (Watch) watches[i];
				watch.Tick ();
				// Only watches that ended while hidden are announced and dropped here; an ended
				// watch that is still visible stays in the list until its window closes.
				if (watch.Ended && !watch.Visible)
				{
					// The balloon is shown from the tray icon, so the icon is made visible first.
					notifyIcon.Visible = true;
					// The WinForms timer already raises Tick on the form's thread, so this Invoke
					// runs NotifyTimerEnd synchronously before the removal.
					this.Invoke (new NotifyTimerEndDelagate(NotifyTimerEnd), new object[]{watch.Text});
					watches.RemoveAt (i);
				}
			}
		}

		private void NotifyTimerEnd (string name)
		{
			// Balloon timeout is given in milliseconds (3000 ms).
			notifyIcon.ShowBalloonTip(3000, "Egg Timer", String.Format ("Timer {0} was elapsed!", name), ToolTipIcon.Info);
		}

		/// <summary>
		/// Checks run in order: non-empty trimmed name, positive total, then a name unique among
		/// current watches; any failure shows a message box and creates nothing.
		/// </summary>
		private void CreateClick(object sender, System.EventArgs e)
		{
			string name = nameEdit.Text.Trim ();
			if (name.Equals(""))
			{
				MessageBox.Show ("Name is required",
					"Required", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Total in seconds; for example 1 day, 2 h, 3 min, 4 s = 86400 + 7200 + 180 + 4 =
			// 93784, and the spinner maxima cap it at 10 days 23:59:59 = 950399.
			int seconds = (int) daysUpDown.Value * 3600 * 24 + (int) hoursUpDown.Value * 3600 + 
				(int) minsUpDown.Value * 60 + (int) secsUpDown.Value;
			// Rejects the all-zero entry.
			if (seconds <= 0)
			{
				MessageBox.Show ("Estimated time is invalid",
					"Invalid", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			foreach (Watch 
				existing in watches)
			{
				// String.Equals is ordinal and case-sensitive, so "Eggs" and "eggs" count as
				// different timers.
				if (name.Equals (existing.Text))
				{
					MessageBox.Show (String.Format ("The timer '{0}' already exists", 
						name), "Duplicated", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}

			Watch watch = new Watch (name, seconds);
			// The FormClosed hook is what removes a closed watch window from watches.
			watch.FormClosed += new FormClosedEventHandler(TimerClosedEvent);
			watches.Add (watch);
			watch.Show();
			timer.Enabled= true;
		}

		private void TimerClosedEvent (object sender, FormClosedEventArgs e)
		{
			// ArrayList.Remove does nothing if UpdateWatches already dropped this watch.
			watches.Remove (sender);		
		}

		private void FormClosingEvent(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Cancels the close and hides the form, so the app keeps running in the tray; a
			// double-click or "New Timer..." brings it back.
			e.Cancel = true;
			Hide ();
		}

		private void ResetClick(object sender, System.EventArgs e)
		{
			daysUpDown.Value = hoursUpDown.Value = minsUpDown.Value = secsUpDown.Value = 0;
			nameEdit.Text = "";
		}

		private void HomePageClickEvent(object sender, System.EventArgs e)
		{
			Process myProcess = new Process();
			myProcess.StartInfo.FileName = "http://www.timerhome.example/wiki/Egg Timer";
			myProcess.Start();
		}

		private void QuitClickEvent(object sender, System.EventArgs e)
		{
			// Application.Exit raises FormClosing, and FormClosingEvent would cancel it, so the
			// handler is detached first.
			FormClosing -= new FormClosingEventHandler(FormClosingEvent);
			// Hides the tray icon explicitly so it does not linger after exit.
			notifyIcon.Visible = false;
			Application.Exit();
		}

		private void TrayDoubleClickEvent(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Show ();
			Activate ();
		}

		private void NewTimerMenuClick(object sender, System.EventArgs e)
		{
			Show ();
			Activate ();	
		}

		/// <summary>
		/// Rebuilds the watch entries on each opening, so the menu reflects current Status and
		/// visibility.
		/// </summary>
		private void MenuOpeningEvent(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ToolStripItemCollection items = notifyMenu.Items;
			// Previously added entries are recognised by a Watch in Tag; the designer-made items
			// have no Tag and are kept.
			for (int i = items.Count - 1; 0 <= i; --i)
				if (items[i].Tag is Watch)
					items.RemoveAt (i);

			foreach (Watch watch in watches)
			{
				ToolStripMenuItem itemWatch = new ToolStripMenuItem (watch.Text);
				itemWatch.Tag = watch;
				// Index 2 places the entry after "Home Page" and the first separator, before "New
				// Timer..."; each insert lands above the previous one, so the menu lists watches
				// in reverse order.
				items.Insert (2, itemWatch);

				// "Show" is offered only for hidden watches.
				if (!watch.Visible)
				{
					ToolStripMenuItem itemShow = new ToolStripMenuItem ("Show");
					itemShow.Click += new EventHandler(ShowMenuClick);
					itemShow.Tag = watch;
					itemWatch.DropDownItems.Add (itemShow);
				}

				ToolStripMenuItem itemPlay = new ToolStripMenuItem ("Play");
				// Play, Pause and Stop are each enabled only in a Status they can change; disabled
				// items get no handler or Tag.
				if (watch.Status != Status.Playing)
				{
					itemPlay.Click += new EventHandler(PlayMenuClick);
					itemPlay.Tag = watch;			
				}
				else
					itemPlay.Enabled = false;

				ToolStripMenuItem itemPause = new ToolStripMenuItem ("Pause");
				if (watch.Status == Status.Playing)
				{			
					itemPause.Click += new EventHandler(PauseMenuClick);
					itemPause.Tag = watch;
				}
				else
					itemPause.Enabled = false;
				
				ToolStripMenuItem itemStop = new ToolStripMenuItem ("Stop");
				if (watch.Status != Status.Stopped)
				{
					itemStop.Click += new EventHandler(StopMenuClick);
					itemStop.Tag = watch;
				}
				else
					itemStop.Enabled = false;			

				itemWatch.DropDownItems.Add (itemPlay);
				itemWatch.DropDownItems.Add (itemPause);
				itemWatch.DropDownItems.Add (itemStop);
			}
		}

		private void ShowMenuClick(object sender, System.EventArgs e)
		{
			// The Tag was set to the Watch in MenuOpeningEvent.
			ToolStripMenuItem item = (ToolStripMenuItem) sender;
			Watch watch = (Watch) item.Tag;
			watch.Show ();

		}

		private void PauseMenuClick(object sender, System.EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem) sender;
			Watch watch = (Watch) item.Tag;
			watch.PauseWatch ();
		}

		private void StopMenuClick(object sender, System.EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem) sender;
			Watch watch = (Watch) item.Tag;
			watch.StopWatch ();
		}

		private void PlayMenuClick(object sender, System.EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem) sender;
			Watch watch = (Watch) item.Tag;
			watch.PlayWatch ();
		}

		private void btnQuail_Click(object sender, EventArgs e)
		{
			// Passes workflow2.xoml from the application's startup folder to
			// QuailEngine.RunDesigner.
			QuailEngine.RunDesigner(Path.Combine(Application.StartupPath, @"workflow2.xoml"), false);
		}

		#region Component Designer generated code
		
		/// <summary>
		/// components owns the timer, tray icon and context menu, so disposing it releases them
		/// with the form.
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
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EggTimer));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.btnQuail = new System.Windows.Forms.Button();
			this.resetButton = new System.Windows.Forms.Button();
			this.createButton = new System.Windows.Forms.Button();
			this.timerLabel = new System.Windows.Forms.Label();
			this.up10SecsButton = new System.Windows.Forms.Button();
			this.up5SecsButton = new System.Windows.Forms.Button();
			this.up1SecButton = new System.Windows.Forms.Button();
			this.up10MinsButton = new System.Windows.Forms.Button();
			this.up5MinsButton = new System.Windows.Forms.Button();
			this.up1MinButton = new System.Windows.Forms.Button();
			this.up4HoursButton = new System.Windows.Forms.Button();
			this.up1HourButton = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.secsUpDown = new System.Windows.Forms.NumericUpDown();
			this.minsUpDown = new System.Windows.Forms.NumericUpDown();
			this.hoursUpDown = new System.Windows.Forms.NumericUpDown();
			this.daysUpDown = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.nameEdit = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.notifyMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.homePageMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.newTimerMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.quitMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.secsUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.minsUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hoursUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.daysUpDown)).BeginInit();
			this.notifyMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right));
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Location = new System.Drawing.Point(2, 2);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(290, 269);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage1.Controls.Add(this.btnQuail);
			this.tabPage1.Controls.Add(this.resetButton);
			this.tabPage1.Controls.Add(this.createButton);
			this.tabPage1.Controls.Add(this.timerLabel);
			this.tabPage1.Controls.Add(this.up10SecsButton);
			this.tabPage1.Controls.Add(this.up5SecsButton);
			this.tabPage1.Controls.Add(this.up1SecButton);
			this.tabPage1.Controls.Add(this.up10MinsButton);
			this.tabPage1.Controls.Add(this.up5MinsButton);
			this.tabPage1.Controls.Add(this.up1MinButton);
			this.tabPage1.Controls.Add(this.up4HoursButton);
			this.tabPage1.Controls.Add(this.up1HourButton);
			this.tabPage1.Controls.Add(this.label6);
			this.tabPage1.Controls.Add(this.label5);
			this.tabPage1.Controls.Add(this.label4);
			this.tabPage1.Controls.Add(this.secsUpDown);
			this.tabPage1.Controls.Add(this.minsUpDown);
			this.tabPage1.Controls.Add(this.hoursUpDown);
			this.tabPage1.Controls.Add(this.daysUpDown);
			this.tabPage1.Controls.Add(this.label3);
			this.tabPage1.Controls.Add(this.nameEdit);
			this.tabPage1.Controls.Add(this.label2);
			this.tabPage1.Controls.Add(this.label1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(282, 243);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "New";
			// 
			// btnQuail
			// 
			this.btnQuail.Location = new System.Drawing.Point(9, 214);
			this.btnQuail.Name = "btnQuail";
			this.btnQuail.Size = new System.Drawing.Size(75, 23);
			this.btnQuail.TabIndex = 26;
			this.btnQuail.Text = "Quail";
			this.btnQuail.UseVisualStyleBackColor = true;
			this.btnQuail.Click += new System.EventHandler(this.btnQuail_Click);
			// 
			// resetButton
			// 
			this.resetButton.Location = new System.Drawing.Point(9, 184);
			this.resetButton.Name = "resetButton";
			this.resetButton.Size = new System.Drawing.Size(57, 23);
			this.resetButton.TabIndex = 25;
			this.resetButton.Text = "Reset";
			this.resetButton.UseVisualStyleBackColor = true;
			this.resetButton.Click += new System.EventHandler(this.ResetClick);
			// 
			// createButton
			// 
			this.createButton.Location = new System.Drawing.Point(199, 212);
			this.createButton.Name = "createButton";
			this.createButton.Size = new System.Drawing.Size(75, 23);
			this.createButton.TabIndex = 24;
			this.createButton.Text = "Create";
			this.createButton.UseVisualStyleBackColor = true;
			this.createButton.Click += new System.EventHandler(this.CreateClick);
			// 
			// timerLabel
			// 
			this.timerLabel.AutoSize = true;
			this.timerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.timerLabel.Location = new System.Drawing.Point(117, 41);
			this.timerLabel.Name = "timerLabel";
			this.timerLabel.Size = new System.Drawing.Size(114, 26);
			this.timerLabel.TabIndex = 23;
			this.timerLabel.Text = "0:00:00:00";
			// 
			// up10SecsButton
			// 
			this.up10SecsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.up10SecsButton.Location = new System.Drawing.Point(175, 151);
			this.up10SecsButton.Name = "up10SecsButton";
			this.up10SecsButton.Size = new System.Drawing.Size(37, 20);
			this.up10SecsButton.TabIndex = 22;
			this.up10SecsButton.Text = "+10";
			this.up10SecsButton.UseVisualStyleBackColor = true;
			this.up10SecsButton.Click += new System.EventHandler(this.Up10Secs);
			// 
			// up5SecsButton
			// 
			this.up5SecsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.up5SecsButton.Location = new System.Drawing.Point(132, 151);
			this.up5SecsButton.Name = "up5SecsButton";
			this.up5SecsButton.Size = new System.Drawing.Size(37, 20);
			this.up5SecsButton.TabIndex = 21;
			this.up5SecsButton.Text = "+5";
			this.up5SecsButton.UseVisualStyleBackColor = true;
			this.up5SecsButton.Click += new System.EventHandler(this.Up5Secs);
			// 
			// up1SecButton
			// 
			this.up1SecButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.up1SecButton.Location = new System.Drawing.Point(89, 151);
			this.up1SecButton.Name = "up1SecButton";
			this.up1SecButton.Size = new System.Drawing.Size(37, 20);
			this.up1SecButton.TabIndex = 20;
			this.up1SecButton.Text = "+1";
			this.up1SecButton.UseVisualStyleBackColor = true;
			this.up1SecButton.Click += new System.EventHandler(this.Up1Sec);
			// 
			// up10MinsButton
			// 
			this.up10MinsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.up10MinsButton.Location = new System.Drawing.Point(175, 125);
			this.up10MinsButton.Name = "up10MinsButton";
			this.up10MinsButton.Size = new System.Drawing.Size(37, 20);
			this.up10MinsButton.TabIndex = 19;
			this.up10MinsButton.Text = "+10";
			this.up10MinsButton.UseVisualStyleBackColor = true;
			this.up10MinsButton.Click += new System.EventHandler(this.Up10Mins);
			// 
			// up5MinsButton
			// 
			this.up5MinsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.up5MinsButton.Location = new System.Drawing.Point(132, 125);
			this.up5MinsButton.Name = "up5MinsButton";
			this.up5MinsButton.Size = new System.Drawing.Size(37, 20);
			this.up5MinsButton.TabIndex = 18;
			this.up5MinsButton.Text = "+5";
			this.up5MinsButton.UseVisualStyleBackColor = true;
			this.up5MinsButton.Click += new System.EventHandler(this.Up5Mins);
			// 
			// up1MinButton
			// 
			this.up1MinButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.up1MinButton.Location = new System.Drawing.Point(89, 125);
			this.up1MinButton.Name = "up1MinButton";
			this.up1MinButton.Size = new System.Drawing.Size(37, 20);
			this.up1MinButton.TabIndex = 17;
			this.up1MinButton.Text = "+1";
			this.up1MinButton.UseVisualStyleBackColor = true;
			this.up1MinButton.Click += new System.EventHandler(this.Up1Min);
			// 
			// up4HoursButton
			// 
			this.up4HoursButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.up4HoursButton.Location = new System.Drawing.Point(132, 99);
			this.up4HoursButton.Name = "up4HoursButton";
			this.up4HoursButton.Size = new System.Drawing.Size(37, 20);
			this.up4HoursButton.TabIndex = 16;
			this.up4HoursButton.Text = "+4";
			this.up4HoursButton.UseVisualStyleBackColor = true;
			this.up4HoursButton.Click += new System.EventHandler(this.Up4Hours);
			// 
			// up1HourButton
			// 
			this.up1HourButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.up1HourButton.Location = new System.Drawing.Point(89, 99);
			this.up1HourButton.Name = "up1HourButton";
			this.up1HourButton.Size = new System.Drawing.Size(37, 20);
			this.up1HourButton.TabIndex = 15;
			this.up1HourButton.Text = "+1";
			this.up1HourButton.UseVisualStyleBackColor = true;
			this.up1HourButton.Click += new System.EventHandler(this.Up1Hour);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(51, 153);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(29, 13);
			this.label6.TabIndex = 14;
			this.label6.Text = "secs";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(50, 127);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(28, 13);
			this.label5.TabIndex = 13;
			this.label5.Text = "mins";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(50, 101);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(33, 13);
			this.label4.TabIndex = 12;
			this.label4.Text = "hours";
			// 
			// secsUpDown
			// 
			this.secsUpDown.Location = new System.Drawing.Point(9, 151);
			this.secsUpDown.Maximum = new decimal(new int[] {
			59,
			0,
			0,
			0});
			this.secsUpDown.Name = "secsUpDown";
			this.secsUpDown.Size = new System.Drawing.Size(35, 20);
			this.secsUpDown.TabIndex = 11;
			this.secsUpDown.ValueChanged += new System.EventHandler(this.UpdateTime);
			// 
			// minsUpDown
			// 
			this.minsUpDown.Location = new System.Drawing.Point(9, 125);
			this.minsUpDown.Maximum = new decimal(new int[] {
			59,
			0,
			0,
			0});
			this.minsUpDown.Name = "minsUpDown";
			this.minsUpDown.Size = new System.Drawing.Size(35, 20);
			this.minsUpDown.TabIndex = 10;
			this.minsUpDown.ValueChanged += new System.EventHandler(this.UpdateTime);
			// 
			// hoursUpDown
			// 
			this.hoursUpDown.Location = new System.Drawing.Point(9, 99);
			this.hoursUpDown.Maximum = new decimal(new int[] {
			23,
			0,
			0,
			0});
			this.hoursUpDown.Name = "hoursUpDown";
			this.hoursUpDown.Size = new System.Drawing.Size(35, 20);
			this.hoursUpDown.TabIndex = 9;
			this.hoursUpDown.ValueChanged += new System.EventHandler(this.UpdateTime);
			// 
			// daysUpDown
			// 
			this.daysUpDown.Location = new System.Drawing.Point(9, 73);
			this.daysUpDown.Maximum = new decimal(new int[] {
			10,
			0,
			0,
			0});
			this.daysUpDown.Name = "daysUpDown";
			this.daysUpDown.Size = new System.Drawing.Size(35, 20);
			this.daysUpDown.TabIndex = 8;
			this.daysUpDown.ValueChanged += new System.EventHandler(this.UpdateTime);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(50, 75);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(29, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "days";
			// 
			// nameEdit
			// 
			this.nameEdit.Location = new System.Drawing.Point(50, 14);
			this.nameEdit.Name = "nameEdit";
			this.nameEdit.Size = new System.Drawing.Size(151, 20);
			this.nameEdit.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 17);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(38, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Name:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 47);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(105, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Enter estimated time:";
			// 
			// timer
			// 
			this.timer.Interval = 1000;
			this.timer.Tick += new System.EventHandler(this.UpdateWatches);
			// 
			// notifyIcon
			// 
			this.notifyIcon.BalloonTipText = "This is Egg Timer";
			this.notifyIcon.BalloonTipTitle = "Egg Timer";
			this.notifyIcon.ContextMenuStrip = this.notifyMenu;
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
			this.notifyIcon.Text = "Egg Timer";
			this.notifyIcon.Visible = true;
			this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TrayDoubleClickEvent);
			// 
			// notifyMenu
			// 
			this.notifyMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.homePageMenu,
			this.toolStripSeparator1,
			this.newTimerMenu,
			this.toolStripSeparator2,
			this.quitMenu});
			this.notifyMenu.Name = "notifyMenu";
			this.notifyMenu.Size = new System.Drawing.Size(190, 82);
			this.notifyMenu.Opening += new System.ComponentModel.CancelEventHandler(this.MenuOpeningEvent);
			// 
			// homePageMenu
			// 
			this.homePageMenu.Name = "homePageMenu";
			this.homePageMenu.Size = new System.Drawing.Size(189, 22);
			this.homePageMenu.Text = "Egg Timer Home Page";
			this.homePageMenu.Click += new System.EventHandler(this.HomePageClickEvent);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(186, 6);
			// 
			// newTimerMenu
			// 
			this.newTimerMenu.Name = "newTimerMenu";
			this.newTimerMenu.Size = new System.Drawing.Size(189, 22);
			this.newTimerMenu.Text = "New Timer...";
			this.newTimerMenu.Click += new System.EventHandler(this.NewTimerMenuClick);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(186, 6);
			// 
			// quitMenu
			// 
			this.quitMenu.Name = "quitMenu";
			this.quitMenu.Size = new System.Drawing.Size(189, 22);
			this.quitMenu.Text = "Quit";
			this.quitMenu.Click += new System.EventHandler(this.QuitClickEvent);
			// 
			// EggTimer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 271);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EggTimer";
			this.Text = "Egg Timer";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingEvent);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.secsUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.minsUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hoursUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.daysUpDown)).EndInit();
			this.notifyMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion		
	}
}
