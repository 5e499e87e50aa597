/*
 * Wraps an existing property descriptor so a property grid can show a value read from one fixed
 * object. Reads go through the base descriptor against that stored object, while the type,
 * converter and component type come straight from the base. Writes and resets are dropped, and the
 * value is never serialized.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;


namespace DradeDor.Quail
{
    internal class ReadOnlyPropertyDescriptor : PropertyDescriptor
    {
        private object wrapped;
        private PropertyDescriptor basePropertyDescriptor;

        /// <summary>
        /// The base constructor takes the name and attributes from basePropertyDescriptor; only
        /// wrapped is checked for null before both are stored.
        /// </summary>
        public ReadOnlyPropertyDescriptor(object wrapped, PropertyDescriptor basePropertyDescriptor) : base(basePropertyDescriptor)
        {
            ArgumentValidation.CheckForNullReference(wrapped, "wrapped");

            this.wrapped = wrapped;
            this.basePropertyDescriptor = basePropertyDescriptor;
        }

        public override object GetValue(object component)
        {
            // The component argument is ignored, so the value always comes from the wrapped object
            // and every selected component shows the same value.
            return this.basePropertyDescriptor.GetValue(this.wrapped);
        }

        public override string Category
        {
            get
            {
                // A fixed category puts every wrapped property under one heading in the grid.
                return "Properties";
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }


        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override System.Type ComponentType
        {
            get
            {
                return this.basePropertyDescriptor.ComponentType;
            }
        }

        public override void ResetValue(object component)
        {
            return;
        }

        /// <summary>
        /// Any value entered in the grid is discarded, so the wrapped object is never changed
        /// through this descriptor.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            return;
        }

        public override bool ShouldSerializeValue(object component)
        {
            // We don't ever want this property to persist. It is just for display.
            return false;
        }

        public override System.Type PropertyType
        {
            get
            {
                return this.basePropertyDescriptor.PropertyType;
            }
        }

        public override System.ComponentModel.TypeConverter Converter
        {
            get
            {
                return this.basePropertyDescriptor.Converter;
            }
        }
    }
}
