// Stand-in for Windows Workflow Foundation 3 (System.Workflow.ComponentModel.Compiler): activity validators
// and their errors, the type provider the designer resolves types with, and the workflow compiler that
// validates a XOML workflow and compiles it, with any C# files, into an assembly.
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using Microsoft.CSharp;
using System.Workflow.ComponentModel.Serialization;

namespace System.Workflow.ComponentModel.Compiler
{
	public enum ValidationOption
	{
		Required
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class ValidationOptionAttribute : Attribute
	{
		/// <summary>
		/// In this stub the option is discarded and the attribute exposes no ValidationOption
		/// property, unlike WF 3, where the attribute keeps the option for reading.
		/// </summary>
		public ValidationOptionAttribute(ValidationOption validationOption)
		{
		}
	}

	/// <summary>Names the validator that checks an activity class.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
	public sealed class ActivityValidatorAttribute : Attribute
	{
		public ActivityValidatorAttribute(Type validatorType)
		{
			if (validatorType != null)
				ValidatorTypeName = validatorType.AssemblyQualifiedName;
		}

		public string ValidatorTypeName { get; private set; }
	}

	public class ValidationError
	{
		Hashtable userData;

		public ValidationError(string errorText, int errorNumber, bool isWarning, string propertyName)
		{
			ErrorText = errorText;
			ErrorNumber = errorNumber;
			IsWarning = isWarning;
			PropertyName = propertyName;
		}

		public string ErrorText { get; private set; }
		public int ErrorNumber { get; private set; }
		public bool IsWarning { get; private set; }
		public string PropertyName { get; set; }

		public IDictionary UserData
		{
			get { return userData ?? (userData = new Hashtable()); }
		}

		public override string ToString()
		{
			return string.Format("{0} {1}: {2}", IsWarning ? "warning" : "error", ErrorNumber, ErrorText);
		}
	}

	public sealed class ValidationErrorCollection : Collection<ValidationError>
	{
		public ValidationErrorCollection() { }

		public void AddRange(IEnumerable<ValidationError> value)
		{
			foreach (ValidationError error in value)
				Add(error);
		}

		public bool HasErrors
		{
			get
			{
				foreach (ValidationError e in this)
					if (!e.IsWarning) return true;
				return false;
			}
		}
	}

	/// <summary>Handed to every validator of one validation run.</summary>
	public class ValidationManager : IServiceProvider
	{
		readonly IServiceProvider serviceProvider;

		public ValidationManager(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
		}

		public object GetService(Type serviceType)
		{
			return serviceProvider != null ? serviceProvider.GetService(serviceType) : null;
		}

		/// <summary>The validator named by the type's ActivityValidatorAttribute (the most derived one).</summary>
		public Validator[] GetValidators(Type type)
		{
			List<Validator> validators = new List<Validator>();
			foreach (ActivityValidatorAttribute attribute in type.GetCustomAttributes(typeof(ActivityValidatorAttribute), true))
			{
				Type validatorType = Type.GetType(attribute.ValidatorTypeName, true);
				validators.Add((Validator)Activator.CreateInstance(validatorType));
			}
			return validators.ToArray();
		}

		/// <summary>Validates the activity and, for a composite, each descendant; each error's UserData
		/// holds the name of the activity it is about under the key typeof(Activity).</summary>
		internal ValidationErrorCollection ValidateTree(Activity activity)
		{
			ValidationErrorCollection errors = new ValidationErrorCollection();
			foreach (Validator validator in GetValidators(activity.GetType()))
				foreach (ValidationError error in validator.Validate(this, activity))
				{
					error.UserData[typeof(Activity)] = activity.QualifiedName;
					errors.Add(error);
				}
			CompositeActivity composite = activity as CompositeActivity;
			if (composite != null)
				foreach (Activity child in composite.Activities)
					errors.AddRange(ValidateTree(child));
			return errors;
		}
	}

	public class Validator
	{
		public virtual ValidationErrorCollection Validate(ValidationManager manager, object obj)
		{
			return new ValidationErrorCollection();
		}
	}

	/// <summary>
	/// In this stub the class adds no checks of its own, so every activity passes validation. In WF
	/// 3, ActivityValidator checks things such as whether the activity's name is a valid
	/// identifier.
	/// </summary>
	public class ActivityValidator : Validator
	{
	}

