/*
 * The expression box of the activity editor: a text box that offers member names after a dot.
 * Typing "." puts the dot in, raises PopulateAutoCompleteList with the text before the caret as
 * the prefix and shows the values the handler returns in a list under the caret. Typing goes on in
 * the box and selects the first name that starts with what follows the dot; Up and Down move in
 * the list, Enter or a double-click on it puts the chosen name in place of what follows the dot,
 * and Escape, any other character or leaving the box closes it.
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

        bool listShown
        {
            get { return completionList != null && completionList.Visible; }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (listShown && (keyData == Keys.Enter || keyData == Keys.Escape || keyData == Keys.Up || keyData == Keys.Down))
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (listShown)
            {
                if (e.KeyCode == Keys.Enter)
                    insertCompletion();
                else if (e.KeyCode == Keys.Escape)
                    closeCompletionList();
                else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    completionList.SelectedIndex = Math.Max(0, Math.Min(completionList.Items.Count - 1,
                        completionList.SelectedIndex + (e.KeyCode == Keys.Up ? -1 : 1)));
                else
                {
                    base.OnKeyDown(e);
                    return;
                }
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled)
                return;
            if (e.KeyChar == '.')
            {
                e.Handled = true;
                SelectedText = ".";
                showCompletionList();
            }
            else if (listShown && !char.IsLetterOrDigit(e.KeyChar) && e.KeyChar != '_' && e.KeyChar != '\b')
                closeCompletionList();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!listShown)
                return;
            // what follows the dot selects the first name that starts with it
            if (SelectionStart < completionStart)
            {
                closeCompletionList();
                return;
            }
            string typed = Text.Substring(completionStart, SelectionStart - completionStart);
            for (int i = 0; i < completionList.Items.Count; i++)
                if (((string)completionList.Items[i]).StartsWith(typed, StringComparison.OrdinalIgnoreCase))
                {
                    completionList.SelectedIndex = i;
                    break;
                }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // the list keeps open when the focus went to it (a click on a name)
            if (listShown)
                BeginInvoke(new MethodInvoker(delegate
                {
                    if (!completionList.Focused)
                        closeCompletionList();
                }));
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
                // the text before the dot does not parse: nothing to offer
                return;
            }
            Form form = FindForm();
            if (args.AutoCompleteValues == null || args.AutoCompleteValues.Count == 0 || form == null)
                return;

            if (completionList == null)
            {
                completionList = new ListBox();
                completionList.Size = new Size(200, 120);
                completionList.DoubleClick += delegate { insertCompletion(); };
                completionList.Leave += delegate { closeCompletionList(); };
            }
            completionList.Items.Clear();
            foreach (object value in args.AutoCompleteValues)
                completionList.Items.Add(value.ToString());

            completionStart = SelectionStart;
            Point caret = GetPositionFromCharIndex(completionStart - 1);
            caret.Offset(0, Font.Height);
            form.Controls.Add(completionList);
            completionList.Location = form.PointToClient(PointToScreen(caret));
            completionList.BringToFront();
            completionList.SelectedIndex = 0;
            completionList.Visible = true;
        }

        private void insertCompletion()
        {
            string name = completionList.SelectedItem as string;
            int end = Math.Max(SelectionStart, completionStart);
            closeCompletionList();
            Focus();
            Select(completionStart, end - completionStart);
            SelectedText = name;
        }

        private void closeCompletionList()
        {
            completionList.Visible = false;
        }
    }
}
