/*
 * Reads the root activity of a XOML file, and makes the code namespace holding the partial class
 * that the root's x:Class names, which the host's type provider is given so the workflow's own
 * type can be resolved.
 */
using System;
using System.CodeDom;
using System.Xml;

using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;

namespace DradeDor.Quail
{
    internal static class Helpers
    {
        public static Activity GetRootActivity(string file)
        {
            using (XmlReader reader = XmlReader.Create(file))
                return (Activity)new WorkflowMarkupSerializer().Deserialize(reader);
        }

        /// <summary>
        /// Sets nameSpace and typeName from the root's x:Class ("DradeDor.Quail.Workflow1").
        /// </summary>
        public static CodeNamespace GenerateCodeFromXomlDocument(Activity root, IServiceProvider serviceProvider, ref string nameSpace, ref string typeName)
        {
            string className = (string)root.GetValue(WorkflowMarkupSerializer.XClassProperty);
            int dot = className.LastIndexOf('.');
            nameSpace = dot < 0 ? string.Empty : className.Substring(0, dot);
            typeName = className.Substring(dot + 1);

            CodeTypeDeclaration type = new CodeTypeDeclaration(typeName);
            type.IsPartial = true;
            type.BaseTypes.Add(root.GetType().FullName);
            CodeNamespace codeNamespace = new CodeNamespace(nameSpace);
            codeNamespace.Types.Add(type);
            return codeNamespace;
        }
    }
}
