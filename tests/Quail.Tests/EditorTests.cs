// The "Selected Quail Activity" editor as the designer window shows it: Q15 favorites, Q17
// auto-completion, Q18 the Simple Snapshot grid, the stop glyph of a faulted step (Q13) and a tree node's label (Q7).
using System;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using DradeDor.Quail;
using Xunit;

namespace Quail.Tests
{
    /// <summary>
    /// The form that the steps point at through FormName and FormType: a button, a text box holding
    /// Eggs and a radio button left unchecked, which the favorites and completion checks rely on.
    /// </summary>
    public class EditorForm : Form
    {
        public Button okButton = new Button { Name = "okButton", Text = "OK" };
        public TextBox nameEdit = new TextBox { Name = "nameEdit", Text = "Eggs" };
        public RadioButton choice = new RadioButton { Name = "choice" };

        public EditorForm()
        {
            Name = "EditorForm";
            ShowInTaskbar = false;
            Controls.AddRange(new Control[] { okButton, nameEdit, choice });
        }
    }

    public class EditorTests
    {
        /// <summary>
        /// Spliced into each step's XML so the step names EditorForm both by name and by its type
        /// in this assembly.
        /// </summary>
        const string Form = "FormName=\"EditorForm\" FormType=\"Quail.Tests.EditorForm, Quail.Tests\"";

        // Opens a workflow holding the steps in the designer, selects the named one as a click on it
        // does, and refreshes the editor's forms list (its Refresh menu).
        static BaseActivityEditor Select(string steps, string stepName)
        {
            Engine.RunDesigner(QuailWindow.Xoml("editor_" + stepName, steps));
            // Single throws if the workflow holds no step, or more than one, with that name.
            Activity step = QuailWindow.Workflow().Activities.Single(a => a.Name == stepName);
            ((ISelectionService)QuailWindow.Designer().GetService(typeof(ISelectionService))).SetSelectedComponents(new[] { step });
            var editor = Find<BaseActivityEditor>(QuailWindow.Dialog(), "activityEditor");
            // Confirms that the selection reached the editor before any of its controls are used.
            Assert.Same(step, editor.Activity);
            // Refresh makes the editor list the forms that are open now, so a form shown before
            // Select is called can be chosen.
            Find<ComboBox>(editor, "cbxForms").ContextMenuStrip.Items["refreshFormsToolStrip"].PerformClick();
            return editor;
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested controls; it throws if none has the name, and the cast throws if
            // the first match is of another type.
            return (T)parent.Controls.Find(name, true)[0];
        }

        static ToolStripItem MenuItem(ToolStripItemCollection items, string name)
        {
            // Depth-first: each item is either the match itself, or, for a menu item, the result
            // of searching its drop-down, or null; the first non-null wins, so nested items are
            // found and a missing name gives null.
            return items.Cast<ToolStripItem>().Select(i => i.Name == name ? i : i is ToolStripMenuItem
                ? MenuItem(((ToolStripMenuItem)i).DropDownItems, name) : null).FirstOrDefault(i => i != null);
        }

        static string[] TreeTexts(TreeNodeCollection nodes)
        {
            // Flattens the tree in pre-order, each node's text before its children's, so a label
            // anywhere in the tree can be looked for in one joined string.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n.Text }.Concat(TreeTexts(n.Nodes))).ToArray();
        }

        // The grid's properties (under their category items), by name.
        static GridItem[] GridItems(PropertyGrid grid)
        {
            // Climbs from whatever item is selected to the root, whose children are category
            // items; only the two levels below the root are taken, so expanded sub-properties are
            // left out.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            return Enumerable.Range(0, root.GridItems.Count).SelectMany(c => Enumerable.Range(0, root.GridItems[c].GridItems.Count)
                .Select(i => root.GridItems[c].GridItems[i])).ToArray();
        }

        static string[] GridNames(PropertyGrid grid)
        {
            return GridItems(grid).Select(g => g.PropertyDescriptor.Name).ToArray();
        }

