/*
 * Turns text written to it into rows of a ListView, with every write queued onto the list view's
 * UI thread through BeginInvoke. A line starting with the name prefix opens a new row. Status and
 * info lines are appended to columns 2 and 3 of the latest row, and exact result texts set that
 * row's image index: 0 for failed, 1 for failed-but-continued and 2 for passed. Any other line
 * becomes a row of its own with the text in column 3.
 */
namespace DradeDor.Quail
{
    using System;
    using System.Windows.Forms;
    using System.IO;
    using System.Text;

    /**
     *    This is a sample of TextWriter to display logging information in user form 
     **/
    public class TextBoxTraceListener : TextWriter
    {
        ListView listView;

        delegate void WriterDelegate(string arg);

        public TextBoxTraceListener(ListView listView)
        {
            this.listView = listView;
        }

        public override Encoding Encoding
        {
            get
            {
                return Encoding.Default;
            }
        }

        /// <summary>
        /// BeginInvoke returns at once, so the writing thread never waits for the UI, and queued
        /// calls run in order; the list view's handle must already exist.
        /// </summary>
        public override void Write(string value)
        {
            listView.BeginInvoke(new WriterDelegate(write), new object[] { value });        
        }

        /// <summary>
        /// Behaves exactly like Write; the row layout comes from the prefixes, not from line
        /// breaks.
        /// </summary>
        public override void WriteLine(string value)
        {
            listView.BeginInvoke(new WriterDelegate(write), new object[] { value });
        }

        // writes logging information into listview
        void write(string value)
        {
            // Status and info lines go to the most recent row, so a name line or a plain line must
            // have created one first.
            if (value.IndexOf(StringResources.NamePrefix) == 0)
            {// if name tag
                listView.Items.Add("");
                addSubItem(1, value, StringResources.NamePrefix);
            }
            else if (value.IndexOf(StringResources.StatusPrefix) == 0)
            {// if status tag
                addSubItem(2, value, StringResources.StatusPrefix);
                // The comparison is against the whole string, prefix included, so only an exact
                // status or result text changes the image.
                if (value == StringResources.ExceptionStatus)
                {// sets semaphore if activity is failed
                    listView.Items[listView.Items.Count - 1].ImageIndex = 0;
                }
            }
            else if (value.IndexOf(StringResources.InfoPrefix) == 0)
            {// if info tag
                addSubItem(3, value, StringResources.InfoPrefix);
                if (value == StringResources.Failed)
                {// sets semaphore if activity is failed
                    listView.Items[listView.Items.Count - 1].ImageIndex = 0;
                }
                else if (value == StringResources.FailedButContinue)
                {// sets semaphore if condition is failed, activity is configured as terminating on failure,
                    // but activity is set as continue execution on failure
                    listView.Items[listView.Items.Count - 1].ImageIndex = 1;
                }
                else if (value == StringResources.Passed)
                {// sets semaphore if activity is passed
                    listView.Items[listView.Items.Count - 1].ImageIndex = 2;
                }
            }
            else
            {// if standard tag
                listView.Items.Add("");
                addSubItem(3, value, "");
            }
            listView.EnsureVisible(listView.Items.Count - 1);
        }

        void addSubItem(int subItemId, string value, string cutString)
        {
            // Pads the row with empty cells until the target column exists; for example, a plain
            // line on a new row, which has only cell 0, gets cells 1 to 3 added and its text goes
            // into cell 3.
            while (listView.Items[listView.Items.Count - 1].SubItems.Count < subItemId + 1)
            {
                listView.Items[listView.Items.Count - 1].SubItems.Add("");
            }
            string addedString = value;
            if (!String.IsNullOrEmpty(cutString))
            {// cut name or status string
                addedString = value.Substring(cutString.Length);
            }
            // Text is appended, not replaced, so several info lines for one row accumulate in the
            // same cell.
            listView.Items[listView.Items.Count - 1].SubItems[subItemId].Text += addedString;
        }
    }
}
