/*
 * A countdown form that keeps a total length and a remaining count in seconds. It has no timer of
 * its own: an outside caller must call Tick, and each call counts one second down while the status
 * is Playing. The Play, Pause and Stop buttons call the public PlayWatch, PauseWatch and
 * StopWatch. Every status change goes through SetStatus, which enables the buttons that fit the
 * new status and redraws the label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EggTimer
{
	public enum Status
	{
		Playing,
		Paused,
		Stopped
	}

	public class Watch : System.Windows.Forms.Form
	{
		private int seconds;
		private int remaining;
		private bool ended;
		private Status status;
		private System.Windows.Forms.Label timeLabel;
		private System.Windows.Forms.Button playButton;
		private System.Windows.Forms.Button pauseButton;
		private System.Windows.Forms.Button stopButton;
		private System.Windows.Forms.Button hideButton;
		private System.ComponentModel.IContainer components = null;

		public Watch(string name, int seconds)
		{
			InitializeComponent();
			Text = name;
			// Both counts start at the full length, and seconds is kept so that Stop, or Play
			// after the end, can restore remaining.
			this.seconds = remaining = seconds;
			PlayWatch ();
		}

		public bool Ended
		{
			get { return ended; }
		}

		public Status Status
		{
			get { return status; }
		}

		public void Tick ()
		{
			if (status != Status.Playing)
				return;
			remaining--;
			// Reaching zero sets ended before SetStatus runs, so the label shows the end message
			// instead of 0:00:00:00.
			if (remaining <= 0)
			{
				ended = true;
				SetStatus (Status.Stopped);
			}
			else
				UpdateTime ();
		}

		public void PlayWatch ()
		{
			if (ended)
			{
				ended = false;
				remaining = seconds;
			}
			SetStatus (Status.Playing);
		}

		public void PauseWatch ()
		{
			SetStatus (Status.Paused);
		}

		public void StopWatch ()
		{
			ended = false;
			remaining = seconds;
			SetStatus (Status.Stopped);
		}

		private void SetStatus (Status value)
		{
			status = value;
			playButton.Enabled = status != Status.Playing;
			pauseButton.Enabled = status == Status.Playing;
			stopButton.Enabled = status != Status.Stopped;
			UpdateTime ();
		}

		private void UpdateTime ()
		{
			if (ended)
			{
				timeLabel.Text = "Time is up!";
				return;
			}
			// The parts are days, hours, minutes and seconds, so a remaining count of 90061 shows
			// as 1:01:01:01.
			timeLabel.Text = String.Format ("{0:0}:{1:00}:{2:00}:{3:00}", remaining / (3600 * 24),
				remaining / 3600 % 24, remaining / 60 % 60, remaining % 60);
		}

		private void PlayClick(object sender, System.EventArgs e)
		{
			PlayWatch ();
		}

		private void PauseClick(object sender, System.EventArgs e)
		{
			PauseWatch ();
		}

		private void StopClick(object sender, System.EventArgs e)
		{
			StopWatch ();
		}

		private void HideClick(object sender, System.EventArgs e)
		{
			// This only hides the form. The countdown state is kept, and Tick still counts down
			// when it is called.
			Hide ();
		}

		#region Component Designer generated code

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
			this.timeLabel = new System.Windows.Forms.Label();
			this.playButton = new System.Windows.Forms.Button();
			this.pauseButton = new System.Windows.Forms.Button();
			this.stopButton = new System.Windows.Forms.Button();
			this.hideButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// timeLabel
			// 
			this.timeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.timeLabel.Location = new System.Drawing.Point(9, 9);
			this.timeLabel.Name = "timeLabel";
			this.timeLabel.Size = new System.Drawing.Size(234, 30);
			this.timeLabel.TabIndex = 0;
			this.timeLabel.Text = "0:00:00:00";
			this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// playButton
			// 
			this.playButton.Location = new System.Drawing.Point(9, 48);
			this.playButton.Name = "playButton";
			this.playButton.Size = new System.Drawing.Size(54, 23);
			this.playButton.TabIndex = 1;
			this.playButton.Text = "Play";
			this.playButton.UseVisualStyleBackColor = true;
			this.playButton.Click += new System.EventHandler(this.PlayClick);
			// 
			// pauseButton
			// 
			this.pauseButton.Location = new System.Drawing.Point(69, 48);
			this.pauseButton.Name = "pauseButton";
			this.pauseButton.Size = new System.Drawing.Size(54, 23);
			this.pauseButton.TabIndex = 2;
			this.pauseButton.Text = "Pause";
			this.pauseButton.UseVisualStyleBackColor = true;
			this.pauseButton.Click += new System.EventHandler(this.PauseClick);
			// 
			// stopButton
			// 
			this.stopButton.Location = new System.Drawing.Point(129, 48);
			this.stopButton.Name = "stopButton";
			this.stopButton.Size = new System.Drawing.Size(54, 23);
			this.stopButton.TabIndex = 3;
			this.stopButton.Text = "Stop";
			this.stopButton.UseVisualStyleBackColor = true;
			this.stopButton.Click += new System.EventHandler(this.StopClick);
			// 
			// hideButton
			// 
			this.hideButton.Location = new System.Drawing.Point(189, 48);
			this.hideButton.Name = "hideButton";
			this.hideButton.Size = new System.Drawing.Size(54, 23);
			this.hideButton.TabIndex = 4;
			this.hideButton.Text = "Hide";
			this.hideButton.UseVisualStyleBackColor = true;
			this.hideButton.Click += new System.EventHandler(this.HideClick);
			// 
			// Watch
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(252, 80);
			this.Controls.Add(this.timeLabel);
			this.Controls.Add(this.playButton);
			this.Controls.Add(this.pauseButton);
			this.Controls.Add(this.stopButton);
			this.Controls.Add(this.hideButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Watch";
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