        static void SelectNode(TreeView tree, string text)
        {
            // Looks only among the children of the first root node and matches by substring, e.g.
            // "(this.okButton)"; First throws when nothing matches.
            tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text.Contains(text));
        }

        // Opens the menu (its Opening handler sets the items' targets), clicks the item and closes it.
        static void ClickMenu(ContextMenuStrip menu, string item)
        {
            menu.Show(0, 0);
            MenuItem(menu.Items, item).PerformClick();
            // Closed after each click so that the next Show raises Opening again for whatever node
            // is then selected.
            menu.Close();
        }

        static StringCollection Setting(string name)
        {
            // The Settings class is found by name in the Quail assembly and its static Default
            // instance is read; the finally blocks below remove the favorites added during the run
            // from these collections.
            Type settings = typeof(Engine).Assembly.GetType("DradeDor.Quail.Properties.Settings");
            object instance = settings.GetProperty("Default").GetValue(null, null);
            return (StringCollection)settings.GetProperty(name).GetValue(instance, null);
        }

        static void Invoke(object target, string method, params object[] args)
        {
            // Calls a non-public instance method by name, which raises key and mouse handlers as a
            // real keystroke or click would; GetMethod returns null for a missing name, and the
            // Invoke call then throws.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        [Fact]
        public void Q15_FavoritesFilterTheTreeAndTheGrid()
        {
            Ui.Run(() =>
            {
                using (var form = new EditorForm())
                {
                    // The form is shown before Select, so that the Refresh inside Select lists it.
                    form.Show();
                    BaseActivityEditor editor = Select("<ns0:SnapshotActivity x:Name=\"q15\" " + Form + " />", "q15");
                    TreeView tree = Find<TreeView>(editor, "trOvjects");
                    PropertyGrid grid = Find<PropertyGrid>(editor, "grdControlProperty");
                    ToolStripItem favoriteControls = MenuItem(tree.ContextMenuStrip.Items, "favoriteControlsToolStripMenuItem");
                    ToolStripItem favoriteProperties = MenuItem(grid.ContextMenuStrip.Items, "favoritePropertiesOnlyToolStripMenuItem");
                    try
                    {
                        // Favorite Controls Only: the button and text box show, the radio button only when it is
                        // off or RadioButton is added as a favorite class (from the tree's menu); removed, it goes.
                        string texts = string.Join("|", TreeTexts(tree.Nodes));
                        // The favorites filter starts on: the button and the text box are listed,
                        // and the unchecked radio button is not.
                        Assert.Contains("(this.okButton)", texts);
                        Assert.Contains("(this.nameEdit)", texts);
                        Assert.DoesNotContain("this.choice", texts);
                        // Filter off, so the radio button appears and its node can be selected.
                        favoriteControls.PerformClick();
                        SelectNode(tree, "(this.choice)");
                        // Adds RadioButton to the FavoriteClasses setting, which the finally block
                        // clears again.
                        ClickMenu(tree.ContextMenuStrip, "addFavoriteClassMenuItem");
                        // Filter back on; the radio button now stays, because its class is a
                        // favorite, and can be selected again.
                        favoriteControls.PerformClick();
                        SelectNode(tree, "(this.choice)");
                        ClickMenu(tree.ContextMenuStrip, "removeFavoriteClassMenuItem");
                        // With the class removed and the filter still on, the radio button drops
                        // out of the tree.
                        Assert.DoesNotContain("this.choice", string.Join("|", TreeTexts(tree.Nodes)));

                        // Favorite Properties & Methods Only: the button's favorite properties (a Snapshot step
                        // lists no void methods), all of them when off, and BackColor once added from the grid's menu.
                        SelectNode(tree, "(this.okButton)");
                        // With the filter on, only these three show; they are sorted because the
                        // grid's own order is not what is checked.
                        Assert.Equal(new[] { "Enabled", "Text", "Visible" }, GridNames(grid).OrderBy(n => n));
                        Assert.All(GridItems(grid), g => Assert.True(g.PropertyDescriptor.IsReadOnly));   // shown, not edited
                        // Filter off, so every property is listed and BackColor can be selected.
                        favoriteProperties.PerformClick();
                        // The node is chosen again after each toggle so that the grid shows the
                        // button under the new setting.
                        SelectNode(tree, "(this.okButton)");
                        grid.SelectedGridItem = GridItems(grid).First(g => g.PropertyDescriptor.Name == "BackColor");
                        // Adds the selected property to FavoriteProperties.
                        ClickMenu(grid.ContextMenuStrip, "asPropertyToolStripMenuItem");
                        favoriteProperties.PerformClick();
                        SelectNode(tree, "(this.okButton)");
                        Assert.Equal(new[] { "BackColor", "Enabled", "Text", "Visible" }, GridNames(grid).OrderBy(n => n));
                        grid.SelectedGridItem = GridItems(grid).First(g => g.PropertyDescriptor.Name == "BackColor");
                        // The other menu item removes the favorite again.
                        ClickMenu(grid.ContextMenuStrip, "asPropertyToolStripMenuItem1");
                        // Selecting the root first makes the next SelectNode a real change of
                        // selection; assigning the node that is already selected would not rebuild
                        // the grid.
                        tree.SelectedNode = tree.Nodes[0];
                        SelectNode(tree, "(this.okButton)");
                        Assert.DoesNotContain("BackColor", GridNames(grid));
                    }
                    finally
                    {
                        // Removed in finally, whatever the asserts did, so that favorites added
                        // here do not carry over into other tests.
                        Setting("FavoriteClasses").Remove("System.Windows.Forms.RadioButton");
                        Setting("FavoriteProperties").Remove("BackColor");
                    }
                }
            });
        }

        [Fact]
        public void Q17_DotOffersTheMembersAndEnterPutsTheChosenOneIn()
        {
            Ui.Run(() =>
            {
                using (var form = new EditorForm())
                {
                    form.Show();
                    BaseActivityEditor editor = Select("<ns0:SnapshotActivity x:Name=\"q17\" " + Form + " />", "q17");
                    // The editor's expression box; typing is driven through its protected handlers
                    // rather than real keystrokes.
                    CodeTextEditor box = editor.txtExpresstion;
                    box.Text = "this.nameEdit";
                    // Caret at the end of the text, where the dot goes.
                    box.Select(box.Text.Length, 0);
                    // OnKeyPress with '.' inserts the dot and, with a form chosen, opens the
                    // member list for the expression before it.
                    Invoke(box, "OnKeyPress", new KeyPressEventArgs('.'));

                    // The list under the caret offers the text box's members; what is typed after the dot
                    // selects the first that starts with it, Down the next, and Enter puts it in.
                    ListBox list = box.FindForm().Controls.OfType<ListBox>().Single(l => l.Visible);
                    Assert.Contains("PasswordChar", list.Items.Cast<string>());
                    // Typing te selects Text, the first member that starts with it, so the match
                    // ignores case.
                    box.SelectedText = "te";
                    Assert.Equal("Text", list.SelectedItem);
                    Invoke(box, "OnKeyDown", new KeyEventArgs(Keys.Down));
                    // TextAlign follows Text in the list, so Down moves one item.
                    Assert.Equal("TextAlign", list.SelectedItem);
                    Invoke(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                    Assert.False(list.Visible);
                    // Enter replaces the typed te with the chosen name, leaving no trace of the
                    // prefix.
                    Assert.Equal("this.nameEdit.TextAlign", box.Text);

                    // Escape closes the list and leaves the text as typed.
                    Invoke(box, "OnKeyPress", new KeyPressEventArgs('.'));
                    Assert.True(list.Visible);
                    Invoke(box, "OnKeyDown", new KeyEventArgs(Keys.Escape));
                    Assert.False(list.Visible);
                    // The dot typed before Escape stays in the text.
                    Assert.Equal("this.nameEdit.TextAlign.", box.Text);
                }
            });
        }

        [Fact]
        public void Q17_DotWithoutAChosenFormOffersNothing()
        {
            Ui.Run(() =>
            {
                // FormName names no open form and no FormType is given, so there is no object
                // whose members could be listed.
                BaseActivityEditor editor = Select("<ns0:SnapshotActivity x:Name=\"q17n\" FormName=\"NoSuchForm\" />", "q17n");
                CodeTextEditor box = editor.txtExpresstion;
                box.Text = "this";
                box.Select(4, 0);
                Invoke(box, "OnKeyPress", new KeyPressEventArgs('.'));
                // The dot is still inserted; only the list is withheld.
                Assert.Equal("this.", box.Text);
                Assert.DoesNotContain(box.FindForm().Controls.OfType<ListBox>(), l => l.Visible);
            });
        }

        [Fact]
        public void Q18_SimpleSnapshotGridChangesOperationDeletesAndSorts()
        {
            Ui.Run(() =>
            {
                using (var form = new EditorForm())
                {
                    form.Show();
                    // One condition per control, each Text == "OK"; the inner quotes are escaped
                    // as &quot; for the XML attribute.
                    string conditions = string.Concat(new[] { "okButton", "nameEdit", "choice" }.Select(c =>
                        "<ns0:SnapshotCondition ControlName=\"this." + c + "\" PropertyName=\"Text\" Value=\"&quot;OK&quot;\" />"));
                    BaseActivityEditor editor = Select("<ns0:SimpleSnapshotActivity x:Name=\"q18\" " + Form + "><ns0:SimpleSnapshotActivity.Conditions>" +
                        conditions + "</ns0:SimpleSnapshotActivity.Conditions></ns0:SimpleSnapshotActivity>", "q18");
                    var step = (SimpleSnapshotActivity)editor.Activity;
                    DataGridView grid = Find<DataGridView>(editor, "grdConditions");
                    // The Simple Snapshot step is expected to show its conditions in this grid,
                    // one row each.
                    Assert.True(grid.Visible);
                    Assert.Equal(3, grid.Rows.Count);

                    // Operation: the first row's "=" becomes "!=", and the step's condition follows.
                    grid.Rows[0].Cells["ConditionType"].Value = "!=";
                    Assert.Equal("!=", step.Conditions[0].ConditionType);
                    // Only the start of the rebuilt Condition is checked: each condition in
                    // parentheses, joined by &&, the first now with !=.
                    Assert.StartsWith("(this.okButton.Text != \"OK\") && (this.nameEdit.Text = ", step.Condition);

                    // Sort by Control Name: a click on the column's header orders the rows.
                    int column = grid.Columns["controlNameDataGridViewTextBoxColumn"].Index;
                    // Row index -1 marks a header cell; the click is a single left click.
                    var click = new DataGridViewCellMouseEventArgs(column, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                    Invoke(grid, "OnColumnHeaderMouseClick", click);
                    // Sorting reorders the step's own Conditions list, not only the rows shown:
                    // ascending gives choice, nameEdit, okButton.
                    Assert.Equal(new[] { "this.choice", "this.nameEdit", "this.okButton" }, step.Conditions.Select(c => c.ControlName));
                    Assert.Equal("this.choice", grid.Rows[0].Cells[column].Value);
                    // A second click on the same header reverses the order, so okButton comes
                    // first.
                    Invoke(grid, "OnColumnHeaderMouseClick", click);
                    Assert.Equal("this.okButton", step.Conditions[0].ControlName);

                    // Delete Condition removes the selected row's condition from the step.
                    grid.ClearSelection();
                    grid.Rows[1].Selected = true;
                    // The delete item is on the menu given to rows through the row template.
                    grid.RowTemplate.ContextMenuStrip.Items["miDeleteGridRecord"].PerformClick();
                    Assert.Equal(new[] { "this.okButton", "this.choice" }, step.Conditions.Select(c => c.ControlName));
                    Assert.Equal(2, grid.Rows.Count);
                }
            });
        }

        [Fact]
        public void Q13_AFaultedStepShowsTheStopGlyph()
        {
            Ui.Run(() =>
            {
                // Its FormName names no open form, and the step is expected to fail when the
                // workflow runs.
                BaseActivityEditor editor = Select("<ns0:ActionActivity x:Name=\"q13g\" FormName=\"NoSuchForm\"" +
                    " FormType=\"System.Windows.Forms.Form, System.Windows.Forms\" Rule=\"this.Text = &quot;x&quot;\" />", "q13g");
                // The step's designer comes from the window's designer host; Glyphs is non-public,
                // so it is read by reflection, and each read gives the current set.
                object stepDesigner = QuailWindow.Host().GetDesigner(editor.Activity);
                PropertyInfo glyphs = stepDesigner.GetType().GetProperty("Glyphs", BindingFlags.Instance | BindingFlags.NonPublic);
                // The stop glyph is recognised by its type name alone.
                Func<bool> stopShown = () => ((System.Collections.IEnumerable)glyphs.GetValue(stepDesigner, null)).Cast<object>().Any(g => g.GetType().Name == "BreakDesignerGlyph");
                Assert.False(stopShown());
                QuailWindow.Dialog().RunWorkflow();
                // Polled, since the glyph may appear only after RunWorkflow returns.
                Assert.True(Ui.WaitFor(stopShown));
            });
        }

        [Fact]
        public void Q7_UpdateRefreshesATreeNodesLabelWithoutRepeatingIt()
        {
            // A node built on its own, outside any tree or editor.
            var node = new ControlTreeNode(new Button { Name = "okButton", Text = "OK" }, "okButton", "this.okButton", null);
            node.Update();
            // The label is the name, the control's Text in quotes and the path in parentheses;
            // Update must rebuild it, not add to the label the constructor gave.
            Assert.Equal("okButton \"OK\" (this.okButton)", node.Text);
        }

        [Fact]
        public void EmptyNamesAreRefusedWithTheResourceMessage()
        {
            var e = Assert.Throws<ArgumentException>(() => new ControlTreeNode("okButton", "", "this.okButton", null));
            // StartsWith allows for the parameter-name suffix that ArgumentException appends to
            // its message.
            Assert.StartsWith("The value of propertyName must not be an empty string.", e.Message);
            // A null first argument is refused with ArgumentNullException instead.
            Assert.Throws<ArgumentNullException>(() => new ControlTreeNode(null, "okButton", "this.okButton", null));
        }
    }
}