	public interface ITypeProvider
	{
		Type GetType(string name);
		Type GetType(string name, bool throwOnError);
		Type[] GetTypes();
		Assembly LocalAssembly { get; }
		ICollection<Assembly> ReferencedAssemblies { get; }
		IDictionary<object, Exception> TypeLoadErrors { get; }
		event EventHandler TypesChanged;
		event EventHandler TypeLoadErrorsChanged;
	}

	/// <summary>Resolves type names against the assemblies added to it (by object or by path).</summary>
	public sealed class TypeProvider : ITypeProvider
	{
		readonly List<Assembly> assemblies = new List<Assembly>();
		readonly List<CodeCompileUnit> compileUnits = new List<CodeCompileUnit>();
		readonly Dictionary<object, Exception> typeLoadErrors = new Dictionary<object, Exception>();

		public TypeProvider(IServiceProvider serviceProvider)
		{
		}

		public event EventHandler TypesChanged;
		public event EventHandler TypeLoadErrorsChanged;

		public void AddAssembly(Assembly assembly)
		{
			if (!assemblies.Contains(assembly))
			{
				assemblies.Add(assembly);
				OnTypesChanged();
			}
		}

		public void AddAssemblyReference(string path)
		{
			try
			{
				AddAssembly(Assembly.LoadFrom(path));
			}
			catch (Exception e)
			{
				typeLoadErrors[path] = e;
				if (TypeLoadErrorsChanged != null)
					TypeLoadErrorsChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// In this stub, compile units are stored but never searched. GetType and GetTypes ignore
		/// them, and LocalAssembly stays null. WF 3 instead builds a local assembly from them and
		/// resolves their types.
		/// </summary>
		public void AddCodeCompileUnit(CodeCompileUnit codeCompileUnit)
		{
			compileUnits.Add(codeCompileUnit);
			OnTypesChanged();
		}

		public void RemoveCodeCompileUnit(CodeCompileUnit codeCompileUnit)
		{
			if (compileUnits.Remove(codeCompileUnit))
				OnTypesChanged();
		}

		public void RefreshCodeCompileUnit(CodeCompileUnit codeCompileUnit, EventHandler refresher)
		{
			if (refresher != null)
				refresher(this, EventArgs.Empty);
			OnTypesChanged();
		}

		void OnTypesChanged()
		{
			if (TypesChanged != null)
				TypesChanged(this, EventArgs.Empty);
		}

		public Type GetType(string name)
		{
			return GetType(name, false);
		}

		public Type GetType(string name, bool throwOnError)
		{
			Type type = Type.GetType(name, false);
			if (type == null)
				foreach (Assembly assembly in assemblies)
					if ((type = assembly.GetType(name, false)) != null)
						break;
			if (type == null && throwOnError)
				throw new TypeLoadException("Type " + name + " could not be resolved.");
			return type;
		}

		public Type[] GetTypes()
		{
			List<Type> types = new List<Type>();
			foreach (Assembly assembly in assemblies)
			{
				try
				{
					types.AddRange(assembly.GetTypes());
				}
				catch (ReflectionTypeLoadException e)
				{
					typeLoadErrors[assembly] = e;
				}
			}
			return types.ToArray();
		}

		public Assembly LocalAssembly
		{
			get { return null; }
		}

		public ICollection<Assembly> ReferencedAssemblies
		{
			get { return assemblies.AsReadOnly(); }
		}

		public IDictionary<object, Exception> TypeLoadErrors
		{
			get { return typeLoadErrors; }
		}
	}

	public sealed class WorkflowCompilerParameters : CompilerParameters
	{
		/// <summary>
		/// In this stub the class adds nothing to CompilerParameters, so Compile always treats
		/// non-XOML sources as C#. WF 3's class also carries workflow settings such as
		/// LanguageToUse.
		/// </summary>
		public WorkflowCompilerParameters() { }
	}

	public sealed class WorkflowCompilerResults : CompilerResults
	{
		internal WorkflowCompilerResults(TempFileCollection tempFiles) : base(tempFiles) { }
	}

	/// <summary>A compile error; a validation error's UserData names the activity it is about.</summary>
	public sealed class WorkflowCompilerError : CompilerError
	{
		Hashtable userData;

		public WorkflowCompilerError(string fileName, int line, int column, string errorNumber, string errorText)
			: base(fileName, line, column, errorNumber, errorText) { }

		public IDictionary UserData
		{
			get { return userData ?? (userData = new Hashtable()); }
		}
	}

	/// <summary>Compiles a workflow: the .xoml file is the workflow, other files are C# compiled with it.</summary>
	public sealed class WorkflowCompiler
	{
		/// <summary>
		/// In this stub, compilation runs in the calling application domain through
		/// CSharpCodeProvider. WF 3 instead compiles workflows in a separate application domain.
		/// </summary>
		public WorkflowCompilerResults Compile(WorkflowCompilerParameters parameters, params string[] files)
		{
			WorkflowCompilerResults results = new WorkflowCompilerResults(parameters.TempFiles);

			List<string> sources = new List<string>();
			Activity root = null;
			string xomlFile = null;
			foreach (string file in files)
			{
				if (string.Equals(Path.GetExtension(file), ".xoml", StringComparison.OrdinalIgnoreCase) && root == null)
				{
					xomlFile = file;
					try
					{
						using (XmlReader reader = XmlReader.Create(file))
							root = new WorkflowMarkupSerializer().Deserialize(reader) as Activity;
						if (root == null)
							throw new InvalidOperationException("The root of the workflow markup is not an activity.");
					}
					catch (Exception e)
					{
						results.Errors.Add(new WorkflowCompilerError(file, 0, 0, "WF1000", e.Message));
						return results;
					}
				}
				else
					sources.Add(File.ReadAllText(file));
			}

			// Validation: each error of each activity's validator becomes a compiler error naming it.
			if (root != null)
			{
				foreach (ValidationError error in new ValidationManager(null).ValidateTree(root))
				{
					WorkflowCompilerError compilerError = new WorkflowCompilerError(xomlFile, 0, 0, error.ErrorNumber.ToString(), error.ErrorText);
					compilerError.IsWarning = error.IsWarning;
					foreach (DictionaryEntry entry in error.UserData)
						compilerError.UserData[entry.Key] = entry.Value;
					results.Errors.Add(compilerError);
				}
				if (results.Errors.HasErrors)
					return results;
				sources.Insert(0, WorkflowCodeGenerator.GenerateCode(root));
			}

			// References: the caller's, plus System, the stand-in and the assemblies of the workflow's types.
			List<string> references = new List<string>();
			foreach (string reference in parameters.ReferencedAssemblies)
				references.Add(reference);
			List<Assembly> needed = new List<Assembly>();
			needed.Add(typeof(Uri).Assembly);
			needed.Add(typeof(Activity).Assembly);
			if (root != null)
				WorkflowCodeGenerator.CollectAssemblies(root, needed);
			foreach (Assembly assembly in needed)
			{
				string name = assembly.GetName().Name;
				int index = references.FindIndex(r => string.Equals(Path.GetFileNameWithoutExtension(r), name, StringComparison.OrdinalIgnoreCase));
				if (index < 0)
					references.Add(assembly.Location);
			}

			CompilerParameters options = new CompilerParameters(references.ToArray(), parameters.OutputAssembly, parameters.IncludeDebugInformation);
			options.CompilerOptions = parameters.CompilerOptions;
			options.GenerateInMemory = parameters.GenerateInMemory;
			options.GenerateExecutable = parameters.GenerateExecutable;
			options.TreatWarningsAsErrors = parameters.TreatWarningsAsErrors;
			options.WarningLevel = parameters.WarningLevel;
			options.TempFiles = parameters.TempFiles;

			CompilerResults compiled;
			using (CSharpCodeProvider provider = new CSharpCodeProvider())
				compiled = provider.CompileAssemblyFromSource(options, sources.ToArray());

			foreach (CompilerError error in compiled.Errors)
			{
				WorkflowCompilerError compilerError = new WorkflowCompilerError(error.FileName, error.Line, error.Column, error.ErrorNumber, error.ErrorText);
				compilerError.IsWarning = error.IsWarning;
				results.Errors.Add(compilerError);
			}
			results.Output.AddRange(ToArray(compiled.Output));
			results.NativeCompilerReturnValue = compiled.NativeCompilerReturnValue;
			if (!results.Errors.HasErrors)
			{
				results.PathToAssembly = compiled.PathToAssembly;
				results.CompiledAssembly = compiled.CompiledAssembly;
			}
			return results;
		}

		static string[] ToArray(System.Collections.Specialized.StringCollection lines)
		{
			string[] array = new string[lines.Count];
			lines.CopyTo(array, 0);
			return array;
		}
	}

	/// <summary>Writes the C# class named by a workflow's x:Class: it derives from the root's type and its
	/// constructor builds the same children with the same property values.</summary>
	internal static class WorkflowCodeGenerator
	{
		internal static string GenerateCode(Activity root)
		{
			string fullName = root.GetValue(WorkflowMarkupSerializer.XClassProperty) as string;
			if (string.IsNullOrEmpty(fullName))
				fullName = "Workflow";
			int dot = fullName.LastIndexOf('.');
			CodeNamespace ns = new CodeNamespace(dot < 0 ? string.Empty : fullName.Substring(0, dot));
			CodeTypeDeclaration type = new CodeTypeDeclaration(fullName.Substring(dot + 1));
			type.IsPartial = true;
			type.BaseTypes.Add(Reference(root.GetType()));
			ns.Types.Add(type);

			CodeConstructor constructor = new CodeConstructor();
			constructor.Attributes = MemberAttributes.Public;
			type.Members.Add(constructor);
			int counter = 0;
			Build(root, new CodeThisReferenceExpression(), constructor.Statements, ref counter);

			CodeCompileUnit unit = new CodeCompileUnit();
			unit.Namespaces.Add(ns);
			StringWriter writer = new StringWriter();
			using (CSharpCodeProvider provider = new CSharpCodeProvider())
				provider.GenerateCodeFromCompileUnit(unit, writer, new CodeGeneratorOptions());
			return writer.ToString();
		}

		static CodeTypeReference Reference(Type type)
		{
			return new CodeTypeReference(type, CodeTypeReferenceOptions.GlobalReference);
		}

		/// <summary>Sets the object's values and, for a composite, builds and adds its children.</summary>
		static void Build(object obj, CodeExpression target, CodeStatementCollection statements, ref int counter)
		{
			Activity activity = obj as Activity;
			if (activity != null && activity.Name != null)
				statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(target, "Name"), new CodePrimitiveExpression(activity.Name)));
			foreach (PropertyInfo property in WorkflowMarkupSerializer.GetSerializableProperties(obj.GetType()))
			{
				object value = property.GetValue(obj, null);
				if (value == null)
					continue;
				CodeExpression propertyRef = new CodePropertyReferenceExpression(target, property.Name);
				if (WorkflowMarkupSerializer.IsContent(property))
				{
					foreach (object item in (IEnumerable)value)
						statements.Add(new CodeMethodInvokeExpression(propertyRef, "Add", NewObject(item, statements, ref counter)));
				}
				else
					statements.Add(new CodeAssignStatement(propertyRef, ValueExpression(property.PropertyType, value)));
			}
			CompositeActivity composite = obj as CompositeActivity;
			if (composite != null)
				foreach (Activity child in composite.Activities)
					statements.Add(new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(target, "Activities"), "Add", NewObject(child, statements, ref counter)));
		}

