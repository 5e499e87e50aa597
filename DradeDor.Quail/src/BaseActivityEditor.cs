/*
 * Hosts a WinForms editor for building and testing workflow rules against a live, open form of the
 * running program. The user picks a form in cbxForms, and fillTreeView walks that form's object
 * graph by reflection into trOvjects. Selecting a node shows the node's object in
 * grdControlProperty. Inserting a grid item or taking a snapshot turns property values into C#
 * rule text or SnapshotCondition rows. The RuleParser and RuleValidation from createParser then
 * parse, validate, evaluate or execute that text against the selected form. The Activity setter
 * must run before most members, because they dereference Activity and cast ParentForm to
 * SnapshowsFlowDlg.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Workflow.Activities.Rules;
using System.Workflow.ComponentModel.Compiler;
using System.Reflection;
using System.Collections.Generic;

namespace DradeDor.Quail
{
    /// <summary>
    /// Class represents a root UI element for work flow activity editor. 
    /// It contains property grid with UI elements and auxilary controls for validation and execution.
    /// </summary>
    /// <remarks>
    /// Activity editor is used as a controll on the host form. The activity to edit is assigned 
    /// as Activity property value for BaseActivityEditor. 
    /// 
    /// Editor manages buttons state execution state on the host form by calling its UpdateSelectedActivity method.
    /// </remarks>
    public class BaseActivityEditor : UserControl
    {
        public BaseActivityEditor()
        {
            // dummyDS gets one blank item before the grid is first bound. The setter and
            // updateRuleControls rebind the grid to it whenever the real Conditions list has to be
            // detached.
            dummyDS.AddNew();
            InitializeComponent();
            grdConditions.DataSource = dummyDS;
        }
 
        /// <summary>
        /// Hidden editor needs to reset indication of UI elements
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Runs on every visibility change, showing as well as hiding. Removing a Paint handler
            // that was never added has no effect on a standard .NET event.
            clearHighlightControl();
        }

        /// <summary>
        /// This is main property which assigns the activity to the editor. 
        /// </summary>
        /// <remarks>
        /// Editor is refreshed according to activity properties and form which it works with 
        /// Expression box and Conditions' grid are displayed depending on the activity settings
        /// </remarks>
        public virtual BaseActivity Activity
        {
            set 
            {
                // Holds the negation of the outgoing activity's CanEditDirectly, so it is true
                // when the old activity was grid-edited. It stays false when there was no previous
                // activity.
                bool previousCanEdit = false;
                // Assigning the activity that is already set does nothing at all, so nothing is
                // refreshed. updateRuleControls is the path that reloads the same activity.
                if (activity != value)
                {
                    // current datasource of grid could be active then we do want reset state
                    grdConditions.DataSource = dummyDS;

                    // if previvious activity was not null we deisconect the it from 
                    // the editor. We also need to store editing capabilities of previous
                    // activity to the local variable 'previousCanEdit'. 
                    if (activity != null)
                    {
                        // Breaks the old activity's back reference so it no longer reaches this
                        // editor.
                        activity.Editor = null;

                        // activity fills combo wiith forms inside when could not edit
                        // so we need to differ directly edited activities from closed ones
                        previousCanEdit = !activity.CanEditDirectly;
                    }
    
                    activity = value;

                    // if activity's assigned we connect it with the editor
                    // and adjust combo with forms placement
                    // we also check editing channels for panees - action activities need only rule editing
                    if (activity != null)
                    {
                        activity.Editor = this;

                        // The combo is rebuilt from the open forms when either the new or the old
                        // activity is grid-edited. Between two directly editable activities,
                        // fillFormsCombo only refills an empty list and then reselects the form
                        // whose long name equals activity.FormName.
                        fillFormsCombo((!activity.CanEditDirectly || previousCanEdit));
                        // Only an ActionActivity that is not directly editable collapses both
                        // second panels. That hides the property grid with its type label and the
                        // expression/conditions area; every other activity shows them.
                        verticalSplit.Panel2Collapsed = (activity is ActionActivity && !activity.CanEditDirectly);
                        horizontalSplit.Panel2Collapsed = (activity is ActionActivity && !activity.CanEditDirectly);
                    }

                    // we always refresh property grid depending on the selected form
                    refreshPropertyGrid();

                    // let's setup editor depending on current activity
                    if (value is SnapshotActivity)
                    {
                        // Setting txtExpresstion.Text raises TextChanged, whose handler reruns a
                        // quiet validation with the parser built for the current form.
                        if (value.CanEditDirectly)
                        {
                            // directly switch text editor to show and hide the grid
                            txtExpresstion.Text = (value as SnapshotActivity).Condition;
                            txtExpresstion.Visible = true;
                            grdConditions.Visible = false;
                        }
                        else
                        {
                            // switch the grid to show the text editetor hide
                            grdConditions.DataSource = (value as SnapshotActivity).Conditions;
                            // Grid mode empties the text box. The TextChanged handler writes text
                            // back to Activity.Rule only while the box has focus, so this does not
                            // clear the rule.
                            txtExpresstion.Text = string.Empty;
                            txtExpresstion.Visible = false;
                            grdConditions.Visible = true;
                        }
                    }
                    else
                    {
                        // force text editor to be visible always
                        // it's the only place where activity could be edited directly
                        txtExpresstion.Visible = true;
                        grdConditions.Visible = false;

                        // When null is assigned, the box stays visible and keeps whatever text it
                        // had.
                        if (value != null)
                        {
                            txtExpresstion.Text = value.Rule;
                        }
                    }
                }
            }
            // Returns the backing field; all other members read the activity through this getter.
            get { return activity; }
        }
 
        //members
        private BaseActivity activity;
        /// <summary>
        /// Placeholder binding list with one blank item. It lets the conditions grid be detached
        /// from a real Conditions list without binding it to null.
        /// </summary>
        private SortableBindingList<SnapshotCondition> dummyDS = new SortableBindingList<SnapshotCondition>();
        private IContainer components = null;

        //Methods
        internal static string resolvePropertyName(object parent, object collItem, int idx, MemberInfo mInfo)
        {
            // Builds the path segment that names collItem inside parent; callers append it to a
            // node's chain. Each PropertyResolveMacros entry is "parentTypeFullName=template".
            // When the type matches and collItem is a Control with a non-empty Name, $Name in the
            // template is replaced by that name, and a later matching entry overwrites an earlier
            // one. Failing that, an enumerable parent gives an indexer such as "[3]", and anything
            // else gives "." plus the member name. addControlsBox passes a null mInfo only for
            // enumerable parents, which never reach the mInfo branch.
            string strResult = string.Empty;
            foreach (string macro in Properties.Settings.Default.PropertyResolveMacros)
            {
                // Only the first two '='-separated parts are used: the type name to match and the
                // template.
                string[] items = macro.Split('=');
                if ((items[0] == parent.GetType().FullName)
                    && (collItem is Control)
                    && ((collItem as Control).Name.Length > 0))
                {
                    strResult = items[1].Replace("$Name", (collItem as Control).Name);
                }
            }
            // Index fallback: the third item of a collection becomes "[2]", because idx counts
            // from zero in addControlsBox.
            if (String.IsNullOrEmpty(strResult) && (parent is IEnumerable))
            {
                strResult = "[" + idx + "]";
            }
            if (String.IsNullOrEmpty(strResult))
            {
                strResult = "." + mInfo.Name;
            }
            return strResult;
        }     
 
        //Members
        private void fillFormsCombo(bool forced)
        {
            // Starts with no selection, so a form is selected afterwards only if one matches
            // activity.FormName. A change of SelectedItem fires cbxForms_SelectedIndexChanged,
            // which rebuilds the tree, stores the form on the activity and recreates the parser.
            cbxForms.SelectedItem = null;
            // The list is refilled from Application.OpenForms only when it is empty or forced. A
            // form opened later therefore appears only after a forced refill, such as the Refresh
            // menu item. Disposed forms are skipped, and Utils.AddFormToDropDown decides what each
            // remaining form contributes.
            if (cbxForms.Items.Count == 0 || forced)
            {
                cbxForms.Items.Clear();
                foreach (Form frm in System.Windows.Forms.Application.OpenForms)
                {
                    if (!frm.IsDisposed)
                        Utils.AddFormToDropDown(frm, cbxForms.Items);
                }
            }
            if (activity != null)
            {
                // Matches on Utils.GetLongFormName, and the first matching entry wins.
                foreach (Form frm in cbxForms.Items)
                {
                    if (Utils.GetLongFormName(frm) == activity.FormName)
                    {
                        cbxForms.SelectedItem = frm;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the object tree for the selected form from scratch. When expand is true the
        /// root node is opened; otherwise it stays collapsed.
        /// </summary>
        private void fillTreeView(bool expand)
        {
            // Must come before Nodes.Clear, because the highlighted control is found through the
            // node that is still selected.
            clearHighlightControl();
            // arAllObjects is the visited set of the reflection walk and the source list for
            // createSnaphot, so it is reset together with the tree.
            arAllObjects.Clear();
            trOvjects.Nodes.Clear();

            if (selectedForm != null)
            {
                // A disposed form leaves the tree empty.
                if (selectedForm.IsDisposed)
                    return;
                // level is the recursion depth that addObjectToTreeView checks against its limit.
                level = 0;
                foreach (Form frm in cbxForms.Items)
                {
                    // Seeding the visited set with every listed form, the selected one included,
                    // keeps forms from being expanded again when a member refers to them.
                    arAllObjects.Add(frm);
                }
                Form thisForm = selectedForm;
                // The root node gets the chain "this", so every path built below starts from the
                // form as "this".
                ControlTreeNode root = new ControlTreeNode(thisForm, thisForm.Name, "this", null);
                trOvjects.Nodes.Add(root);
                addControls(thisForm, root, "this", null);
                if (expand)
                    root.Expand();
            }
        }

        public CodeTextEditor txtExpresstion;

        /// <summary>
        /// Records the chosen form on the activity. FormName comes from Utils.GetLongFormName.
        /// FormType is "TypeFullName, AssemblyName", taking the assembly display name up to its
        /// first comma: for a display name "MyApp, Version=..., Culture=neutral" and type
        /// MyApp.MainForm it gives "MyApp.MainForm, MyApp". activity is dereferenced directly, so
        /// an activity must be assigned first.
        /// </summary>
        private void setFormsProperties()
        {
            if (selectedForm != null)
            {
                activity.FormName = Utils.GetLongFormName(selectedForm);
                activity.FormType = this.selectedForm.GetType().FullName + ", " +
                    this.selectedForm.GetType().Assembly.ToString().Substring(0, this.selectedForm.GetType().Assembly.ToString().IndexOf(','));
            }
        }

        /// <summary>
        /// Validates the current rule, and with execute also evaluates or runs it, then reports the
        /// outcome through the text box background. With message set, the box turns light gray
        /// while the work runs. The finally block sets the window color on success, or light pink
        /// when canExecute is false or anything threw.
        /// </summary>
        private void runValidation(bool message, bool execute)
        {
            Color saveColor = System.Drawing.SystemColors.Window;
            // The host log list is cleared only when it holds exactly one entry; longer logs are
            // kept.
            if ((this.ParentForm as SnapshowsFlowDlg).lstLogs.Items.Count == 1)
                (this.ParentForm as SnapshowsFlowDlg).lstLogs.Items.Clear();
            if (message)
            {
                txtExpresstion.BackColor = Color.LightGray;
                // Refresh repaints the gray at once, because the validation below runs on the UI
                // thread before the next normal paint.
                txtExpresstion.Refresh();
            }
            try
            {
                try
                {
                    if (canExecute())
                    {
                        validateCondition(execute);
                    }
                    else
                        saveColor = Color.LightPink;
                }
                catch (Exception Ex)
                {
                    saveColor = Color.LightPink;
                    string strMessage;
                    // The inner exception's message is preferred, so a wrapping exception reports
                    // its cause.
                    if (Ex.InnerException != null)
                        strMessage = Ex.InnerException.Message;
                    else
                        strMessage = Ex.Message;

                    (this.ParentForm as SnapshowsFlowDlg).EnsureLogVisible();
                    // Console.Out is pointed at a TextBoxTraceListener over the host's lstLogs for
                    // the three report lines. The finally block restores the previous writer and
                    // closes the listener, even if writing fails.
                    TextBoxTraceListener lstBox = new TextBoxTraceListener((this.ParentForm as SnapshowsFlowDlg).lstLogs);
                    TextWriter consoleOut = Console.Out;
                    Console.SetOut(lstBox);
                    try
                    {
                        Console.WriteLine(StringResources.ActivityName(Activity.Name));
                        Console.WriteLine(StringResources.ExceptionStatus);
                        Console.WriteLine(StringResources.ActivityInfo(strMessage));
                    }
                    finally
                    {
                        Console.SetOut(consoleOut);
                        lstBox.Close();
                    }
                }
            }
            finally
            {
                txtExpresstion.BackColor = saveColor;
            }
        }

        /// <summary>
        /// The form chosen in the combo, or null when nothing is selected or the item is not a
        /// Form.
        /// </summary>
        internal Form selectedForm
        {
            get
            {
                return cbxForms.SelectedItem as Form;
            }
        }

        /// <summary>
        /// Rebuilt by createParser on every form selection change, and null while no form is
        /// selected. The validation is bound to the selected form's type, so "this" in a rule
        /// refers to that form.
        /// </summary>
        RuleValidation validation = null;
        RuleParser parser = null;

        private void createParser()
        {
            if (selectedForm != null)
            {
                // No type provider is passed, so only types reachable without one can be resolved.
                validation = new RuleValidation(selectedForm.GetType(), null);
                parser = new RuleParser(validation);
            }
            else
            {
                validation = null;
                parser = null;
            }
        }

        /// <summary>
        /// Depth-first, pre-order search by reference equality on PublicObject. It returns the
        /// first node found, or null. Every node in the collection is cast to ControlTreeNode.
        /// </summary>
        private ControlTreeNode findFocusedControlNode(System.Windows.Forms.TreeNodeCollection nodes, object control)
        {
            foreach (ControlTreeNode subNode in nodes)
            {
                if (subNode.PublicObject == control)
                    return subNode;
                ControlTreeNode node = findFocusedControlNode(subNode.Nodes, control);
                if (node != null)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Shared C# code generator that generateCode uses to print CodeDom expressions as source
        /// text.
        /// </summary>
        internal Microsoft.CSharp.CSharpCodeProvider csharpProvider = (Microsoft.CSharp.CSharpCodeProvider)CodeDomProvider.CreateProvider("CSharp");

        /// <summary>
        /// Turns one property of addedObj into an equality clause followed by a newline and "
        /// &amp;&amp; ". A non-null struct other than primitives and DateTime is split recursively
        /// into its browsable child properties, and parents holds the path of enclosing structs.
        /// The value is compared whole only when that yields nothing. For example, Location {X=10,
        /// Y=20} on a node whose FullPropertyName is "this.btn" gives "this.btn.Location.X == 10"
        /// and "this.btn.Location.Y == 20", provided the converter exposes X and Y.
        /// </summary>
        private string generateCodeForValue(ControlTreeNode node, PropertyDescriptor pD, PropertyDescriptorCollection parents, object addedObj)
        {

            string expression = string.Empty;

            object val = pD.GetValue(addedObj);
            if (val != null && !val.GetType().IsPrimitive && val.GetType().IsValueType && !(val is string) && !(val is DateTime))
            {
                PropertyDescriptorCollection propDescCol = pD.GetChildProperties();
                // parents works as a stack shared through the recursion: each level pushes its
                // descriptor and pops it after visiting the children. Callers pass a fresh empty
                // collection for each top-level property.
                parents.Add(pD);
                foreach (PropertyDescriptor child in propDescCol)
                {
                    if (child.IsBrowsable)
                        expression += generateCodeForValue(node, child, parents, val);
                }
                parents.Remove(pD);
            }
            if (expression != string.Empty)
                return expression;

            string resultExpression = node.FullPropertyName + ".";
            foreach (PropertyDescriptor d in parents)
                resultExpression += d.Name + ".";

            // Every clause ends in " && ", and the snapshot callers trim that connector off the
            // end of the whole text.
            return resultExpression+ pD.Name + " == " + generateCode(val) + Environment.NewLine + " && ";
        }

        /// <summary>
        /// Same decomposition as generateCodeForValue, but the result is a list of
        /// SnapshotCondition rows. ControlName is the node path plus any struct path with dots
        /// trimmed from both ends, PropertyName is the leaf name, and Value is the generated
        /// literal. The Location example gives ControlName "this.btn.Location", PropertyName "X"
        /// and Value "10".
        /// </summary>
        private List<SnapshotCondition> generateSnapshotConditionForValue(ControlTreeNode node, PropertyDescriptor pD, PropertyDescriptorCollection parents, object addedObj)
        {

            List<SnapshotCondition> result = new List<SnapshotCondition>();

            object val = pD.GetValue(addedObj);
            if (val != null && !val.GetType().IsPrimitive && val.GetType().IsValueType && !(val is string) && !(val is DateTime))
            {
                PropertyDescriptorCollection propDescCol = pD.GetChildProperties();
                parents.Add(pD);
                foreach (PropertyDescriptor child in propDescCol)
                {
                    if (child.IsBrowsable)
                        result.AddRange(generateSnapshotConditionForValue(node, child, parents, val));
                }
                parents.Remove(pD);
            }
            if (result.Count > 0)
                return result;

            string resultExpression = node.FullPropertyName + ".";
            foreach (PropertyDescriptor d in parents)
                resultExpression += d.Name + ".";

            SnapshotCondition sc = new SnapshotCondition();
            sc.ControlName = resultExpression.Trim(new char[] { '.' });
            sc.PropertyName = pD.Name;
            sc.Value = generateCode(val);

            result.Add(sc);

            return result;
        }

        /// <summary>
        /// Builds a condition from the grid item the user selected. An expandable item becomes a
        /// parenthesized conjunction of its children, such as "(X == 10 &amp;&amp; Y == 20)", after
        /// the leading " &amp;&amp; " is trimmed. A leaf walks up its parents and prefixes each
        /// descriptor name with a dot. On reaching the item directly under the grid root, it trims
        /// the dots and appends " == " plus the literal. Example: leaf X under Location under a
        /// category gives "Location.X == 10", then the node path is prefixed.
        /// </summary>
        private string snapshotSelectedPropertyNames(System.Windows.Forms.GridItem gridItem)
        {
            string s = "";
            if (gridItem.Expandable)
            {
                foreach (GridItem item in gridItem.GridItems)
                    s += " && " + snapshotSelectedPropertyNames(item);
                s = "(" + s.Trim(new char[] { ' ', '&' }) + ")";
            }
            else
            {
                GridItem workItem = gridItem;
                object val = workItem.Value;
                bool isMethodsProperty = false;
                while (workItem.Parent != null)
                {
                    if (workItem.PropertyDescriptor != null)
                    {
                        // For a MethodsPropertyDescriptor, the leaf's value is concatenated
                        // straight after the method name with no dot and no literal. The value
                        // shown in the grid therefore supplies the call's remaining text.
                        if (workItem.PropertyDescriptor is MethodsPropertyDescriptor)
                        {
                            s = workItem.PropertyDescriptor.Name + val + s;
                            isMethodsProperty = true;
                        }
                        else
                            s = workItem.PropertyDescriptor.Name + "." + s;
                    }
                    // Category items have no descriptor and contribute no name. This check fires
                    // on the topmost item below the root, whether it is a category or a property.
                    if (workItem.Parent.Parent == null)
                    {
                        s = s.Trim(new char[] { '.' });
                        s += " == ";
                        if (!isMethodsProperty)
                            s += generateCode(val);
                    }
                    workItem = workItem.Parent;
                }
                // Prefixed with the selected tree node's path, such as "this.btn.Location.X ==
                // 10".
                s = (trOvjects.SelectedNode as ControlTreeNode).FullPropertyName + "." + s;
            }
            return s;
        }

        /// <summary>
        /// List counterpart of snapshotSelectedPropertyNames for grid-edited snapshots. Expandable
        /// items are flattened into one row per leaf, with no parentheses. Each row's PropertyName
        /// is the dotted path below the control, and ControlName is the selected node's path. Value
        /// is the C# literal, or the raw ToString of the value for method items.
        /// </summary>
        private List<SnapshotCondition> snapshotListSelectedPropertyNames(System.Windows.Forms.GridItem gridItem)
        {
            List<SnapshotCondition> conditions = new List<SnapshotCondition>();
            if (gridItem.Expandable)
            {
                foreach (GridItem item in gridItem.GridItems)
                    conditions.AddRange(snapshotListSelectedPropertyNames(item));
            }
            else
            {
                GridItem workItem = gridItem;
                object val = workItem.Value;
                string s = string.Empty;
                SnapshotCondition sc = new SnapshotCondition();
                bool isMethodsProperty = false;

                while (workItem.Parent != null)
                {
                    if (workItem.PropertyDescriptor != null)
                    {
                        if (workItem.PropertyDescriptor is MethodsPropertyDescriptor)
                        {
                            s = workItem.PropertyDescriptor.Name + val + s;
                            isMethodsProperty = true;
                        }
                        else
                            s = workItem.PropertyDescriptor.Name + "." + s;
                    }
                    if (workItem.Parent.Parent == null)
                    {
                        s = s.Trim(new char[] { '.' });
                        sc.PropertyName = s;
                        if (!isMethodsProperty) sc.Value = generateCode(val);
                        else sc.Value = val.ToString();
                    }
                    workItem = workItem.Parent;
                }
                sc.ControlName = (trOvjects.SelectedNode as ControlTreeNode).FullPropertyName;
                conditions.Add(sc);
            }
            return conditions;
        }

        /// <summary>
        /// Builds action statements from the selected grid item. A leaf under the "Methods" top
        /// item becomes a call "Name()", and any other leaf becomes an assignment "Path = literal".
        /// Expandable items are joined with " &amp;&amp; " inside parentheses. The statement is
        /// prefixed with the node path and passed, together with that path, to
        /// Activity.CreateNewExpression, which decides the final text.
        /// </summary>
        private string actionSelectedPropertyNames(System.Windows.Forms.GridItem gridItem)
        {
            string s = "";
            if (gridItem.Expandable)
            {
                foreach (GridItem item in gridItem.GridItems)
                    s += " && " + actionSelectedPropertyNames(item);
                s = "(" + s.Trim(new char[] { ' ', '&' }) + ")";
            }
            else
            {
                GridItem workItem = gridItem;
                object val = workItem.Value;
                while (workItem.Parent != null)
                {
                    if (workItem.PropertyDescriptor != null)
                        s = workItem.PropertyDescriptor.Name + "." + s;
                    if (workItem.Parent.Parent == null)
                    {
                        s = s.Trim(new char[] { '.' });
                        // Matches on the top item's Label, which is the category text, not on the
                        // descriptor type as the snapshot builders do.
                        if (workItem.Label == "Methods")
                            s += "()";
                        else
                        {
                            s += " = ";
                            s += generateCode(val);
                        }
                    }
                    workItem = workItem.Parent;
                }
                s = Activity.CreateNewExpression((trOvjects.SelectedNode as ControlTreeNode).FullPropertyName, (trOvjects.SelectedNode as ControlTreeNode).FullPropertyName + "." + s);
            }
            return s;
        }

        /// <summary>
        /// Renders a value as C# source. PropertyValuesResolveMacros entries "TypeFullName=format"
        /// take priority and are applied with String.Format, with the value as {0}; entries that do
        /// not split into exactly two parts are skipped. Otherwise enums become a type-qualified
        /// member such as DockStyle.Fill, and named non-system colors become Color.Name.
        /// Primitives, strings, null and other structs go through CodePrimitiveExpression, so 5
        /// prints as 5 and a string prints quoted and escaped. Remaining reference types become a
        /// field reference named by their ToString.
        /// </summary>
        private string generateCode(object value)
        {
            CodeExpression expr = null;
            if (value != null)
            {
                string val = value.GetType().FullName;
                foreach (string macro in Properties.Settings.Default.PropertyValuesResolveMacros)
                {
                    string[] items = macro.Split('=');
                    if (items.Length == 2)
                    {
                        if (items[0] == val)
                        {
                            return String.Format(items[1], value);
                        }
                    }
                }
            }

            if (value is Enum)
            {
                expr = new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(value.GetType()), value.ToString());
            }
            else if (value is System.Drawing.Color)
            {
                if (((System.Drawing.Color)value).IsNamedColor && !((System.Drawing.Color)value).IsSystemColor)
                    expr = new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(
                        value.GetType()), ((System.Drawing.Color)value).Name);
                else
                    return "Color.FromArgb(" + ((System.Drawing.Color)value).ToArgb() + ")";
            }
            else if (value == null || value.GetType().IsPrimitive || (value is string) || (value.GetType().IsValueType && !(value.GetType().IsEnum)))
                expr = new CodePrimitiveExpression(value);
            else
                expr = new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(value.GetType()), value.ToString());

            StringWriter writer = new StringWriter();
            csharpProvider.GenerateCodeFromExpression(expr, writer, null);
            return writer.GetStringBuilder().ToString();
        }

        #region UI Elements Highlight

        /// <summary>
        /// The order is grid refresh, then host button state, then highlight. The old highlight was
        /// already removed in BeforeSelect, so only the newly selected control carries the red
        /// frame.
        /// </summary>
        private void trOvjects_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            refreshPropertyGrid();
            updateActivityVerbs();
            hightLightSelectedClass();
        }

        private void hightLightSelectedClass()
        {
            if (trOvjects.SelectedNode is ControlTreeNode && (trOvjects.SelectedNode as ControlTreeNode).PublicObject is Control)
            {
                Control ctrl = (trOvjects.SelectedNode as ControlTreeNode).PublicObject as Control;
                // Invalidate(false) repaints only the control itself, not its children, so the
                // frame is drawn right away.
                ctrl.Paint += new PaintEventHandler(control_Paint);
                ctrl.Invalidate(false);
            }
        }

        private void clearHighlightControl()
        {
            if (trOvjects.SelectedNode is ControlTreeNode && (trOvjects.SelectedNode as ControlTreeNode).PublicObject is Control)
            {
                Control ctrl = (trOvjects.SelectedNode as ControlTreeNode).PublicObject as Control;
                // A new delegate instance still unsubscribes the earlier one, because delegate
                // equality compares target and method.
                ctrl.Paint -= new PaintEventHandler(control_Paint);
                ctrl.Invalidate(false);
            }
        }

        private void control_Paint(object sender, PaintEventArgs e)
        {
            // The frame is inset from the client area. For a 100x50 control, Inflate(-2,-2) gives
            // (2,2,96,46), and Offset(1,1) moves it to (3,3,96,46), drawn with a one-pixel red
            // pen.
            Rectangle rc = (sender as Control).ClientRectangle;
            rc.Inflate(-2, -2);
            rc.Offset(1, 1);
            e.Graphics.DrawRectangle(Pens.Red, rc);
        }

        #endregion

        #region Favorites Editing

        /// <summary>
        /// Names ending in "()" are methods and are stored without the parentheses, so "Refresh()"
        /// is stored as "Refresh". Anything else goes to FavoriteProperties. The settings are
        /// changed in memory only, and StringCollection.Add accepts duplicates.
        /// </summary>
        private void addPropertyToFavorites(string propertyName)
        {
            if (propertyName.EndsWith("()"))
                Properties.Settings.Default.FavoriteMethods.Add(propertyName.TrimEnd(new char[] { '(', ')' }));
            else
                Properties.Settings.Default.FavoriteProperties.Add(propertyName);
        }

        /// <summary>
        /// StringCollection.Remove drops only the first matching entry, and an absent name is
        /// ignored.
        /// </summary>
        private void removePropertyFromFavorites(string propertyName)
        {
            if (propertyName.EndsWith("()"))
                Properties.Settings.Default.FavoriteMethods.Remove(propertyName.TrimEnd(new char[] { '(', ')' }));
            else
                Properties.Settings.Default.FavoriteProperties.Remove(propertyName);
        }

        /// <summary>
        /// The tree and grid are rebuilt so the favorites filter and green marking reflect the new
        /// list at once.
        /// </summary>
        private void addClassToFavorites(string className)
        {
            Properties.Settings.Default.FavoriteClasses.Add(className);
            fillTreeView(true);
            refreshPropertyGrid();
        }

        private void removeClassFromFavorites(string className)
        {
            Properties.Settings.Default.FavoriteClasses.Remove(className);
            fillTreeView(true);
            refreshPropertyGrid();
        }

        /// <summary>
        /// Collects the full names of the object's type and all its base types. It then returns the
        /// first FavoriteClasses entry, in settings order, found in that chain, or an empty string
        /// when none match. Example: for a Button the chain includes System.Windows.Forms.Control,
        /// so a favorite "System.Windows.Forms.Control" is returned.
        /// </summary>
        private string getBaseForFavorite(ControlTreeNode classNode)
        {
            List<string> classNames = new List<string>();
            Type type = classNode.PublicObject.GetType();
            while (type != null)
            {
                classNames.Add(type.FullName);
                type = type.BaseType;
            }
            foreach (string className in Properties.Settings.Default.FavoriteClasses)
                if (classNames.IndexOf(className) > -1)
                    return className;
            return string.Empty;
        }

        private bool isFavoriteClass(ControlTreeNode classNode)
        {
            return !string.IsNullOrEmpty(getBaseForFavorite(classNode));
        }

        #endregion

        #region add objects to TreeView

        /// <summary>
        /// Current nesting depth of the reflection walk; fillTreeView resets it to zero.
        /// </summary>
        internal int level;
        /// <summary>
        /// Objects already placed, or deliberately excluded, during the walk. It is compared with
        /// IndexOf, which uses Equals.
        /// </summary>
        internal ArrayList arAllObjects = new ArrayList();

        /// <summary>
        /// Entry point of the recursive walk, called on the selected form with the root node.
        /// </summary>
        internal void addControls(System.Windows.Forms.Control parent, ControlTreeNode parentNode, string chain, System.Reflection.MemberInfo info)
        {
            addControlsBox(parent, parentNode, chain, info);
        }

        /// <summary>
        /// Adds one object reached by the walk, then recurses into it. Null, the editor itself and
        /// types listed by exact full name in IgnoreClasses are dropped.
        /// </summary>
        internal void addObjectToTreeView(object newNodeElement, ControlTreeNode parentNode, string resolvedName, string chain, MemberInfo info)
        {
            if (newNodeElement == null)
                return;
            if (newNodeElement == this)
                return;

            if (Properties.Settings.Default.IgnoreClasses.IndexOf(newNodeElement.GetType().FullName) > -1)
                return;

            // With "Favorite Controls Only" checked, which is the default, an object is kept only
            // if the activity allows selecting it and a type in its inheritance chain is a
            // favorite class. A rejected object also cuts off everything reachable only through
            // it.
            if (favoriteControlsToolStripMenuItem.Checked)
            {
                if (!Activity.ControlAllowedToSelect(newNodeElement))
                    return;

                bool classFavorite = false;
                List<string> classNames = new List<string>();
                Type type = newNodeElement.GetType();
                while (type != null)
                {
                    classNames.Add(type.FullName);
                    type = type.BaseType;
                }
                foreach (string className in Properties.Settings.Default.FavoriteClasses)
                    if (classNames.IndexOf(className) > -1)
                    {
                        classFavorite = true;
                        break;
                    }
                if (!classFavorite)
                    return;
            }

            // Nesting is capped at 12 levels on top of the visited set. Because level rises only
            // after this check and drops at the end, it stays balanced on every path that passes
            // here.
            if (level > 12)
                return;

            level++;
            // Only reference types that are enumerable or Components are expanded, and arrays,
            // strings and disposed controls are excluded. Other values never get a node.
            if (!newNodeElement.GetType().IsValueType && !(newNodeElement.GetType() == typeof(string)) &&
                (newNodeElement is IEnumerable || newNodeElement is Component) && !newNodeElement.GetType().IsArray &&
                !(newNodeElement is Control && ((Control)newNodeElement).IsDisposed))
            {
                // Each object is placed once; the first path that reaches it wins.
                if (arAllObjects.IndexOf(newNodeElement) < 0)
                {

                    arAllObjects.Add(newNodeElement);
                    chain += resolvedName;
                    // A collection gets no node of its own. Its items attach to the current parent
                    // with the collection's segment added to the chain, as in "this.Controls"
                    // followed by each item's name.
                    if (newNodeElement is IEnumerable)
                        addControlsBox(newNodeElement, parentNode, chain, info);
                    else
                    {

                        ControlTreeNode node = new ControlTreeNode(newNodeElement, resolvedName, chain, info);
                        parentNode.Nodes.Add(node);
                        if (isFavoriteClass(node))
                            node.ForeColor = Color.Green; // favorite element will be highlighted
                        // Gray marks objects the activity will not accept. It is applied after
                        // green, so it overrides the favorite marking.
                        if (!Activity.ControlAllowedToSelect(newNodeElement))
                            node.ForeColor = Color.Gray;

                        addControlsBox(newNodeElement, node, chain, info);
                    }
                }
            }
            level--;
        }

        /// <summary>
        /// Expands one object. A collection's items are visited with running indexes. For other
        /// objects there are four passes: public readable non-enumerable properties, then all
        /// instance fields (public and non-public) that are not enumerable, then public enumerable
        /// properties, then public enumerable fields. Scalar members therefore come before
        /// collections among a node's children, and non-public fields holding collections are not
        /// visited.
        /// </summary>
        internal void addControlsBox(object parent, ControlTreeNode parentNode, string chain, MemberInfo mInfo)
        {
            IEnumerable asEnumerable = parent as IEnumerable;
            if (asEnumerable != null)
            {
                int idx = 0;
                foreach (object item in asEnumerable)
                {
                    string propName = resolvePropertyName(parent, item, idx, null);
                    addObjectToTreeView(item, parentNode, propName, chain, mInfo);
                    idx++;
                }
            }
            else
            {
                BindingFlags regularFlag = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                BindingFlags enumerableFlag = BindingFlags.Instance | BindingFlags.Public;

                foreach (PropertyInfo pInfo in parent.GetType().GetProperties())
                {
                    if (pInfo.CanRead && !pInfo.PropertyType.IsAbstract &&
                        !(pInfo.GetValue(parent, null) is IEnumerable) &&
                        !(pInfo.PropertyType.IsValueType))
                    {
                        addPropertyToTreeView(pInfo.GetValue(parent, null), chain, parentNode, parent, 0, pInfo);
                    }
                }
                foreach (FieldInfo fInfo in parent.GetType().GetFields(regularFlag))
                {
                    if (!(fInfo.GetValue(parent) is IEnumerable) &&
                        !(fInfo.FieldType.IsValueType))
                    {
                        addPropertyToTreeView(fInfo.GetValue(parent), chain, parentNode, parent, 0, fInfo);
                    }
                }
                foreach (PropertyInfo pInfo in parent.GetType().GetProperties())
                {
                    if (pInfo.CanRead && !pInfo.PropertyType.IsAbstract &&
                        (pInfo.GetValue(parent, null) is IEnumerable) &&
                        !(pInfo.PropertyType.IsValueType))
                    {
                        addPropertyToTreeView(pInfo.GetValue(parent, null), chain, parentNode, parent, 0, pInfo);
                    }
                }
                foreach (FieldInfo fInfo in parent.GetType().GetFields(enumerableFlag))
                {
                    if (fInfo.GetValue(parent) is IEnumerable &&
                        !(fInfo.FieldType.IsValueType))
                    {
                        addPropertyToTreeView(fInfo.GetValue(parent), chain, parentNode, parent, 0, fInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the member's segment and drops it if IgnoreProperties lists it exactly. For a
        /// plain member the segment is "." plus its name, so an entry must carry the dot, as in
        /// ".Tag".
        /// </summary>
        internal void addPropertyToTreeView(object value, string chain, ControlTreeNode parentNode, object parent, int idx, MemberInfo mInfo)
        {
            string propName = resolvePropertyName(parent, value, idx, mInfo);
            if (Properties.Settings.Default.IgnoreProperties.IndexOf(propName) > -1)
                return;
            addObjectToTreeView(value, parentNode, propName, chain, mInfo);
        }

        #endregion

        #region Control editing

        /// <summary>
        /// The "Favorite Properties &amp; Methods Only" item is enabled only while a
        /// ControlTreeNode is selected.
        /// </summary>
        internal void setControlsState()
        {
            favoritePropertiesOnlyToolStripMenuItem.Enabled = trOvjects.SelectedNode != null && trOvjects.SelectedNode is ControlTreeNode;
        }

        /// <summary>
        /// Reloads the editor from the activity. Setting Text raises TextChanged and reruns a quiet
        /// validation. In grid mode, this code assumes Activity is a SnapshotActivity, which is the
        /// only case in which the setter shows the grid.
        /// </summary>
        internal void updateRuleControls()
        {
            txtExpresstion.Text = this.Activity.Rule;
            // if it is the grid to reset datasource sould be sutup to clear it
            // unfortunatly DataGridView can't be cleaned in another way
            if (grdConditions.Visible)
            {
                // The grid is unbound through dummyDS and rebound to Conditions, so rows added or
                // removed in the list since the last binding are shown.
                grdConditions.CurrentCell = null;
                grdConditions.DataSource = dummyDS;
                grdConditions.ClearSelection();
                grdConditions.DataSource = (this.Activity as SnapshotActivity).Conditions;

                try
                {
                    // webbind the grid forcefully after datasource was changed
                    // seems that this hack is required to show the row header selector's arrow.
                    FieldInfo fi = grdConditions.GetType().GetField("dataConnection", BindingFlags.NonPublic | BindingFlags.Instance);
                    object value = fi.GetValue(grdConditions);
                    PropertyInfo pi = value.GetType().GetProperty("CurrencyManager");
                    CurrencyManager cm = pi.GetValue(value, null) as CurrencyManager;
                    cm.SuspendBinding();
                    cm.ResumeBinding();
                    cm.Position = 0;
                }
                catch { }

                this.updateActivityVerbs();
            }
        }

        /// <summary>
        /// Shows the selected node's object in the property grid, but only when an activity is set
        /// and it allows selecting that object. Otherwise the grid and type label stay empty. With
        /// favorites-only checked, the favorite property and method lists are passed, otherwise
        /// null. The fourth argument is true for snapshot activities, and the fifth is false here,
        /// whereas the snapshot builders pass true.
        /// </summary>
        internal void refreshPropertyGrid()
        {

            grdControlProperty.SelectedObject = null;
            lblType.Text = "";
            if (trOvjects.SelectedNode is ControlTreeNode)
            {
                if (this.Activity != null && Activity.ControlAllowedToSelect((trOvjects.SelectedNode as ControlTreeNode).PublicObject))
                {
                    grdControlProperty.SelectedObject = new CommonTypeDescriptor((trOvjects.SelectedNode as ControlTreeNode).PublicObject,
                        favoritePropertiesOnlyToolStripMenuItem.Checked ? Properties.Settings.Default.FavoriteProperties : null,
                        favoritePropertiesOnlyToolStripMenuItem.Checked ? Properties.Settings.Default.FavoriteMethods : null, 
                        Activity is SnapshotActivity, false);
                    lblType.Text = (trOvjects.SelectedNode as ControlTreeNode).PublicObject.GetType().FullName;
                }
            }
            this.setControlsState();
        }

        /// <summary>
        /// Lets the host dialog update its buttons for the activity; ParentForm must be a
        /// SnapshowsFlowDlg.
        /// </summary>
        internal void updateActivityVerbs()
        {
            if (this.Activity != null)
                (this.ParentForm as SnapshowsFlowDlg).UpdateSelectedActivity(this.Activity);
        }

        #endregion

        #region Expressions

        /// <summary>
        /// Chooses the snapshot or action path by the activity's type.
        /// </summary>
        internal void validateCondition(bool execute)
        {
            if (Activity is SnapshotActivity)
                validateSnapshotCondition(execute);
            else
                validateActionCondition(execute);
        }

        /// <summary>
        /// In grid mode, each row is first reset, then parsed from its ToString text, validated
        /// and, with evaluate, evaluated against the selected form. An exception marks only that
        /// row invalid, so later rows are still checked. After that the whole Activity.Rule is
        /// parsed and validated. Exceptions from this part reach runValidation and turn the box
        /// pink. With evaluate, a message box reports whether the rule held.
        /// </summary>
        internal void validateSnapshotCondition(bool evaluate)
        {
            RuleExpressionCondition condition = null;

            if (!Activity.CanEditDirectly)
            {
                foreach (SnapshotCondition scond in (Activity as SnapshotActivity).Conditions)
                {
                    // Indeterminate means "not checked yet". Matched stays Indeterminate when
                    // evaluate is false.
                    scond.Matched = CheckState.Indeterminate;
                    scond.Valid = CheckState.Indeterminate;

                    try
                    {
                        condition = parser.ParseCondition(scond.ToString());
                        condition.Name = "Condition";
                        scond.Valid = (condition.Validate(validation)) ? CheckState.Checked : CheckState.Unchecked;
                       
                        if (evaluate)
                        {
                            RuleExecution ruleExecutionContext = new RuleExecution(validation, selectedForm);
                            scond.Matched = (condition.Evaluate(ruleExecutionContext)) ? CheckState.Checked : CheckState.Unchecked;
                        }
                    }
                    catch
                    { 
                        scond.Valid = CheckState.Unchecked; 
                    }
                }

                // Repaints the grid, because the Valid and Matched values were changed directly on
                // the bound objects.
                grdConditions.Invalidate();
            }

            condition = parser.ParseCondition(Activity.Rule);
            condition.Name = "Condition";
            condition.Validate(validation);
            if (evaluate)
            {
                RuleExecution ruleExecutionContext = new RuleExecution(validation, selectedForm);
                if (condition.Evaluate(ruleExecutionContext))
                    MessageBox.Show(StringResources.ConditionsPassed);
                else
                    MessageBox.Show(StringResources.ConditionsFailed);  
            }
        }
        /// <summary>
        /// Parses the text box content, not Activity.Rule, into actions and validates each one.
        /// With execute, it runs them in order against the live selected form, which changes that
        /// form's state. It returns the action list, or null when no form is selected.
        /// </summary>
        internal object validateActionCondition(bool execute)
        {
            List<RuleAction> actions = null;
            if (selectedForm != null)
            {
                actions = parser.ParseActions(txtExpresstion.Text);
                foreach (RuleAction action in actions)
                {
                    action.Validate(validation);
                }

                if (execute)
                {
                    RuleExecution ruleExecutionContext = new RuleExecution(validation, selectedForm);
                    foreach (RuleAction action in actions)
                    {
                        action.Execute(ruleExecutionContext);
                    }
                }
            }
            return actions;
        }

        /// <summary>
        /// Empties the rule and any grid conditions, then reloads the editor controls.
        /// </summary>
        internal void clearRule()
        {
            Activity.Rule = string.Empty;
            if (Activity is SnapshotActivity)
                (Activity as SnapshotActivity).Conditions.Clear();
            updateRuleControls();        
        }

        /// <summary>
        /// Gray while running, with no evaluation.
        /// </summary>
        internal void validateRule()
        {
           runValidation(true, false);
        }

        /// <summary>
        /// Gray while running; evaluates a condition or executes actions.
        /// </summary>
        internal void executeRule()
        {
            runValidation(true, true);
        }

        /// <summary>
        /// Inserts the selected grid item into the rule. It needs both a grid item and a tree node.
        /// SingleExpressionOnly discards the existing text first. Actions are appended on a new
        /// line, and directly edited snapshots are joined with " &amp;&amp; ". Grid-edited
        /// snapshots append rows to Conditions, and s keeps the current text.
        /// </summary>
        internal void addStatement()
        {
            if (grdControlProperty.SelectedGridItem != null && trOvjects.SelectedNode != null)
            {
                string s = txtExpresstion.Text;
                if (Activity.SingleExpressionOnly) s = string.Empty;

                if (Activity is ActionActivity)
                {
                    if (s.Length > 0) s += Environment.NewLine;
                    s += actionSelectedPropertyNames(grdControlProperty.SelectedGridItem);
                }
                else
                {
                     if (Activity.CanEditDirectly)
                     {
                         if (s.Length > 0) s += " && ";
                         s += snapshotSelectedPropertyNames(grdControlProperty.SelectedGridItem);
                     }
                     else
                        (Activity as SnapshotActivity).Conditions.AddRange(snapshotListSelectedPropertyNames(grdControlProperty.SelectedGridItem));

                }

                Activity.Rule = s;

                updateRuleControls();
            }
        }

        /// <summary>
        /// Snapshots every property of one tree node that CommonTypeDescriptor exposes. Clauses are
        /// appended after the current text with " &amp;&amp; ", while grid mode appends rows to
        /// Conditions instead. The final Trim removes spaces, '&amp;', CR and LF from both ends, so
        /// stray connectors at the start or end disappear. Rule is written only for directly
        /// editable activities.
        /// </summary>
        private void createSnaphot(ControlTreeNode node)
        {
            string expr = txtExpresstion.Text + Environment.NewLine + " && ";
            CommonTypeDescriptor ctd = new CommonTypeDescriptor(node.PublicObject,
                favoritePropertiesOnlyToolStripMenuItem.Checked ? Properties.Settings.Default.FavoriteProperties : null,
                favoritePropertiesOnlyToolStripMenuItem.Checked ? Properties.Settings.Default.FavoriteMethods : null,
                false, true);
            foreach (PropertyDescriptor pD in ctd.GetProperties())
            {
                expr += Environment.NewLine;
                if (Activity.CanEditDirectly || (Activity is ActionActivity))
                    expr += generateCodeForValue(node, pD, new PropertyDescriptorCollection(null), node.PublicObject);
                else
                    (Activity as SnapshotActivity).Conditions.AddRange(generateSnapshotConditionForValue(node, pD, new PropertyDescriptorCollection(null), node.PublicObject));
            }
            expr = expr.Trim().Trim(new char[] { ' ', '&', '\n', '\r' });
            if (Activity.CanEditDirectly)
                Activity.Rule = expr;

            updateRuleControls();
        }

        /// <summary>
        /// Snapshots every control the walk reached, in the order arAllObjects was filled. The rule
        /// is cleared first. Each control section starts with a line "// path //" followed by its
        /// clauses. Grid-edited activities get rows in Conditions instead, and Rule is written only
        /// when the activity is directly editable.
        /// </summary>
        internal void createSnaphot()
        {
            string expr = "";
            clearRule();

            // The root node's object is the selected form, and its assembly is used for the filter
            // below.
            Assembly rootAssembly = (trOvjects.Nodes[0] as ControlTreeNode).PublicObject.GetType().Assembly;

            foreach (object obj in arAllObjects)
            {
                // Only expose properties of controls
                if (obj is Control)
                {
                    ControlTreeNode node = findFocusedControlNode(trOvjects.Nodes, obj);
                    if (node != null)
                    {
                        // Skips a control whose parent node's member is a non-public field, when
                        // the control's type comes from an assembly other than the form's.
                        if (node.Parent != null && (node.Parent as ControlTreeNode).Info is FieldInfo && !((node.Parent as ControlTreeNode).Info as FieldInfo).IsPublic && rootAssembly != node.PublicObject.GetType().Assembly)
                        {
                            continue;
                        }

                        expr += "// " + node.FullPropertyName + " //" + Environment.NewLine;
                        CommonTypeDescriptor ctd = new CommonTypeDescriptor(obj,
                            favoritePropertiesOnlyToolStripMenuItem.Checked ? Properties.Settings.Default.FavoriteProperties : null,
                            favoritePropertiesOnlyToolStripMenuItem.Checked ? Properties.Settings.Default.FavoriteMethods : null, 
                            false, true);
                        foreach (PropertyDescriptor pD in ctd.GetProperties())
                        {
                            expr += Environment.NewLine;
                            if (Activity.CanEditDirectly ||(Activity is ActionActivity))
                                expr += generateCodeForValue(node, pD, new PropertyDescriptorCollection(null), obj);
                            else
                                (Activity as SnapshotActivity).Conditions.AddRange(generateSnapshotConditionForValue(node, pD, new PropertyDescriptorCollection(null), obj));
                        }
                        expr += Environment.NewLine + Environment.NewLine;
                    }
                }
            }
            expr = expr.Trim().Trim(new char[] { '&','\n', '\r' });
            if (Activity.CanEditDirectly)
                Activity.Rule = expr;

            updateRuleControls();
        }

        #endregion
       
        #region Support Methods

        /// <summary>
        /// Indicates is possible execute the current rule
        /// </summary>
        /// <returns></returns>
        internal bool canExecute()
        {
            // True only with a form selected and a non-empty activity; an activity must be set.
            return selectedForm != null && !Activity.IsEmpty;
        }

        /// <summary>
        /// Indictes is it possible to validate current rule
        /// </summary>
        /// <returns></returns>
        internal bool canValidate()
        {
            // Same test as canExecute.
            return  selectedForm != null && !Activity.IsEmpty;
        }

        /// <summary>
        /// Indicates is it is possible to insert a selected property to current rule
        /// </summary>
        /// <returns></returns>
        internal bool canInsert()
        {
            // The grid root item cannot be inserted; a category or property can.
            return grdControlProperty.SelectedGridItem != null && grdControlProperty.SelectedGridItem.GridItemType != GridItemType.Root;
        }

        /// <summary>
        /// Indicates is it is possible clear the editor text
        /// </summary>
        /// <returns></returns>
        internal bool canClear()
        {
            return !Activity.IsEmpty;
        }

        /// <summary>
        /// Indicates is it is possible to snapshot a selected control
        /// </summary>
        /// <returns></returns>
        internal bool canMakeSnapshot()
        {
            // Only a form selection is needed; no tree node has to be selected.
            return cbxForms.SelectedItem != null;
        }

        #endregion  Support Methods

        #region Event Handlers

        #region Controls' PopUp Menu Handlers

        /// <summary>
        /// Bound to the favorites-only properties item. It rebuilds both views so the item's
        /// current Checked state is applied.
        /// </summary>
        private void favoritesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            fillTreeView(true);
            refreshPropertyGrid();
        }

        private void cbxForms_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The order matters: the tree is rebuilt, then the form is recorded on the activity,
            // then the parser is recreated for the new form's type. Validation runs only when the
            // user changed the combo, so selections made by fillFormsCombo skip it.
            fillTreeView(false);
            setFormsProperties();
            createParser();
            
            if (cbxForms.Focused)
                setControlsState();
            if (canExecute() && cbxForms.Focused)
                 runValidation(true, false);
            this.updateActivityVerbs();
        }

        private void txtExpresstion_TextChanged(object sender, EventArgs e)
        {
            // Text is written back only while the box has focus, so Text set by the setter or
            // updateRuleControls never overwrites Activity.Rule. A quiet validation runs on every
            // change.
            if (txtExpresstion.Focused)
                Activity.Rule = txtExpresstion.Text;
            runValidation(false, false);
            setControlsState();
            this.updateActivityVerbs();
        }

        private void toolStripFindControl_Click(object sender, EventArgs e)
        {
            if (selectedForm != null)
            {
                // Selecting the node of the form's ActiveControl fires BeforeSelect and
                // AfterSelect, which move the highlight and refresh the grid. Nothing happens when
                // that control has no node.
                ControlTreeNode node = findFocusedControlNode(trOvjects.Nodes, selectedForm.ActiveControl);
                if (node != null)
                    trOvjects.SelectedNode = node;
            }
        }

        private void refreshFormsToolStrip_Click(object sender, EventArgs e)
        {
            // Forces a full refill of the combo from the currently open forms.
            fillFormsCombo(true);
        }

        #endregion

        #region Favorites menu handlers

        private void asClassToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The Tag is filled by propGridPopup_Opening each time the menu opens.
            addPropertyToFavorites(asClassToolStripMenuItem.Tag as string);
        }

        private void asPropertyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            addPropertyToFavorites(asPropertyToolStripMenuItem.Tag as string);
        }

        private void asBaseClassToolStripMenuItem_Click(object sender, EventArgs e)
        {
            addPropertyToFavorites(asBaseClassToolStripMenuItem.Tag as string);
        }

        private void asClassToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            removePropertyFromFavorites(asClassToolStripMenuItem1.Tag as string);
        }

        private void asBaseClassToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            removePropertyFromFavorites(asBaseClassToolStripMenuItem1.Tag as string);
        }

        private void asPropertyToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            removePropertyFromFavorites(asPropertyToolStripMenuItem1.Tag as string);
        }

        private void propGridPopup_Opening(object sender, CancelEventArgs e)
        {
            // propertyMenu is true only for a grid item whose parent has no descriptor, meaning a
            // top-level property directly under a category or the root.
            bool propertyMenu = grdControlProperty.SelectedGridItem != null && grdControlProperty.SelectedGridItem.Parent.PropertyDescriptor == null && (trOvjects.SelectedNode is ControlTreeNode);
            bool isMethodsProperty = grdControlProperty.SelectedGridItem != null && grdControlProperty.SelectedGridItem.PropertyDescriptor is MethodsPropertyDescriptor;
            string propertyName = string.Empty;
            string memberName = string.Empty;
            string baseClassName = string.Empty;
            // The removal items start with empty names and are filled below only for names that
            // are already favorites.
            asClassToolStripMenuItem1.Text = StringResources.AsClassMenu(memberName);
            asPropertyToolStripMenuItem1.Text = StringResources.AsPropertyMenu(propertyName);
            asBaseClassToolStripMenuItem1.Text = StringResources.AsBaseClassMenu(baseClassName);
            if (propertyMenu)
            {
                propertyName =  grdControlProperty.SelectedGridItem.PropertyDescriptor.Name;
                memberName = (trOvjects.SelectedNode as ControlTreeNode).PublicObject.GetType().FullName + "." + grdControlProperty.SelectedGridItem.PropertyDescriptor.Name;
                MemberInfo mi = null;
                if (isMethodsProperty)
                {
                    // Methods are looked up by name, and the first overload in GetMethods order
                    // wins.
                    MethodInfo[] mis = (trOvjects.SelectedNode as ControlTreeNode).PublicObject.GetType().GetMethods();
                    foreach (MemberInfo curMethod in mis)
                    {
                        if (curMethod.Name == grdControlProperty.SelectedGridItem.PropertyDescriptor.Name)
                        { mi = curMethod; break; }
                    }                        
                }
                else
                    mi = (trOvjects.SelectedNode as ControlTreeNode).PublicObject.GetType().GetProperty(grdControlProperty.SelectedGridItem.PropertyDescriptor.Name);
                // The third name uses the member's declaring type. For a property Text on
                // NS.MyButton declared in NS.MyBase, the three names are "Text",
                // "NS.MyButton.Text" and "NS.MyBase.Text".
                if (mi != null)
                    baseClassName = mi.DeclaringType.FullName + "." + mi.Name;
                if (isMethodsProperty)
                {
                    propertyName = propertyName + "()";
                    memberName = memberName + "()";
                    baseClassName = string.IsNullOrEmpty(baseClassName)?string.Empty:(baseClassName+"()");
                }
            }
            StringCollection curCollection = isMethodsProperty? Properties.Settings.Default.FavoriteMethods:Properties.Settings.Default.FavoriteProperties;
            foreach (string cn in curCollection)
            {
                // Methods are stored without "()", so each entry is also compared with the
                // parentheses added.
                string cnm = cn + "()";
                if (cn == memberName || cnm == memberName)
                {
                    asClassToolStripMenuItem1.Text = StringResources.AsClassMenu(memberName);
                    asClassToolStripMenuItem1.Tag = memberName;
                    // A name already in favorites moves to the removal item and is emptied here.
                    // The add item then ends up disabled, and the removal item enabled.
                    memberName = string.Empty;
                }
                if (cn == propertyName || cnm == propertyName)
                {
                    asPropertyToolStripMenuItem1.Text = StringResources.AsPropertyMenu(propertyName);
                    asPropertyToolStripMenuItem1.Tag = propertyName;
                    propertyName = string.Empty;
                }
                if (cn == baseClassName || cnm == baseClassName)
                {
                    asBaseClassToolStripMenuItem1.Text = StringResources.AsBaseClassMenu(baseClassName);
                    asBaseClassToolStripMenuItem1.Tag = baseClassName;
                    baseClassName = string.Empty;
                }
            }
            asClassToolStripMenuItem.Text = StringResources.AsClassMenu(memberName);
            asPropertyToolStripMenuItem.Text = StringResources.AsPropertyMenu(propertyName);
            asBaseClassToolStripMenuItem.Text = StringResources.AsBaseClassMenu(baseClassName);
            asClassToolStripMenuItem.Tag = memberName;
            asPropertyToolStripMenuItem.Tag = propertyName;
            asBaseClassToolStripMenuItem.Tag = baseClassName;
            asClassToolStripMenuItem.Enabled = !string.IsNullOrEmpty(memberName);
            asPropertyToolStripMenuItem.Enabled = !string.IsNullOrEmpty(propertyName);
            asBaseClassToolStripMenuItem.Enabled = !string.IsNullOrEmpty(baseClassName);
            asClassToolStripMenuItem1.Enabled = propertyMenu && string.IsNullOrEmpty(memberName);
            asPropertyToolStripMenuItem1.Enabled = propertyMenu && string.IsNullOrEmpty(propertyName);
            asBaseClassToolStripMenuItem1.Enabled = propertyMenu && string.IsNullOrEmpty(baseClassName);
        }

        #endregion

        private void trOvjects_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            // Removes the highlight from the control of the node being left, before the selection
            // moves.
            clearHighlightControl();
        }

        #region Tree PopUp Menu Handlers

        private void favoriteControlsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Rebuilds the tree so the new check state of "Favorite Controls Only" takes effect.
            fillTreeView(true);
        }

        private void addFavoriteClassMenuItem_Click(object sender, EventArgs e)
        {
            addClassToFavorites(addFavoriteClassMenuItem.Tag as string);
        }

        private void addFavoriteBaseClassMenuItem_Click(object sender, EventArgs e)
        {
            addClassToFavorites(addFavoriteBaseClassMenuItem.Tag as string);
        }

        private void removeFavoriteClassMenuItem_Click(object sender, EventArgs e)
        {
            removeClassFromFavorites(removeFavoriteClassMenuItem.Tag as string);
        }

        private void removeFavoriteBaseClassMenuItem_Click(object sender, EventArgs e)
        {
            removeClassFromFavorites(removeFavoriteBaseClassMenuItem.Tag as string);
        }

        private void treePopupMenu_Opening(object sender, CancelEventArgs e)
        {
            // The root form node has no parent and gets no class menu.
            bool classMenu = trOvjects.SelectedNode is ControlTreeNode && trOvjects.SelectedNode.Parent != null;
            // The snapshot item is shown only for snapshot activities and enabled only for nodes
            // that hold a Control.
            toolGetControlSnapshot.Visible = Activity is SnapshotActivity;
            toolGetControlSnapshot.Enabled = (trOvjects.SelectedNode is ControlTreeNode) && ((trOvjects.SelectedNode as ControlTreeNode).PublicObject is Control);
            string className = string.Empty;
            string baseClassName = string.Empty;
            removeFavoriteClassMenuItem.Text = StringResources.AsClassMenu(className);
            removeFavoriteBaseClassMenuItem.Text = StringResources.AsBaseClassMenu(baseClassName);
            if (classMenu)
            {
                className = (trOvjects.SelectedNode as ControlTreeNode).PublicObject.GetType().FullName;
                // Only the immediate base type is offered here; farther ancestors are handled by
                // the fallback below.
                baseClassName = (trOvjects.SelectedNode as ControlTreeNode).PublicObject.GetType().BaseType.FullName;
            }
            foreach (string cn in Properties.Settings.Default.FavoriteClasses)
            {
                if (cn == className)
                {
                    removeFavoriteClassMenuItem.Text = StringResources.AsClassMenu(className);
                    removeFavoriteClassMenuItem.Tag = className;
                    className = string.Empty;
                }
                if (cn == baseClassName)
                {
                    removeFavoriteBaseClassMenuItem.Text = StringResources.AsBaseClassMenu(baseClassName);
                    removeFavoriteBaseClassMenuItem.Tag = baseClassName;
                    baseClassName = string.Empty;
                }
            }
            addFavoriteClassMenuItem.Text = StringResources.AsClassMenu(className);
            addFavoriteBaseClassMenuItem.Text = StringResources.AsBaseClassMenu(baseClassName);
            addFavoriteClassMenuItem.Tag = className;
            addFavoriteBaseClassMenuItem.Tag = baseClassName;
            addFavoriteClassMenuItem.Enabled = !string.IsNullOrEmpty(className);
            addFavoriteBaseClassMenuItem.Enabled = !string.IsNullOrEmpty(baseClassName);
            removeFavoriteClassMenuItem.Enabled = classMenu && string.IsNullOrEmpty(className);
            removeFavoriteBaseClassMenuItem.Enabled = classMenu && string.IsNullOrEmpty(baseClassName);
            // Fallback for nodes that are favorites through a farther ancestor. For a Button with
            // favorite "System.Windows.Forms.Control", the immediate base ButtonBase does not
            // match, so the base-class removal item targets Control instead.
            if (!removeFavoriteClassMenuItem.Enabled && !removeFavoriteBaseClassMenuItem.Enabled && classMenu != false && 
                isFavoriteClass((ControlTreeNode)trOvjects.SelectedNode))
            {
                removeFavoriteBaseClassMenuItem.Text = StringResources.AsBaseClassMenu(getBaseForFavorite((ControlTreeNode)trOvjects.SelectedNode));
                removeFavoriteBaseClassMenuItem.Tag = getBaseForFavorite((ControlTreeNode)trOvjects.SelectedNode);
                removeFavoriteBaseClassMenuItem.Enabled = true;
            }
        }

        private void toolGetControlSnapshot_Click(object sender, EventArgs e)
        {
                // The menu item is enabled only when the selected node holds a Control.
                createSnaphot((trOvjects.SelectedNode as ControlTreeNode));         
        }
        

        #endregion

        #endregion

        #region Expression Editor handlers

        private void txtExpresstion_PopulateAutoCompleteList(object sender, AutoCompletionEventArgs e)
        {
            // Completions come from the parser for the typed prefix; none are offered while no
            // form is selected.
            if (parser != null)
                e.AutoCompleteValues = parser.GetExpressionCompletions(e.Prefix);
        }

        #endregion

        #region DataGridView Handlers

        private void miDeleteGridRecord_Click(object sender, EventArgs e)
        {
            grdConditions.SuspendLayout();
            // Selected items are collected first, because removing items from the bound list while
            // enumerating SelectedRows would change that collection.
            List<SnapshotCondition> toDelete = new List<SnapshotCondition>();
            foreach (DataGridViewRow row in grdConditions.SelectedRows)
            {
                toDelete.Add(row.DataBoundItem as SnapshotCondition);
            }
            // Clearing the current cell first keeps the grid from holding a cell on a row that is
            // about to be removed.
            grdConditions.CurrentCell = null;
            foreach (SnapshotCondition sc in toDelete)
            {
                (this.Activity as SnapshotActivity).Conditions.Remove(sc);
            }
            // Rebinds the grid so the removed rows disappear.
            updateRuleControls();
            grdConditions.ResumeLayout();
        }
        #endregion

        private void grdConditions_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
        }

        #region UI Layouting

        protected override void Dispose(bool disposing)
        {
            // components owns the menus, image list and binding source created with it. Child
            // controls are disposed by the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Windows Form Designer generated code
        #region IDE Components

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseActivityEditor));
            this.horizontalSplit = new SplitContainer();
            this.trOvjects = new TreeView();
            this.treePopupMenu = new ContextMenuStrip(this.components);
            this.toolStripFindControl = new ToolStripMenuItem();
            this.toolGetControlSnapshot = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.favoriteControlsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.addFavoriteClassMenuItem = new ToolStripMenuItem();
            this.addFavoriteBaseClassMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem5 = new ToolStripMenuItem();
            this.removeFavoriteClassMenuItem = new ToolStripMenuItem();
            this.removeFavoriteBaseClassMenuItem = new ToolStripMenuItem();
            this.imlTree = new System.Windows.Forms.ImageList(this.components);
            this.cbxForms = new System.Windows.Forms.ComboBox();
            this.formsComboMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.refreshFormsToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.grdControlProperty = new System.Windows.Forms.PropertyGrid();
            this.propGridPopup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.favoritePropertiesOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addPropertyToFavoritesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.asClassToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.asBaseClassToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.asPropertyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removePropertyFromFavoritesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.asClassToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.asBaseClassToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.asPropertyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.lblType = new System.Windows.Forms.Label();
            this.verticalSplit = new System.Windows.Forms.SplitContainer();
            this.grdConditions = new System.Windows.Forms.DataGridView();
            this.controlNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.propertyNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ConditionType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.valueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Valid = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Matched = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.snapshotConditionBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridPopup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miDeleteGridRecord = new System.Windows.Forms.ToolStripMenuItem();
            this.txtExpresstion = new DradeDor.Quail.CodeTextEditor();
            this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewComboBoxColumn2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewComboBoxColumn3 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.treePopupMenu.SuspendLayout();
            this.horizontalSplit.Panel1.SuspendLayout();
            this.horizontalSplit.Panel2.SuspendLayout();
            this.horizontalSplit.SuspendLayout();
            this.formsComboMenu.SuspendLayout();
            this.propGridPopup.SuspendLayout();
            this.verticalSplit.Panel1.SuspendLayout();
            this.verticalSplit.Panel2.SuspendLayout();
            this.verticalSplit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdConditions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.snapshotConditionBindingSource)).BeginInit();
            this.dataGridPopup.SuspendLayout();
            this.SuspendLayout();
            // 
            // horizontalSplit
            // 
            this.horizontalSplit.Dock = DockStyle.Fill;
            this.horizontalSplit.Location = new System.Drawing.Point(0, 0);
            this.horizontalSplit.Name = "horizontalSplit";
            // 
            // horizontalSplit.Panel1
            // 
            this.horizontalSplit.Panel1.Controls.Add(this.trOvjects);
            this.horizontalSplit.Panel1.Controls.Add(this.cbxForms);
            // 
            // horizontalSplit.Panel2
            // 
            this.horizontalSplit.Panel2.Controls.Add(this.grdControlProperty);
            this.horizontalSplit.Panel2.Controls.Add(this.lblType);
            this.horizontalSplit.Size = new System.Drawing.Size(513, 293);
            this.horizontalSplit.SplitterDistance = 238;
            this.horizontalSplit.TabIndex = 0;
            // 
            // trOvjects
            // 
            this.trOvjects.BorderStyle = BorderStyle.None;
            this.trOvjects.ContextMenuStrip = this.treePopupMenu;
            this.trOvjects.Dock = DockStyle.Fill;
            this.trOvjects.HideSelection = false;
            this.trOvjects.ImageIndex = 0;
            this.trOvjects.ImageList = this.imlTree;
            this.trOvjects.Location = new System.Drawing.Point(0, 21);
            this.trOvjects.Name = "trOvjects";
            this.trOvjects.SelectedImageIndex = 0;
            this.trOvjects.Size = new System.Drawing.Size(238, 272);
            this.trOvjects.TabIndex = 1;
            this.trOvjects.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trOvjects_AfterSelect);
            this.trOvjects.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.trOvjects_BeforeSelect);
            // 
            // treePopupMenu
            // 
            this.treePopupMenu.Items.AddRange(new ToolStripItem[] {
            this.toolStripFindControl,
            this.toolGetControlSnapshot,
            this.toolStripSeparator2,
            this.favoriteControlsToolStripMenuItem,
            this.toolStripSeparator3,
            this.toolStripMenuItem1,
            this.toolStripMenuItem5});
            this.treePopupMenu.Name = "contextMenuStrip1";
            this.treePopupMenu.Size = new System.Drawing.Size(198, 126);
            this.treePopupMenu.Opening += new System.ComponentModel.CancelEventHandler(this.treePopupMenu_Opening);
            // 
            // toolStripFindControl
            // 
            this.toolStripFindControl.Name = "toolStripFindControl";
            this.toolStripFindControl.Size = new System.Drawing.Size(197, 22);
            this.toolStripFindControl.Text = "Find Focused Control";
            this.toolStripFindControl.Click += new System.EventHandler(this.toolStripFindControl_Click);
            // 
            // toolGetControlSnapshot
            // 
            this.toolGetControlSnapshot.Name = "toolGetControlSnapshot";
            this.toolGetControlSnapshot.Size = new System.Drawing.Size(197, 22);
            this.toolGetControlSnapshot.Text = "Get Control Snapshot";
            this.toolGetControlSnapshot.Click += new System.EventHandler(this.toolGetControlSnapshot_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(194, 6);
            // 
            // favoriteControlsToolStripMenuItem
            // 
            this.favoriteControlsToolStripMenuItem.Checked = true;
            this.favoriteControlsToolStripMenuItem.CheckOnClick = true;
            this.favoriteControlsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.favoriteControlsToolStripMenuItem.Name = "favoriteControlsToolStripMenuItem";
            this.favoriteControlsToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.favoriteControlsToolStripMenuItem.Text = "Favorite Controls Only";
            this.favoriteControlsToolStripMenuItem.Click += new System.EventHandler(this.favoriteControlsToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(194, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
            this.addFavoriteClassMenuItem,
            this.addFavoriteBaseClassMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(197, 22);
            this.toolStripMenuItem1.Text = "Add to Favorites";
            // 
            // addFavoriteClassMenuItem
            // 
            this.addFavoriteClassMenuItem.Name = "addFavoriteClassMenuItem";
            this.addFavoriteClassMenuItem.Size = new System.Drawing.Size(151, 22);
            this.addFavoriteClassMenuItem.Text = "As Class";
            this.addFavoriteClassMenuItem.Click += new System.EventHandler(this.addFavoriteClassMenuItem_Click);
            // 
            // addFavoriteBaseClassMenuItem
            // 
            this.addFavoriteBaseClassMenuItem.Name = "addFavoriteBaseClassMenuItem";
            this.addFavoriteBaseClassMenuItem.Size = new System.Drawing.Size(151, 22);
            this.addFavoriteBaseClassMenuItem.Text = "As Base Class";
            this.addFavoriteBaseClassMenuItem.Click += new System.EventHandler(this.addFavoriteBaseClassMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.DropDownItems.AddRange(new ToolStripItem[] {
            this.removeFavoriteClassMenuItem,
            this.removeFavoriteBaseClassMenuItem});
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(197, 22);
            this.toolStripMenuItem5.Text = "Remove from Favorites";
            // 
            // removeFavoriteClassMenuItem
            // 
            this.removeFavoriteClassMenuItem.Name = "removeFavoriteClassMenuItem";
            this.removeFavoriteClassMenuItem.Size = new System.Drawing.Size(151, 22);
            this.removeFavoriteClassMenuItem.Text = "As Class";
            this.removeFavoriteClassMenuItem.Click += new System.EventHandler(this.removeFavoriteClassMenuItem_Click);
            // 
            // removeFavoriteBaseClassMenuItem
            // 
            this.removeFavoriteBaseClassMenuItem.Name = "removeFavoriteBaseClassMenuItem";
            this.removeFavoriteBaseClassMenuItem.Size = new System.Drawing.Size(151, 22);
            this.removeFavoriteBaseClassMenuItem.Text = "As Base Class";
            this.removeFavoriteBaseClassMenuItem.Click += new System.EventHandler(this.removeFavoriteBaseClassMenuItem_Click);
            // 
            // imlTree
            // 
            this.imlTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlTree.ImageStream")));
            this.imlTree.TransparentColor = System.Drawing.Color.Transparent;
            this.imlTree.Images.SetKeyName(0, "");
            this.imlTree.Images.SetKeyName(1, "");
            this.imlTree.Images.SetKeyName(2, "");
            this.imlTree.Images.SetKeyName(3, "");
            // 
            // cbxForms
            // 
            this.cbxForms.ContextMenuStrip = this.formsComboMenu;
            this.cbxForms.DisplayMember = "Name";
            this.cbxForms.Dock = DockStyle.Top;
            this.cbxForms.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxForms.FormattingEnabled = true;
            this.cbxForms.Location = new System.Drawing.Point(0, 0);
            this.cbxForms.Name = "cbxForms";
            this.cbxForms.Size = new System.Drawing.Size(238, 21);
            this.cbxForms.TabIndex = 0;
            this.cbxForms.SelectedIndexChanged += new System.EventHandler(this.cbxForms_SelectedIndexChanged);
            // 
            // formsComboMenu
            // 
            this.formsComboMenu.Items.AddRange(new ToolStripItem[] {
            this.refreshFormsToolStrip});
            this.formsComboMenu.Name = "formsComboMenu";
            this.formsComboMenu.Size = new System.Drawing.Size(124, 26);
            // 
            // refreshFormsToolStrip
            // 
            this.refreshFormsToolStrip.Image = ((System.Drawing.Image)(resources.GetObject("refreshFormsToolStrip.Image")));
            this.refreshFormsToolStrip.Name = "refreshFormsToolStrip";
            this.refreshFormsToolStrip.Size = new System.Drawing.Size(123, 22);
            this.refreshFormsToolStrip.Text = "Refresh";
            this.refreshFormsToolStrip.Click += new System.EventHandler(this.refreshFormsToolStrip_Click);
            // 
            // grdControlProperty
            // 
            this.grdControlProperty.ContextMenuStrip = this.propGridPopup;
            this.grdControlProperty.Dock = DockStyle.Fill;
            this.grdControlProperty.Location = new System.Drawing.Point(0, 21);
            this.grdControlProperty.Name = "grdControlProperty";
            this.grdControlProperty.Size = new System.Drawing.Size(271, 272);
            this.grdControlProperty.TabIndex = 0;
            this.grdControlProperty.ToolbarVisible = false;
            // 
            // propGridPopup
            // 
            this.propGridPopup.Items.AddRange(new ToolStripItem[] {
            this.favoritePropertiesOnlyToolStripMenuItem,
            this.toolStripSeparator1,
            this.addPropertyToFavoritesToolStripMenuItem,
            this.removePropertyFromFavoritesToolStripMenuItem});
            this.propGridPopup.Name = "propGridPopup";
            this.propGridPopup.Size = new System.Drawing.Size(257, 76);
            this.propGridPopup.Opening += new System.ComponentModel.CancelEventHandler(this.propGridPopup_Opening);
            // 
            // favoritePropertiesOnlyToolStripMenuItem
            // 
            this.favoritePropertiesOnlyToolStripMenuItem.Checked = true;
            this.favoritePropertiesOnlyToolStripMenuItem.CheckOnClick = true;
            this.favoritePropertiesOnlyToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.favoritePropertiesOnlyToolStripMenuItem.Name = "favoritePropertiesOnlyToolStripMenuItem";
            this.favoritePropertiesOnlyToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.favoritePropertiesOnlyToolStripMenuItem.Text = "Favorite Properties && Methods Only";
            this.favoritePropertiesOnlyToolStripMenuItem.Click += new System.EventHandler(this.favoritesToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(253, 6);
            // 
            // addPropertyToFavoritesToolStripMenuItem
            // 
            this.addPropertyToFavoritesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.asClassToolStripMenuItem,
            this.asBaseClassToolStripMenuItem,
            this.asPropertyToolStripMenuItem});
            this.addPropertyToFavoritesToolStripMenuItem.Name = "addPropertyToFavoritesToolStripMenuItem";
            this.addPropertyToFavoritesToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.addPropertyToFavoritesToolStripMenuItem.Text = "Add to Favorites";
            // 
            // asClassToolStripMenuItem
            // 
            this.asClassToolStripMenuItem.Name = "asClassToolStripMenuItem";
            this.asClassToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.asClassToolStripMenuItem.Text = "As Class";
            this.asClassToolStripMenuItem.Click += new System.EventHandler(this.asClassToolStripMenuItem_Click);
            // 
            // asBaseClassToolStripMenuItem
            // 
            this.asBaseClassToolStripMenuItem.Name = "asBaseClassToolStripMenuItem";
            this.asBaseClassToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.asBaseClassToolStripMenuItem.Text = "As Base Class";
            this.asBaseClassToolStripMenuItem.Click += new System.EventHandler(this.asBaseClassToolStripMenuItem_Click);
            // 
            // asPropertyToolStripMenuItem
            // 
            this.asPropertyToolStripMenuItem.Name = "asPropertyToolStripMenuItem";
            this.asPropertyToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.asPropertyToolStripMenuItem.Text = "As Property";
            this.asPropertyToolStripMenuItem.Click += new System.EventHandler(this.asPropertyToolStripMenuItem_Click);
            // 
            // removePropertyFromFavoritesToolStripMenuItem
            // 
            this.removePropertyFromFavoritesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.asClassToolStripMenuItem1,
            this.asBaseClassToolStripMenuItem1,
            this.asPropertyToolStripMenuItem1});
            this.removePropertyFromFavoritesToolStripMenuItem.Name = "removePropertyFromFavoritesToolStripMenuItem";
            this.removePropertyFromFavoritesToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.removePropertyFromFavoritesToolStripMenuItem.Text = "Remove from Favorites";
            // 
            // asClassToolStripMenuItem1
            // 
            this.asClassToolStripMenuItem1.Name = "asClassToolStripMenuItem1";
            this.asClassToolStripMenuItem1.Size = new System.Drawing.Size(151, 22);
            this.asClassToolStripMenuItem1.Text = "As Class";
            this.asClassToolStripMenuItem1.Click += new System.EventHandler(this.asClassToolStripMenuItem1_Click);
            // 
            // asBaseClassToolStripMenuItem1
            // 
            this.asBaseClassToolStripMenuItem1.Name = "asBaseClassToolStripMenuItem1";
            this.asBaseClassToolStripMenuItem1.Size = new System.Drawing.Size(151, 22);
            this.asBaseClassToolStripMenuItem1.Text = "As Base Class";
            this.asBaseClassToolStripMenuItem1.Click += new System.EventHandler(this.asBaseClassToolStripMenuItem1_Click);
            // 
            // asPropertyToolStripMenuItem1
            // 
            this.asPropertyToolStripMenuItem1.Name = "asPropertyToolStripMenuItem1";
            this.asPropertyToolStripMenuItem1.Size = new System.Drawing.Size(151, 22);
            this.asPropertyToolStripMenuItem1.Text = "As Property";
            this.asPropertyToolStripMenuItem1.Click += new System.EventHandler(this.asPropertyToolStripMenuItem1_Click);
            // 
            // lblType
            // 
            this.lblType.Dock = DockStyle.Top;
            this.lblType.Location = new System.Drawing.Point(0, 0);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(271, 21);
            this.lblType.TabIndex = 1;
            this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // verticalSplit
            // 
            this.verticalSplit.Dock = DockStyle.Fill;
            this.verticalSplit.Location = new System.Drawing.Point(0, 0);
            this.verticalSplit.Name = "verticalSplit";
            this.verticalSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // verticalSplit.Panel1
            // 
            this.verticalSplit.Panel1.Controls.Add(this.horizontalSplit);
            // 
            // verticalSplit.Panel2
            // 
            this.verticalSplit.Panel2.Controls.Add(this.grdConditions);
            this.verticalSplit.Panel2.Controls.Add(this.txtExpresstion);
            this.verticalSplit.Size = new System.Drawing.Size(513, 408);
            this.verticalSplit.SplitterDistance = 293;
            this.verticalSplit.TabIndex = 28;
            // 
            // grdConditions
            // 
            this.grdConditions.AllowUserToAddRows = false;
            this.grdConditions.AllowUserToDeleteRows = false;
            this.grdConditions.AllowUserToResizeRows = false;
            this.grdConditions.AutoGenerateColumns = false;
            this.grdConditions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.grdConditions.BackgroundColor = System.Drawing.SystemColors.Control;
            this.grdConditions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grdConditions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdConditions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
        this.controlNameDataGridViewTextBoxColumn,
        this.propertyNameDataGridViewTextBoxColumn,
        this.ConditionType,
        this.valueDataGridViewTextBoxColumn,
        this.Valid,
        this.Matched});
            this.grdConditions.Dock = DockStyle.Fill;
            this.grdConditions.GridColor = System.Drawing.SystemColors.Control;
            this.grdConditions.Location = new System.Drawing.Point(0, 0);
            this.grdConditions.Name = "grdConditions";
            this.grdConditions.RowHeadersVisible = false;
            this.grdConditions.RowTemplate.ContextMenuStrip = this.dataGridPopup;
            this.grdConditions.RowTemplate.Height = 19;
            this.grdConditions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdConditions.ShowEditingIcon = false;
            this.grdConditions.ShowRowErrors = false;
            this.grdConditions.Size = new System.Drawing.Size(513, 111);
            this.grdConditions.TabIndex = 1;
            this.grdConditions.Visible = false;
            this.grdConditions.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdConditions_RowEnter);
            // 
            // controlNameDataGridViewTextBoxColumn
            // 
            this.controlNameDataGridViewTextBoxColumn.DataPropertyName = "ControlName";
            this.controlNameDataGridViewTextBoxColumn.FillWeight = 76.15166F;
            this.controlNameDataGridViewTextBoxColumn.HeaderText = "Control Name";
            this.controlNameDataGridViewTextBoxColumn.Name = "controlNameDataGridViewTextBoxColumn";
            this.controlNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // propertyNameDataGridViewTextBoxColumn
            // 
            this.propertyNameDataGridViewTextBoxColumn.DataPropertyName = "PropertyName";
            this.propertyNameDataGridViewTextBoxColumn.FillWeight = 76.15166F;
            this.propertyNameDataGridViewTextBoxColumn.HeaderText = "Property Name";
            this.propertyNameDataGridViewTextBoxColumn.Name = "propertyNameDataGridViewTextBoxColumn";
            this.propertyNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // ConditionType
            // 
            this.ConditionType.DataPropertyName = "ConditionType";
            this.ConditionType.DisplayStyleForCurrentCellOnly = true;
            this.ConditionType.FillWeight = 76.15166F;
            this.ConditionType.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ConditionType.HeaderText = "Operation";
            this.ConditionType.Items.AddRange(new object[] {
            "=",
            "!="});
            this.ConditionType.Name = "ConditionType";
            this.ConditionType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // valueDataGridViewTextBoxColumn
            // 
            this.valueDataGridViewTextBoxColumn.DataPropertyName = "Value";
            this.valueDataGridViewTextBoxColumn.FillWeight = 76.15166F;
            this.valueDataGridViewTextBoxColumn.HeaderText = "Value";
            this.valueDataGridViewTextBoxColumn.Name = "valueDataGridViewTextBoxColumn";
            // 
            // Valid
            // 
            this.Valid.DataPropertyName = "Valid";
            this.Valid.FillWeight = 40F;
            this.Valid.HeaderText = "Valid";
            this.Valid.Name = "Valid";
            this.Valid.ReadOnly = true;
            this.Valid.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Valid.ThreeState = true;
            this.Valid.ToolTipText = "Indicates if condtion is valid for selected form";
            // 
            // Matched
            // 
            this.Matched.DataPropertyName = "Matched";
            this.Matched.FillWeight = 45F;
            this.Matched.HeaderText = "Matched";
            this.Matched.Name = "Matched";
            this.Matched.ReadOnly = true;
            this.Matched.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Matched.ThreeState = true;
            this.Matched.ToolTipText = "Indicates if result of contidion is True for selected form";
            // 
            // dataGridPopup
            // 
            this.dataGridPopup.Items.AddRange(new ToolStripItem[] {
            this.miDeleteGridRecord});
            this.dataGridPopup.Name = "dataGridPopup";
            this.dataGridPopup.Size = new System.Drawing.Size(187, 26);
            // 
            // miDeleteGridRecord
            // 
            this.miDeleteGridRecord.Name = "miDeleteGridRecord";
            this.miDeleteGridRecord.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.miDeleteGridRecord.Size = new System.Drawing.Size(186, 22);
            this.miDeleteGridRecord.Text = "Delete Condition";
            this.miDeleteGridRecord.Click += new System.EventHandler(this.miDeleteGridRecord_Click);
            // 
            // txtExpresstion
            // 
            this.txtExpresstion.AcceptsReturn = true;
            this.txtExpresstion.Dock = DockStyle.Fill;
            this.txtExpresstion.Location = new System.Drawing.Point(0, 0);
            this.txtExpresstion.Multiline = true;
            this.txtExpresstion.Name = "txtExpresstion";
            this.txtExpresstion.Size = new System.Drawing.Size(513, 111);
            this.txtExpresstion.TabIndex = 0;
            this.txtExpresstion.PopulateAutoCompleteList += new System.EventHandler<DradeDor.Quail.AutoCompletionEventArgs>(this.txtExpresstion_PopulateAutoCompleteList);
            this.txtExpresstion.TextChanged += new EventHandler(this.txtExpresstion_TextChanged);
            // 
            // dataGridViewComboBoxColumn1
            // 
            this.dataGridViewComboBoxColumn1.DataPropertyName = "ConditionType";
            this.dataGridViewComboBoxColumn1.HeaderText = "ConditionType";
            this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
            this.dataGridViewComboBoxColumn1.Width = 512;
            // 
            // dataGridViewComboBoxColumn2
            // 
            this.dataGridViewComboBoxColumn2.DataPropertyName = "ConditionType";
            this.dataGridViewComboBoxColumn2.HeaderText = "Operation";
            this.dataGridViewComboBoxColumn2.Items.AddRange(new object[] {
            "Equal",
            "NotEqual"});
            this.dataGridViewComboBoxColumn2.Name = "dataGridViewComboBoxColumn2";
            this.dataGridViewComboBoxColumn2.ReadOnly = true;
            this.dataGridViewComboBoxColumn2.Width = 512;
            // 
            // dataGridViewComboBoxColumn3
            // 
            this.dataGridViewComboBoxColumn3.DataPropertyName = "ConditionType";
            this.dataGridViewComboBoxColumn3.HeaderText = "Operation";
            this.dataGridViewComboBoxColumn3.Items.AddRange(new object[] {
            "=",
            "!="});
            this.dataGridViewComboBoxColumn3.Name = "dataGridViewComboBoxColumn3";
            this.dataGridViewComboBoxColumn3.ReadOnly = true;
            this.dataGridViewComboBoxColumn3.Width = 512;
            // 
            // BaseActivityEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.verticalSplit);
            this.DoubleBuffered = true;
            this.Name = "BaseActivityEditor";
            this.Size = new System.Drawing.Size(513, 408);
            this.treePopupMenu.ResumeLayout(false);
            this.horizontalSplit.Panel1.ResumeLayout(false);
            this.horizontalSplit.Panel2.ResumeLayout(false);
            this.horizontalSplit.ResumeLayout(false);
            this.formsComboMenu.ResumeLayout(false);
            this.propGridPopup.ResumeLayout(false);
            this.verticalSplit.Panel1.ResumeLayout(false);
            this.verticalSplit.Panel2.ResumeLayout(false);
            this.verticalSplit.Panel2.PerformLayout();
            this.verticalSplit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdConditions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.snapshotConditionBindingSource)).EndInit();
            this.dataGridPopup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        internal SplitContainer horizontalSplit;
        internal ComboBox cbxForms;
        private Label lblType;
        /// <summary>
        /// Object tree of the selected form; every node below the root is a ControlTreeNode built
        /// by the reflection walk.
        /// </summary>
        internal TreeView trOvjects;
        internal ContextMenuStrip treePopupMenu;
        /// <summary>
        /// Checked by default, so the tree starts filtered to favorite classes.
        /// </summary>
        internal ToolStripMenuItem favoriteControlsToolStripMenuItem;
        internal System.Windows.Forms.ImageList imlTree;
        private ToolStripMenuItem toolStripFindControl;
        private ToolStripSeparator toolStripSeparator2;
        private ContextMenuStrip formsComboMenu;
        private ToolStripMenuItem refreshFormsToolStrip;
        internal SplitContainer verticalSplit;
        private ContextMenuStrip propGridPopup;
        private ToolStripMenuItem addPropertyToFavoritesToolStripMenuItem;
        private ToolStripMenuItem asClassToolStripMenuItem;
        private ToolStripMenuItem asPropertyToolStripMenuItem;
        private ToolStripMenuItem asBaseClassToolStripMenuItem;
        /// <summary>
        /// Checked by default; it limits the grid and snapshots to favorite properties and methods.
        /// </summary>
        internal ToolStripMenuItem favoritePropertiesOnlyToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem removePropertyFromFavoritesToolStripMenuItem;
        private ToolStripMenuItem asClassToolStripMenuItem1;
        private ToolStripMenuItem asBaseClassToolStripMenuItem1;
        private ToolStripMenuItem asPropertyToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem addFavoriteClassMenuItem;
        private ToolStripMenuItem addFavoriteBaseClassMenuItem;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem removeFavoriteClassMenuItem;
        private ToolStripMenuItem removeFavoriteBaseClassMenuItem;
        private ToolStripMenuItem toolGetControlSnapshot;
        /// <summary>
        /// Hidden by default and shown only for snapshot activities that are not directly editable.
        /// </summary>
        private DataGridView grdConditions;
        private BindingSource snapshotConditionBindingSource;
        private ContextMenuStrip dataGridPopup;
        private ToolStripMenuItem miDeleteGridRecord;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn2;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn3;
        private DataGridViewTextBoxColumn controlNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn propertyNameDataGridViewTextBoxColumn;
        private DataGridViewComboBoxColumn ConditionType;
        private DataGridViewTextBoxColumn valueDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn Valid;
        private DataGridViewCheckBoxColumn Matched;
        internal PropertyGrid grdControlProperty;

        #endregion

        #endregion
    }
}
