/*
 * Tree node that wraps an object reached through a property path, keeping the object, its short
 * and full property names and the reflected member it came from. The constructor validates its
 * inputs and then calls Update, which builds the label and picks an image index from the kind of
 * object. Update can be called again after the object changes to refresh both.
 */
using System.Windows.Forms;

namespace DradeDor.Quail
{
    public class ControlTreeNode : TreeNode
    {
        /// <summary>
        /// Not validated by the constructor, so it may be null.
        /// </summary>
        private System.Reflection.MemberInfo info;
        private string fullPropertyName;
        private string propertyName;
        private object publicObject;

        public ControlTreeNode(object publicObj, string propertyName, string fullPropertyName, System.Reflection.MemberInfo info)
            : base()
        {
            ArgumentValidation.CheckForNullReference(publicObj, "publicObj");
            ArgumentValidation.CheckForEmptyString(propertyName, "propertyName");
            ArgumentValidation.CheckForEmptyString(fullPropertyName, "fullPropertyName");

            this.publicObject = publicObj;
            this.propertyName = propertyName;
            this.fullPropertyName = fullPropertyName;
            this.info = info;

            this.Update();
        }

        public System.Reflection.MemberInfo Info
        {
            get { return info; }
        }

        public string FullPropertyName
        {
            get { return fullPropertyName; }
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        public object PublicObject
        {
            get { return publicObject; }
        }

        /// <summary>
        /// Builds the label from a Control's Name and quoted Text. Non-controls, or controls with
        /// no name and empty text, fall back to the property name. The full property name is always
        /// appended in parentheses.
        /// </summary>
        public void Update()
        {
            this.Text = string.Empty;
            if (this.publicObject is Control)
            {
                if ((this.publicObject as Control).Name.Length > 0)
                {
                    this.Text += (this.publicObject as Control).Name;
                }
                this.Text += " \"" + (this.publicObject as Control).Text + "\"";
            }

            // Form is tested before Control because every Form is also a Control. Index 0 is a
            // form, 1 any other control, 2 a non-control enumerable, 3 anything else.
            if (this.publicObject is Form)
            {
                this.ImageIndex = 0;
            }
            else if (this.publicObject is Control)
            {
                this.ImageIndex = 1;
            }
            else
            {
                if (this.publicObject is System.Collections.IEnumerable)
                {
                    this.ImageIndex = 2;
                }
                else
                {
                    this.ImageIndex = 3;
                }
            }

            this.SelectedImageIndex = this.ImageIndex;

            // A control with an empty name and empty text leaves the label as space, quote, quote
            // (3 characters), so it falls back to "propertyName ". A control named "ok" with empty
            // text gives ok "" (5 characters) and keeps its label. Non-controls always have an
            // empty label here.
            if (this.Text.Length < 4)
            {
                this.Text = propertyName + " ";
            }

            this.Text += " (" + this.fullPropertyName + ")";
        }
    }
}
