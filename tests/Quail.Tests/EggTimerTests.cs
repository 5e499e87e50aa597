// Egg Timer through its own form: E1-E7. Controls by name (its private fields), buttons by PerformClick.
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DradeDor.Quail;
using EggTimer;
using Xunit;

namespace Quail.Tests
{
    public class EggTimerTests
    {
        /// <summary>
        /// The forms keep their controls in private fields, so they are read by reflection.
        /// </summary>
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        static T Get<T>(Form form, string name)
        {
            // GetField returns null for a wrong name, and the GetValue call then throws
            // NullReferenceException.
            return (T)form.GetType().GetField(name, Private).GetValue(form);
        }

        static void Click(Form form, string button)
        {
            Get<Button>(form, button).PerformClick();
        }

        // Shows a fresh Egg Timer, runs the body, then disposes it with every watch it made.
        static void WithEggTimer(System.Action<EggTimer.EggTimer> body)
        {
            Ui.Run(() =>
            {
                var egg = new EggTimer.EggTimer();
                egg.Show();
                try { body(egg); }
                finally
                {
                    // ToArray copies the list first, because disposing a form removes it from
                    // OpenForms while it would still be enumerated.
                    foreach (Watch w in Application.OpenForms.OfType<Watch>().ToArray()) w.Dispose();
                    // The tray icon is hidden before disposal so that it does not linger in the
                    // tray.
                    Get<NotifyIcon>(egg, "notifyIcon").Visible = false;
                    egg.Dispose();   // Close only hides it to the tray
                }
            });
        }

        static Watch Create(EggTimer.EggTimer egg, string name, string secsButton)
        {
            Get<TextBox>(egg, "nameEdit").Text = name;
            // Null adds no seconds, so the watch takes whatever time the fields already hold.
            if (secsButton != null)
                Click(egg, secsButton);
            Click(egg, "createButton");
            // A watch's caption is its name; Single throws if no watch carries it, or more than
            // one.
            return Application.OpenForms.OfType<Watch>().Single(w => w.Text == name);
        }

        [Fact]
        public void E1_ButtonsAndFieldsSetTheTime()
        {
            WithEggTimer(egg =>
            {
                // 1 + 4 hours, 10 minutes, 5 + 1 seconds and 2 days give 2:05:10:06, read as
                // days:hours:minutes:seconds.
                Click(egg, "up1HourButton");
                Click(egg, "up4HoursButton");
                Click(egg, "up10MinsButton");
                Click(egg, "up5SecsButton");
                Click(egg, "up1SecButton");
                Get<NumericUpDown>(egg, "daysUpDown").Value = 2;
                Assert.Equal("2:05:10:06", Get<Label>(egg, "timerLabel").Text);
                // From 6 s, six +10 clicks would reach 66; the seconds field stays at 59.
                for (int i = 0; i < 6; i++)
                    Click(egg, "up10SecsButton");   // stops at the field's maximum
                Assert.Equal("2:05:10:59", Get<Label>(egg, "timerLabel").Text);
            });
        }

        [Fact]
        public void E2_ResetClearsNameAndFields()
        {
            WithEggTimer(egg =>
            {
                // The name and two fields are set so that Reset has something to clear.
                Get<TextBox>(egg, "nameEdit").Text = "Tea";
                Click(egg, "up4HoursButton");
                Click(egg, "up1MinButton");
                Click(egg, "resetButton");
                Assert.Equal("", Get<TextBox>(egg, "nameEdit").Text);
                Assert.Equal("0:00:00:00", Get<Label>(egg, "timerLabel").Text);
                foreach (string field in new[] { "daysUpDown", "hoursUpDown", "minsUpDown", "secsUpDown" })
                    Assert.Equal(0, Get<NumericUpDown>(egg, field).Value);
            });
        }

        [Fact]
        public void E3_CreateOpensACountingWatchAndRefusesADuplicate()
        {
            WithEggTimer(egg =>
            {
                // Five seconds are shown at once, and the label must drop by one second within
                // three seconds.
                Watch watch = Create(egg, "Eggs", "up5SecsButton");
                Label time = Get<Label>(watch, "timeLabel");
                Assert.True(watch.Visible);
                Assert.Equal("0:00:00:05", time.Text);
                Assert.True(Ui.WaitFor(() => time.Text == "0:00:00:04", 3000));

                // Set up before the second Create, whose warning is a message box; Eggs is still
                // in the name box.
                var message = Ui.CloseNextDialog();
                Click(egg, "createButton");
                Assert.Equal("Duplicated|The timer 'Eggs' already exists|OK", message());
                // The refused Create opens no second watch.
                Assert.Single(Application.OpenForms.OfType<Watch>());
            });
        }

