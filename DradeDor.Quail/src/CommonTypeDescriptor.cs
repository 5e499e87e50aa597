/*
 * Exposes a filtered view of any object to property-grid style consumers, while events,
 * attributes, editors and names come back empty or null. Only simple read/write properties and,
 * unless noMethods is set, public instance methods appear, each wrapped in its own descriptor.
 * GetProperties builds this list on its first call and reuses it, with properties added before
 * methods. With no name list, every member that passes the type checks is admitted; with a list, a
 * member is admitted when its bare name or a qualified "Full.Type.Name.Member" entry for its type
 * or any base type is listed. When the wrapped object's full type name appears in the HelperForms
 * setting, only members declared directly on that type count.
 */
namespace DradeDor.Quail
{
    using System;
    using System.ComponentModel;
    using System.Collections.Specialized;

    // object that describes wrapped object to build dialog for this object
    // at runtime, defines schema/rows for agregated grid in HelperForm
    public class CommonTypeDescriptor : ICustomTypeDescriptor
    {
        object wrapped = null;
        /// <summary>
        /// A null collection here or in onlyThoseMethods means no name filter; a non-null but empty
        /// one admits nothing, since no IndexOf lookup can succeed.
        /// </summary>
        StringCollection onlyThoseNames = null;
        StringCollection onlyThoseMethods = null;
        /// <summary>
        /// functionsOnly drops methods that return void; noMethods skips the method pass entirely,
        /// so only properties are listed.
        /// </summary>
        bool functionsOnly = false;
        bool noMethods = false;

        /// <summary>
        /// Filled by the first GetProperties call; null means the list has not been built yet.
        /// </summary>
        PropertyDescriptorCollection props = null;

        public CommonTypeDescriptor(object wrapped, StringCollection onlyThoseNames, StringCollection onlyThoseMethods,
            bool functionsOnly, bool noMethods)
        {    // object, list of needed objects, methods, parameters 
            ArgumentValidation.CheckForNullReference(wrapped, "wrapped");
            this.wrapped = wrapped;
            this.onlyThoseNames = onlyThoseNames;
            this.onlyThoseMethods = onlyThoseMethods;
            this.functionsOnly = functionsOnly;
            this.noMethods = noMethods;
        }

        // returns empty or default values, cause it is not need to describe wrapped object
        public TypeConverter GetConverter()
        {
            return new TypeConverter();
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return GetEvents();
        }

        public EventDescriptorCollection GetEvents()
        {
            return new EventDescriptorCollection(new EventDescriptor[0]);
        }

        public string GetComponentName()
        {
            return null;
        }

        /// <summary>
        /// Every descriptor in the list is owned by the wrapped object, not by this descriptor.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return wrapped;
        }

        public AttributeCollection GetAttributes()
        {
            return new AttributeCollection(new Attribute[0]);
        }

        /// <summary>
        /// Attribute filters are ignored; callers get the same cached collection.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public string GetClassName()
        {
            return null;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            if (props == null)
            {
                props = new PropertyDescriptorCollection(null);
                getProperties();
                if (!noMethods)
                {
                    getMethods();
                }
            }
            return props;
        }

