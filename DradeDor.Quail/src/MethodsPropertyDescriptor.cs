/*
 * Presents one reflected method as a read-only string row in a PropertyGrid, grouped under the
 * "Methods" category. The row's name is prefixed with the return type, and its value is the
 * parameter list rendered as text. Its description comes from a DescriptionAttribute on the method
 * when one exists. Setting and resetting the value do nothing.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace DradeDor.Quail
{
    internal class MethodsPropertyDescriptor : PropertyDescriptor
    {
        #region Public Constructors

        public MethodsPropertyDescriptor(MethodInfo member) :
            base(member.Name, new Attribute[0])
        {
            ArgumentValidation.CheckForNullReference(member, "member");

            this.member = member;
        }

        #endregion

        #region Public Properties

        public override string DisplayName
        {
            get
            {
                // Uses the CLR type name, so a method int Count() shows as "Int32 Count" and a
                // void method shows as "void Name".
                return ((this.member.ReturnType == typeof(void)) ? "void" : this.member.ReturnType.Name) + " " + base.DisplayName;
            }
        }

        public override string Description
        {
            get
            {
                // Returns the first DescriptionAttribute found, including inherited ones. Without
                // one, it falls back to the base description.
                foreach (Attribute attributeObj in member.GetCustomAttributes(true))
                {
                    if (attributeObj is DescriptionAttribute)
                    {
                        return ((DescriptionAttribute)attributeObj).Description;
                    }
                }

                return base.Description;
            }
        }

        /// <summary>
        /// The component is ignored, and the text depends only on the method. For Foo(int a, string
        /// b) this builds "Int32 a, String b, ", and the Trim strips the trailing comma and space,
        /// giving "(Int32 a, String b)". A method with no parameters gives "()".
        /// </summary>
        public override object GetValue(object component)
        {
            string parameters = String.Empty;
            foreach (ParameterInfo parameter in member.GetParameters())
            {
                parameters += parameter.ParameterType.Name + " " + parameter.Name + ", ";
            }

            return "(" + parameters.Trim(new Char[] { ',', ' ' }) + ")";
        }

        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        #endregion

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get
            {
                return this.member.DeclaringType;
            }
        }

        public override void ResetValue(object component)
        {

        }

        public override void SetValue(object component, object value)
        {

        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Matches GetValue, which always returns a string.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                return typeof(string);
            }
        }

        public override string Category
        {
            get
            {
                return "Methods";
            }
        }
        /// <summary>
        /// A plain TypeConverter, so the grid shows the value through ToString and offers no
        /// editing conversions.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                return new TypeConverter();
            }
        }

        #region Fields

        private MethodInfo member;

        #endregion
    }
}
