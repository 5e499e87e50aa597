// Q20: the Properties tab shows the selected step in its grid; values set there reach the step and its saved file.
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeDor.Quail;
using Xunit;
using static Quail.Tests.QuailWindow;

namespace Quail.Tests
{
    /// <summary>
    /// Checks the Properties tab end to end: selecting a step puts it in the grid, grid edits
    /// change the step, and a save and reload keeps them.
    /// </summary>
    public class PropertiesTabTests
    {
        /// <summary>
        /// Yields every item below the given one in pre-order, each child before its own children,
        /// and never the given item itself; a root holding category A with Delay and Name gives A,
        /// Delay, Name.
        /// </summary>
        static IEnumerable<GridItem> Items(GridItem item)
        {
            foreach (GridItem child in item.GridItems)
                foreach (GridItem i in new[] { child }.Concat(Items(child)))
                    yield return i;
        }

        [Fact]
        public void Q20_GridEditsTheSelectedStepAndTheFileKeepsIt()
        {
            string saved = Path.Combine(Path.GetTempPath(), "q20_out.xoml");
            Ui.Run(() =>
            {
                Engine.RunDesigner(Xoml("q20_in", "<ns0:ActionActivity x:Name=\"actionActivity1\" /><ns0:SnapshotActivity x:Name=\"snapshotActivity1\" />"));
                BaseActivity step = (BaseActivity)Workflow().Activities[0];
                ((ISelectionService)Designer().GetService(typeof(ISelectionService))).SetSelectedComponents(new[] { step });
                TabPage page = (TabPage)Designer().Controls.Find("pgeProperties", true)[0];
                ((TabControl)page.Parent).SelectedTab = page;   // the user opens the Properties tab
                PropertyGrid grid = (PropertyGrid)page.Controls.Find("propertyGrid", true)[0];
                Assert.Same(step, grid.SelectedObject);

                // The grid exposes only its selected item, so the walk climbs parents to reach the
                // root and then see every row.
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null)
                    root = root.Parent;
                // Category rows carry no property descriptor and are dropped; ToDictionary throws
                // if a property name appeared twice.
                var items = Items(root).Where(i => i.PropertyDescriptor != null).ToDictionary(i => i.PropertyDescriptor.Name);
                Assert.Equal("Delay after execution", items["Delay"].Label);
                // The file sets no Delay, so 500 is the value a step has when none is given.
                Assert.Equal(500, items["Delay"].Value);
                Assert.Equal(new[] { "Delay", "Description", "FormName", "FormType", "Name", "TerminateOnFailure", "WaitForComplete" }, items.Keys.OrderBy(k => k));
                // as the grid commits a typed value, and toggles a bool on a double click
                object[] typed = { "1234", null };
                // The text is passed as typed, with null as the second argument; 1234 arriving as
                // an int on the step shows the grid converted it.
                Assert.True((bool)items["Delay"].GetType().GetMethod("SetValue").Invoke(items["Delay"], typed));
                Assert.True((bool)items["TerminateOnFailure"].GetType().GetMethod("ToggleValue").Invoke(items["TerminateOnFailure"], null));
                Assert.Equal(1234, step.Delay);
                Assert.False(step.TerminateOnFailure);

                Designer().Save(saved);
                Assert.True(Designer().LoadWorkflow(saved));
                var back = (BaseActivity)Workflow().Activities[0];
                Assert.Equal("1234|False", back.Delay + "|" + back.TerminateOnFailure);
            });
        }
    }
}