		static CodeExpression NewObject(object obj, CodeStatementCollection statements, ref int counter)
		{
			string name = "item" + counter++;
			statements.Add(new CodeVariableDeclarationStatement(Reference(obj.GetType()), name, new CodeObjectCreateExpression(Reference(obj.GetType()))));
			CodeExpression variable = new CodeVariableReferenceExpression(name);
			Build(obj, variable, statements, ref counter);
			return variable;
		}

		/// <summary>A literal for strings and primitives; other values through their TypeConverter.</summary>
		static CodeExpression ValueExpression(Type type, object value)
		{
			if (value is string || value.GetType().IsPrimitive)
				return new CodeCastExpression(Reference(type), new CodePrimitiveExpression(value));
			string text = TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
			CodeExpression converter = new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(Reference(typeof(TypeDescriptor))), "GetConverter", new CodeTypeOfExpression(Reference(value.GetType())));
			return new CodeCastExpression(Reference(type), new CodeMethodInvokeExpression(converter, "ConvertFromInvariantString", new CodePrimitiveExpression(text)));
		}

		internal static void CollectAssemblies(object obj, List<Assembly> assemblies)
		{
			for (Type t = obj.GetType(); t != null; t = t.BaseType)
				if (!assemblies.Contains(t.Assembly))
					assemblies.Add(t.Assembly);
			foreach (PropertyInfo property in WorkflowMarkupSerializer.GetSerializableProperties(obj.GetType()))
			{
				object value = property.GetValue(obj, null);
				if (value != null && WorkflowMarkupSerializer.IsContent(property))
					foreach (object item in (IEnumerable)value)
						CollectAssemblies(item, assemblies);
				else if (value != null && !assemblies.Contains(value.GetType().Assembly))
					assemblies.Add(value.GetType().Assembly);
			}
			CompositeActivity composite = obj as CompositeActivity;
			if (composite != null)
				foreach (Activity child in composite.Activities)
					CollectAssemblies(child, assemblies);
		}
	}
}
