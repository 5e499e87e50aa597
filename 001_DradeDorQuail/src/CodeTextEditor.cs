/*
 * The expression box of the activity editor: a text box that offers member names after a dot.
 * Typing "." puts the dot in, raises PopulateAutoCompleteList with the text before the caret as
 * the prefix and shows the values the handler returns in a list under the caret. Enter or a
 * double-click on the list puts the chosen name in at the caret; Escape, or leaving the list,
 * closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DradeDor.Quail
{
    public class CodeTextEditor : TextBox
    {
        public event EventHandler<AutoCompletionEventArgs> PopulateAutoCompleteList;

        ListBox completionList;
        int completionStart;

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || e.KeyChar != '.')
                return;
            e.Handled = true;
            SelectedText = ".";
            showCompletionList();
        }

        private void showCompletionList()
        {
            AutoCompletionEventArgs args = new AutoCompletionEventArgs(Text.Substring(0, SelectionStart));
            try
            {
                if (PopulateAutoCompleteList != null)
                    PopulateAutoCompleteList(this, args);
            }
            catch
            {
                // no form chosen yet or the text before the dot does not parse: nothing to offer
                return;
            }
            Form form = FindForm();
            if (args.AutoCompleteValues == null || args.AutoCompleteValues.Count == 0 || form == null)
                return;

            if (completionList == null)
            {
                completionList = new ListBox();
                completionList.Size = new Size(200, 120);
                completionList.PreviewKeyDown += delegate(object sender, PreviewKeyDownEventArgs pe)
                {
                    pe.IsInputKey |= pe.KeyCode == Keys.Enter || pe.KeyCode == Keys.Escape;
                };
                completionList.KeyDown += new KeyEventHandler(completionList_KeyDown);
                completionList.DoubleClick += delegate { insertCompletion(); };
                completionList.Leave += delegate { completionList.Visible = false; };
            }
            completionList.Items.Clear();
            foreach (object value in args.AutoCompleteValues)
                completionList.Items.Add(value.ToString());

            completionStart = SelectionStart;
            Point caret = GetPositionFromCharIndex(Math.Max(0, completionStart - 1));
            caret.Offset(0, Font.Height);
            completionList.Location = form.PointToClient(PointToScreen(caret));
            form.Controls.Add(completionList);
            completionList.BringToFront();
            completionList.SelectedIndex = 0;
            completionList.Visible = true;
            completionList.Focus();
        }

        private void completionList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                insertCompletion();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                closeCompletionList();
                e.Handled = true;
            }
        }

        private void insertCompletion()
        {
            string name = completionList.SelectedItem as string;
            closeCompletionList();
            if (name != null)
            {
                Select(completionStart, 0);
                SelectedText = name;
            }
        }

        private void closeCompletionList()
        {
            completionList.Visible = false;
            Focus();
        }
    }
}