        [Fact]
        public void E4_WatchButtonsAndTrayMenuControlTheTimer()
        {
            WithEggTimer(egg =>
            {
                Get<NumericUpDown>(egg, "hoursUpDown").Value = 1;
                // One hour plus the one second added by Create gives 0:01:00:01.
                Watch watch = Create(egg, "Roast", "up1SecButton");
                Label time = Get<Label>(watch, "timeLabel");
                Assert.Equal(Status.Playing, watch.Status);
                Click(watch, "pauseButton");
                Assert.Equal(Status.Paused, watch.Status);
                // Tick is called directly, so the count does not rest on the real timer.
                watch.Tick();
                Assert.Equal("0:01:00:01", time.Text);   // a paused watch does not count
                Click(watch, "playButton");
                watch.Tick();
                Assert.Equal("0:01:00:00", time.Text);
                Click(watch, "stopButton");
                Assert.Equal(Status.Stopped, watch.Status);
                Assert.Equal("0:01:00:01", time.Text);   // Stop puts the time back to its start
                Click(watch, "hideButton");
                Assert.False(watch.Visible);

                // The tray menu, as it is built on opening: Show for the hidden watch, Play enabled, Stop not.
                ContextMenuStrip menu = Get<ContextMenuStrip>(egg, "notifyMenu");
                // MenuOpeningEvent is private; calling it builds the tray menu as opening it
                // would.
                egg.GetType().GetMethod("MenuOpeningEvent", Private).Invoke(egg, new object[] { menu, new CancelEventArgs() });
                var item = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Roast");
                var sub = item.DropDownItems.Cast<ToolStripItem>().ToDictionary(i => i.Text);
                // The watch is stopped, so Stop is disabled while Play can be clicked.
                Assert.False(sub["Stop"].Enabled);
                sub["Play"].PerformClick();
                Assert.Equal(Status.Playing, watch.Status);
                sub["Show"].PerformClick();
                Assert.True(watch.Visible);
            });
        }

        [Fact]
        public void E5_HiddenWatchThatEndsGivesTheBalloonAndLeavesTheList()
        {
            WithEggTimer(egg =>
            {
                Watch shown = Create(egg, "Shown", "up1SecButton");
                // The fields still hold the 1 s from the first Create, so both watches end
                // together.
                Watch hidden = Create(egg, "Hidden", null);   // the same second
                Click(hidden, "hideButton");
                var watches = Get<System.Collections.ArrayList>(egg, "watches");
                // An ended hidden watch leaves the list the main form keeps; this is polled for up
                // to five seconds.
                Assert.True(Ui.WaitFor(() => !watches.Contains(hidden), 5000));
                // The balloon is a form found by its caption, which carries the watch's name.
                Form balloon = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Timer Hidden was elapsed!");
                balloon.Close();
                Assert.True(hidden.Ended);
                Assert.Equal(Status.Stopped, hidden.Status);
                Assert.True(watches.Contains(shown));   // an ended watch still shown stays, and says so
                Assert.True(Ui.WaitFor(() => Get<Label>(shown, "timeLabel").Text == "Time is up!", 3000));
            });
        }

        [Fact]
        public void E6_ClosingHidesToTheTrayAndNewTimerShowsItAgain()
        {
            WithEggTimer(egg =>
            {
                egg.Close();
                Assert.False(egg.Visible);
                // The form is still alive, so its tray menu can be used next.
                Assert.False(egg.IsDisposed);
                ContextMenuStrip menu = Get<ContextMenuStrip>(egg, "notifyMenu");
                // The menu used here is the one the tray icon shows.
                Assert.Same(menu, Get<NotifyIcon>(egg, "notifyIcon").ContextMenuStrip);
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "New Timer...").PerformClick();
                Assert.True(egg.Visible);
                // Quit (Application.Exit) and Egg Timer Home Page (a browser) are not clicked here.
            });
        }

        [Fact]
        public void E7_QuailButtonOpensWorkflow2AndItPasses()
        {
            WithEggTimer(egg =>
            {
                // The Quail button opens the designer on a workflow whose name the title must
                // contain.
                Click(egg, "btnQuail");
                SnapshowsFlowDlg designer = Application.OpenForms.OfType<SnapshowsFlowDlg>().Single();
                Assert.Contains("workflow2", designer.Text);
                designer.RunWorkflow();
                ListView log = (ListView)designer.Controls.Find("lstLogs", true)[0];
                System.Func<string, bool> passed = step => log.Items.Cast<ListViewItem>().Any(i =>
                    i.SubItems.Count > 1 && i.SubItems[1].Text == step && i.ImageIndex == 2);
                // Rows with image index 2 mark passed steps; the wait is on the Workflow row,
                // after which both step rows are expected to be present.
                Assert.True(Ui.WaitFor(() => passed("Workflow")));
                Assert.True(passed("snapshotActivity1") && passed("simpleSnapshotActivity1"));
                // Running the workflow is expected to leave the label at one second.
                Assert.Equal("0:00:00:01", Get<Label>(egg, "timerLabel").Text);
            });
        }
    }
}
