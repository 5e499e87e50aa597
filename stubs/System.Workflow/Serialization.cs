// Stand-in for Windows Workflow Foundation 3 (System.Workflow.ComponentModel.Serialization): XOML, the XML
// form of a workflow. Each object is an element named by its type (WF's own types in the workflow
// namespace, others in "clr-namespace:NS;Assembly=NAME"), each serializable property an attribute in its
// invariant string form, a Content collection a property element holding one element per item, and a
// composite's children its child elements; x:Name and x:Class carry the name and the root's class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace System.Workflow.ComponentModel.Serialization
{
	public class WorkflowMarkupSerializer
	{
		public const string WorkflowNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/workflow";
		public const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
		const string ClrNamespacePrefix = "clr-namespace:";

		/// <summary>The root's x:Class: the full name of the class a compiled workflow gets.</summary>
		public static readonly DependencyProperty XClassProperty = DependencyProperty.Register("Class", typeof(string), typeof(WorkflowMarkupSerializer), new PropertyMetadata(DependencyPropertyOptions.Metadata));

		#region Serialize

		public void Serialize(XmlWriter writer, object obj)
		{
			Dictionary<string, string> prefixes = new Dictionary<string, string>();
			writer.WriteStartDocument();
			WriteObject(writer, obj, prefixes, true);
			writer.WriteEndDocument();
			writer.Flush();
		}

		void WriteObject(XmlWriter writer, object obj, Dictionary<string, string> prefixes, bool isRoot)
		{
			// WF's serializer throws ArgumentNullException for a null object; this stub has no
			// such check, so a null obj fails here with a NullReferenceException.
			Type type = obj.GetType();
			string ns = XmlNamespaceOf(type);
			WriteStart(writer, type.Name, ns, prefixes);
			if (isRoot)
			{
				// Every namespace the workflow uses is declared on the root, as WF writes it.
				writer.WriteAttributeString("xmlns", "x", null, XamlNamespace);
				List<string> namespaces = new List<string>();
				CollectNamespaces(obj, namespaces);
				foreach (string other in namespaces)
					if (other != WorkflowNamespace && writer.LookupPrefix(other) == null)
					{
						string prefix = "ns" + prefixes.Count;
						prefixes[other] = prefix;
						writer.WriteAttributeString("xmlns", prefix, null, other);
					}
			}

			DependencyObject dependencyObject = obj as DependencyObject;
			if (isRoot && dependencyObject != null && dependencyObject.GetValue(XClassProperty) != null)
				writer.WriteAttributeString("Class", XamlNamespace, (string)dependencyObject.GetValue(XClassProperty));
			Activity activity = obj as Activity;
			if (activity != null && activity.Name != null)
				writer.WriteAttributeString("Name", XamlNamespace, activity.Name);

			List<PropertyInfo> contentProperties = new List<PropertyInfo>();
			foreach (PropertyInfo property in GetSerializableProperties(type))
			{
				if (IsContent(property))
				{
					contentProperties.Add(property);
					continue;
				}
				object value = property.GetValue(obj, null);
				if (value != null)
					writer.WriteAttributeString(property.Name, ConverterOf(property).ConvertToInvariantString(value));
			}

			foreach (PropertyInfo property in contentProperties)
			{
				IEnumerable items = property.GetValue(obj, null) as IEnumerable;
				if (items == null)
					continue;
				WriteStart(writer, type.Name + "." + property.Name, ns, prefixes);
				foreach (object item in items)
					if (item != null)
						WriteObject(writer, item, prefixes, false);
				writer.WriteEndElement();
			}

			CompositeActivity composite = obj as CompositeActivity;
			if (composite != null)
				foreach (Activity child in composite.Activities)
					WriteObject(writer, child, prefixes, false);
			writer.WriteEndElement();
		}

		static void CollectNamespaces(object obj, List<string> namespaces)
		{
			string ns = XmlNamespaceOf(obj.GetType());
			if (!namespaces.Contains(ns))
				namespaces.Add(ns);
			foreach (PropertyInfo property in GetSerializableProperties(obj.GetType()))
				if (IsContent(property) && property.GetValue(obj, null) != null)
					foreach (object item in (IEnumerable)property.GetValue(obj, null))
						if (item != null)
							CollectNamespaces(item, namespaces);
			CompositeActivity composite = obj as CompositeActivity;
			if (composite != null)
				foreach (Activity child in composite.Activities)
					CollectNamespaces(child, namespaces);
		}

		/// <summary>The workflow namespace is the default one; each CLR namespace gets a prefix ns0, ns1, ...</summary>
		static void WriteStart(XmlWriter writer, string localName, string ns, Dictionary<string, string> prefixes)
		{
			if (ns == WorkflowNamespace)
			{
				writer.WriteStartElement(localName, ns);
				return;
			}
			string prefix = writer.LookupPrefix(ns);
			if (prefix == null && !prefixes.TryGetValue(ns, out prefix))
			{
				prefix = "ns" + prefixes.Count;
				prefixes[ns] = prefix;
			}
			writer.WriteStartElement(prefix, localName, ns);
		}

		static string XmlNamespaceOf(Type type)
		{
			if (type.Assembly == typeof(WorkflowMarkupSerializer).Assembly)
				return WorkflowNamespace;
			return ClrNamespacePrefix + type.Namespace + ";Assembly=" + type.Assembly.GetName().Name;
		}

		#endregion

		#region Deserialize

		public object Deserialize(XmlReader reader)
		{
			XmlDocument document = new XmlDocument();
			document.Load(reader);
			return ReadObject(document.DocumentElement);
		}

		object ReadObject(XmlElement element)
		{
			Type type = ResolveType(element.NamespaceURI, element.LocalName);
			object obj = Activator.CreateInstance(type);
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (attribute.Prefix == "xmlns" || attribute.Name == "xmlns")
					continue;
				if (attribute.NamespaceURI == XamlNamespace)
				{
					if (attribute.LocalName == "Name" && obj is Activity)
						((Activity)obj).Name = attribute.Value;
					else if (attribute.LocalName == "Class" && obj is DependencyObject)
						((DependencyObject)obj).SetValue(XClassProperty, attribute.Value);
					continue;
				}
				PropertyInfo property = type.GetProperty(attribute.LocalName, BindingFlags.Public | BindingFlags.Instance);
				if (property == null || !property.CanWrite)
					throw new XmlException(string.Format("Type {0} has no settable property {1}.", type.FullName, attribute.LocalName));
				property.SetValue(obj, ConverterOf(property).ConvertFromInvariantString(attribute.Value), null);
			}

			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child == null)
					continue;
				int dot = child.LocalName.LastIndexOf('.');
				if (dot >= 0)
				{
					string name = child.LocalName.Substring(dot + 1);
					PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
					IList list = property != null ? property.GetValue(obj, null) as IList : null;
					if (list == null)
						throw new XmlException(string.Format("Type {0} has no collection property {1}.", type.FullName, name));
					foreach (XmlNode itemNode in child.ChildNodes)
						if (itemNode is XmlElement)
							list.Add(ReadObject((XmlElement)itemNode));
				}
				else
				{
					CompositeActivity composite = obj as CompositeActivity;
					if (composite == null)
						throw new XmlException(string.Format("{0} cannot hold child activities.", type.FullName));
					composite.Activities.Add((Activity)ReadObject(child));
				}
			}
			return obj;
		}

		static Type ResolveType(string ns, string name)
		{
			if (ns == WorkflowNamespace)
			{
				foreach (Type t in typeof(WorkflowMarkupSerializer).Assembly.GetExportedTypes())
					if (t.Name == name && t.Namespace.StartsWith("System.Workflow", StringComparison.Ordinal))
						return t;
			}
			else if (ns.StartsWith(ClrNamespacePrefix, StringComparison.Ordinal))
			{
				string clrNamespace = ns.Substring(ClrNamespacePrefix.Length);
				string assemblyName = null;
				int semicolon = clrNamespace.IndexOf(';');
				if (semicolon >= 0)
				{
					string rest = clrNamespace.Substring(semicolon + 1).Trim();
					if (rest.StartsWith("Assembly=", StringComparison.OrdinalIgnoreCase))
						assemblyName = rest.Substring("Assembly=".Length);
					clrNamespace = clrNamespace.Substring(0, semicolon);
				}
				string fullName = clrNamespace + "." + name;
				string simpleName = assemblyName != null ? new AssemblyName(assemblyName).Name : null;
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
					if (simpleName == null || assembly.GetName().Name == simpleName)
					{
						Type t = assembly.GetType(fullName, false);
						if (t != null)
							return t;
					}
				if (assemblyName != null)
				{
					Type t = Assembly.Load(assemblyName).GetType(fullName, false);
					if (t != null)
						return t;
				}
			}
			throw new XmlException(string.Format("Type {0} in namespace {1} could not be resolved.", name, ns));
		}

		#endregion

		#region Properties shared with the compiler

		/// <summary>The public properties written to XOML: readable, not Hidden, not XmlIgnore, and either
		/// writable or a Content collection. Name (x:Name) and Site are left out.</summary>
		internal static List<PropertyInfo> GetSerializableProperties(Type type)
		{
			List<PropertyInfo> result = new List<PropertyInfo>();
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!property.CanRead || property.GetIndexParameters().Length > 0 || property.GetGetMethod() == null)
					continue;
				if (property.Name == "Name" && typeof(Activity).IsAssignableFrom(type))
					continue;
				if (Attribute.IsDefined(property, typeof(XmlIgnoreAttribute), true))
					continue;
				DesignerSerializationVisibility visibility = Visibility(property);
				if (visibility == DesignerSerializationVisibility.Hidden)
					continue;
				if (visibility == DesignerSerializationVisibility.Content && typeof(IList).IsAssignableFrom(property.PropertyType))
					result.Add(property);
				else if (property.CanWrite && property.GetSetMethod() != null)
					result.Add(property);
			}
			return result;
		}

		internal static bool IsContent(PropertyInfo property)
		{
			return Visibility(property) == DesignerSerializationVisibility.Content && typeof(IList).IsAssignableFrom(property.PropertyType);
		}

		static DesignerSerializationVisibility Visibility(PropertyInfo property)
		{
			DesignerSerializationVisibilityAttribute attribute = (DesignerSerializationVisibilityAttribute)Attribute.GetCustomAttribute(property, typeof(DesignerSerializationVisibilityAttribute), true);
			return attribute != null ? attribute.Visibility : DesignerSerializationVisibility.Visible;
		}

		static TypeConverter ConverterOf(PropertyInfo property)
		{
			TypeConverterAttribute attribute = (TypeConverterAttribute)Attribute.GetCustomAttribute(property, typeof(TypeConverterAttribute), true);
			if (attribute != null && !string.IsNullOrEmpty(attribute.ConverterTypeName))
			{
				Type converterType = Type.GetType(attribute.ConverterTypeName, false);
				if (converterType != null)
					return (TypeConverter)Activator.CreateInstance(converterType);
			}
			return TypeDescriptor.GetConverter(property.PropertyType);
		}

		#endregion
	}
}