        void getMethods()
        {
            // get meta-info about public methods of wrapped object from reflection
            // if needed method is found and is needed, create corresponding property descriptor
            // else if needed object is found and is not needed, we analyze declaring type tree of method,
            // check if particlar declaring type info is needed 
            // for each method that is allowed add MethodPropertyDescriptor 
            // into props colection
            foreach (System.Reflection.MethodInfo method in wrapped.GetType().GetMethods())
            {// Go through the methods.
                // GetMethods yields public static and instance methods; static, abstract and
                // special-name ones, such as property accessors and event add/remove methods, are
                // dropped here. For a type listed in HelperForms, inherited methods are dropped
                // too, so only the type's own methods show.
                if (!method.IsAbstract && !method.IsConstructor && method.IsPublic && !method.IsStatic && !method.IsSpecialName &&
                   (Properties.Settings.Default.HelperForms.IndexOf(wrapped.GetType().FullName) < 0 || method.DeclaringType == wrapped.GetType()))
                {// Ignore internal system stuff.
                    if (functionsOnly && method.ReturnType == typeof(void))
                    {
                        continue;
                    }
                    if (onlyThoseMethods == null)
                    {
                        props.Add(new MethodsPropertyDescriptor(method));
                    }
                    else
                    {
                        if (onlyThoseMethods.IndexOf(method.Name) > -1)
                        {
                            props.Add(new MethodsPropertyDescriptor(method));
                        }
                        else
                        {
                            // Qualified match: walk from the type the method was reflected from up
                            // through its base types, stopping before object. For example, with
                            // the entry System.Windows.Forms.Control.Focus, Focus on a Button is
                            // admitted when the walk reaches Control.
                            Type currentType = method.ReflectedType;
                            while (currentType != typeof(object))
                            {
                                string typeAndMethod = currentType.FullName + "." + method.Name;
                                if (onlyThoseMethods.IndexOf(typeAndMethod) > -1)
                                {
                                    props.Add(new MethodsPropertyDescriptor(method));
                                    break;
                                }
                                currentType = currentType.BaseType;
                            }
                        }
                    }
                }
            }
        }

        void getProperties()
        {
            // get meta-info about properties of wrapped object from reflection
            // if needed property is found and is needed, create corresponding property descriptor
            // else if needed object is found and is not needed, we analyze declared type tree of method,
            // check if particlar declared type info is needed 
            // for each property that is allowed we add ReadOnlyPropertyDescriptor 
            // into props colection
            System.Reflection.PropertyInfo[] reflectionPropertyInfoArray = wrapped.GetType().GetProperties();
            // TypeDescriptor supplies the descriptors that get wrapped, and passing true skips any
            // custom type descriptor on the object. Reflection is used only to test each one's
            // accessors, type and declaring type, matched by name.
            foreach (PropertyDescriptor modelPropertyDescriptor in TypeDescriptor.GetProperties(wrapped, true))
            {
                foreach (System.Reflection.PropertyInfo reflectionPropertyInfo in reflectionPropertyInfoArray)    // Get the properties.
                {
                    // A property is admitted only if it is readable and writable and is a value
                    // type or string, and, for HelperForms types, only if it is declared on the
                    // type itself; so a Color property passes but a Font property, being a class,
                    // does not.
                    if (reflectionPropertyInfo.Name == modelPropertyDescriptor.Name &&
                        reflectionPropertyInfo.CanRead && reflectionPropertyInfo.CanWrite && 
                        ((reflectionPropertyInfo.PropertyType.IsValueType || reflectionPropertyInfo.PropertyType == typeof(string)) && 
                        (Properties.Settings.Default.HelperForms.IndexOf(wrapped.GetType().FullName) < 0 || reflectionPropertyInfo.DeclaringType == wrapped.GetType())
                        ))
                    { // Only process properties with a set accessor
                        if (onlyThoseNames == null)
                        {
                            props.Add(new ReadOnlyPropertyDescriptor(wrapped, modelPropertyDescriptor));// add readonly property corresponding reflectionPropertyInfo
                        }
                        else
                        {
                            if (onlyThoseNames.IndexOf(reflectionPropertyInfo.Name) > -1)
                            {
                                props.Add(new ReadOnlyPropertyDescriptor(wrapped, modelPropertyDescriptor));
                            }
                            else
                            {
                                // Same base-type walk as in getMethods, matching
                                // "Full.Type.Name.Property" entries.
                                Type currentType = reflectionPropertyInfo.ReflectedType;
                                while (currentType != typeof(object))
                                {
                                    string typeAndProperty = currentType.FullName + "." + reflectionPropertyInfo.Name;
                                    if (onlyThoseNames.IndexOf(typeAndProperty) > -1)
                                    {
                                        props.Add(new ReadOnlyPropertyDescriptor(wrapped, modelPropertyDescriptor));
                                        break;
                                    }
                                    currentType = currentType.BaseType;
                                }
                            }
                        
                        }
                        // Once a matching property has been examined, the inner scan stops, so
                        // each descriptor is added at most once.
                        break;
                    }
                }
            }
        }
    }
}
