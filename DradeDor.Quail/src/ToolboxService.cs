/*
 * The Activities tab of the designer: lists the four Quail steps with the name and bitmap their
 * toolbox items give, and adds a double-clicked one to the open workflow through the root
 * designer, the surface's IToolboxUser.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DradeDor.Quail
{
    internal class ToolboxService : ListView
    {
        IServiceProvider provider;

        public ToolboxService(IServiceProvider provider)
        {
            this.provider = provider;
            this.View = View.List;
            this.MultiSelect = false;
            this.SmallImageList = new ImageList();
            foreach (Type type in new Type[] { typeof(SnapshotActivity), typeof(SimpleSnapshotActivity), typeof(ActionActivity), typeof(ClickActivity) })
            {
                ToolboxItemAttribute attribute = (ToolboxItemAttribute)TypeDescriptor.GetAttributes(type)[typeof(ToolboxItemAttribute)];
                ToolboxItem item = (ToolboxItem)Activator.CreateInstance(attribute.ToolboxItemType);
                item.Initialize(type);
                // blank when the ToolboxBitmap is not found (Mono prefixes "." to a namespace-less type's resource)
                this.SmallImageList.Images.Add(item.Bitmap ?? new Bitmap(16, 16));
                this.Items.Add(new ListViewItem(item.DisplayName, this.Items.Count)).Tag = item;
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // the provider's host changes each time a workflow is loaded, so it is asked here
            IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
            if (host != null && this.SelectedItems.Count > 0)
                ((IToolboxUser)host.GetDesigner(host.RootComponent)).ToolPicked((ToolboxItem)this.SelectedItems[0].Tag);
        }
    }
}
