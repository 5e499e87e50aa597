/*
 * Wraps a workflow TypeProvider so the designer can resolve types from every assembly loaded in
 * the application domain. Every ITypeProvider member forwards directly to the wrapped instance.
 * The internal methods let the host add assembly references and add, remove or refresh code
 * compile units on that same instance. The interface members are implemented explicitly, so
 * callers reach them only through an ITypeProvider reference.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Collections;
using System.Reflection;

using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.Activities;
using System.ComponentModel.Design;


namespace DradeDor.Quail
{
    /// <summary>
    /// 为Quail设计器重载的类型提供器，ITypeProvider用于提供反射信息，
    /// 以便从.NET反射功能中检索程序集，类和其他的程序集信息。
    /// </summary>
    internal class HostTypeProvider : ITypeProvider
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so all type lookups, load errors
        /// and change events come from this single provider.
        /// </summary>
        private TypeProvider _contained;

        public HostTypeProvider(IServiceProvider sp)
        {
            _contained = new TypeProvider(sp);

            // This is a snapshot of the assemblies already loaded when the constructor runs.
            // Assemblies loaded later are not added here.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly asm in assemblies)
                _contained.AddAssembly(asm);
        }

        #region ITypeProvider Members

        /// <summary>
        /// The throwOnError flag is passed through unchanged, so this wrapper adds no error
        /// handling of its own.
        /// </summary>
        Type ITypeProvider.GetType(string name, bool throwOnError)
        {
            return _contained.GetType(name, throwOnError);
        }

        Type ITypeProvider.GetType(string name)
        {
            return _contained.GetType(name);
        }

        Type[] ITypeProvider.GetTypes()
        {
            return _contained.GetTypes();
        }

        Assembly ITypeProvider.LocalAssembly
        {
            get { return _contained.LocalAssembly; }
        }

        ICollection<Assembly> ITypeProvider.ReferencedAssemblies
        {
            get
            {
                return _contained.ReferencedAssemblies;
            }
        }

        IDictionary<object, Exception> ITypeProvider.TypeLoadErrors
        {
            get
            {
                return _contained.TypeLoadErrors;
            }
        }

        /// <summary>
        /// Handlers are attached to the wrapped provider itself. To detach one, pass the same
        /// delegate that was added.
        /// </summary>
        event EventHandler ITypeProvider.TypeLoadErrorsChanged
        {
            add
            {
                _contained.TypeLoadErrorsChanged += value;
            }
            remove
            {
                _contained.TypeLoadErrorsChanged -= value;
            }
        }

        event EventHandler ITypeProvider.TypesChanged
        {
            add
            {
                _contained.TypesChanged += value;
            }
            remove
            {
                _contained.TypesChanged -= value;
            }
        }


        /// <summary>
        /// The path is handed as-is to the wrapped provider, with no checks in this wrapper.
        /// </summary>
        internal void AddAssemblyReference(string p)
        {
            _contained.AddAssemblyReference(p);
        }

        internal void AddCodeCompileUnit(CodeCompileUnit codeCompileUnit)
        {
            _contained.AddCodeCompileUnit(codeCompileUnit);
        }

        internal void RemoveCodeCompileUnit(CodeCompileUnit codeCompileUnit)
        {
            _contained.RemoveCodeCompileUnit(codeCompileUnit);
        }

        /// <summary>
        /// The caller's handler goes straight to the wrapped provider together with the unit being
        /// refreshed.
        /// </summary>
        internal void RefreshCodeCompileUnit(CodeCompileUnit codeCompileUnit, EventHandler eventHandler)
        {
            _contained.RefreshCodeCompileUnit(codeCompileUnit, eventHandler);
        }

        #endregion 
    }
}
