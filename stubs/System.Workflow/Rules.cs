// Stand-in for Windows Workflow Foundation 3 (System.Workflow.Activities.Rules): conditions and statements
// written in the rule language against a `this` object, checked against its type, then evaluated or run on
// an instance; and the internal Parser that turns rule text into them and lists member names to complete.
// DynamicExpresso parses the C# expressions; this file adds what it does not see itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Workflow.ComponentModel.Compiler;
using DynamicExpresso;
using DynamicExpresso.Exceptions;

namespace System.Workflow.Activities.Rules
{
	/// <summary>The type whose members a rule's `this` reaches.</summary>
	public class RuleValidation
	{
		public RuleValidation(Type thisType, ITypeProvider typeProvider)
		{
			ThisType = thisType;
		}

		public Type ThisType { get; private set; }
	}

	/// <summary>The object a rule runs on.</summary>
	public class RuleExecution
	{
		public RuleExecution(RuleValidation validation, object thisObject)
		{
			ThisObject = thisObject;
		}

		public object ThisObject { get; private set; }
	}

	public class RuleExpressionCondition
	{
		readonly ParsedRule rule;
		Func<object, bool> evaluate;

		internal RuleExpressionCondition(ParsedRule rule)
		{
			this.rule = rule;
		}

		public string Name { get; set; }

		/// <summary>Whether the condition type-checks against the validation's type.</summary>
		public bool Validate(RuleValidation validation)
		{
			return rule.Validate(validation, (parser, text) => parser.ParseCondition(text));
		}

		public bool Evaluate(RuleExecution execution)
		{
			if (evaluate == null)
				evaluate = rule.Compile<Func<object, bool>>();
			return evaluate(execution.ThisObject);
		}
	}

	/// <summary>One statement: an assignment or a method call.</summary>
	public class RuleAction
	{
		readonly ParsedRule rule;
		Action<object> execute;

		internal RuleAction(ParsedRule rule)
		{
			this.rule = rule;
		}

		public bool Validate(RuleValidation validation)
		{
			return rule.Validate(validation, (parser, text) => parser.ParseStatement(text));
		}

		public void Execute(RuleExecution execution)
		{
			if (execute == null)
				execute = rule.Compile<Action<object>>();
			execute(execution.ThisObject);
		}
	}

	/// <summary>A parsed expression over the parameter `this`.</summary>
	internal sealed class ParsedRule
	{
		readonly ParameterExpression self;
		readonly Expression body;

		internal ParsedRule(string text, ParameterExpression self, Expression body)
		{
			Text = text;
			this.self = self;
			this.body = body;
		}

		internal string Text { get; private set; }

		internal bool Validate(RuleValidation validation, Action<Parser, string> parse)
		{
			if (validation.ThisType == self.Type)
				return true;
			try {
				parse(new Parser(validation), Text);
				return true;
			}
			catch (Exception) {
				return false;
			}
		}

		/// <summary>A delegate taking the `this` object as object.</summary>
		internal T Compile<T>()
		{
			ParameterExpression thisObject = Expression.Parameter(typeof(object), "thisObject");
			Expression block = Expression.Block(new[] { self },
				Expression.Assign(self, Expression.Convert(thisObject, self.Type)), body);
			return Expression.Lambda<T>(block, thisObject).Compile();
		}
	}

	/// <summary>
	/// Parses rule text for one RuleValidation. DynamicExpresso sees public members and the types it was told
	/// of; when it stops at a name, the name is bound here (a non-public field or property, a type named in
	/// full or by its short name in a loaded assembly), put in as an identifier, and the parse is retried.
	/// Errors are thrown with DynamicExpresso's message.
	/// </summary>
	internal class Parser
	{
		const BindingFlags anyMember = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

		readonly Type thisType;
		readonly Parameter self;
		int aliases;

		public Parser(RuleValidation validation)
		{
			thisType = validation.ThisType;
			self = new Parameter("this", thisType);
		}

		/// <summary>A boolean expression; a single = compares, as == does.</summary>
		internal RuleExpressionCondition ParseCondition(string text)
		{
			Expression body = Parse(Normalize(text, true), false);
			if (body.Type != typeof(bool))
				throw new InvalidOperationException(string.Format("The condition \"{0}\" is of type {1}, not Boolean.", text.Trim(), body.Type.Name));
			return new RuleExpressionCondition(new ParsedRule(text, self.Expression, body));
		}

		/// <summary>One statement per line.</summary>
		internal List<RuleAction> ParseStatementList(string text)
		{
			List<RuleAction> actions = new List<RuleAction>();
			foreach (string line in text.Split('\n')) {
				if (line.Trim().Length > 0)
					actions.Add(ParseStatement(line.Trim()));
			}
			return actions;
		}

		internal RuleAction ParseStatement(string text)
		{
			Expression body = Parse(Normalize(text, false), true);
			if (body.NodeType != ExpressionType.Assign && body.NodeType != ExpressionType.Call)
				throw new InvalidOperationException(string.Format("\"{0}\" is not a statement: assign a value or call a method.", text));
			return new RuleAction(new ParsedRule(text, self.Expression, body));
		}

		/// <summary>
		/// For the text before the caret, e.g. "this.nameEdit.Te": the names of the members of the type before
		/// the last dot that begin with the text after it: public ones, and for a type of the assembly of
		/// `this` (the form and its own controls) the non-public fields and properties it declares.
		/// </summary>
		internal ICollection GetExpressionCompletions(string text)
		{
			int start = ChainStart(text, text.Length);
			int dot = text.LastIndexOf('.');
			SortedSet<string> names = new SortedSet<string>(StringComparer.Ordinal);
			if (dot < start)
				return names;
			string begin = text.Substring(dot + 1);
			Type type;
			try {
				type = Parse(text.Substring(start, dot - start), false).Type;
			}
			catch (Exception) {
				return names;
			}
			List<MemberInfo> members = new List<MemberInfo>(type.GetMembers(BindingFlags.Public | BindingFlags.Instance));
			if (type.Assembly == thisType.Assembly) {
				members.AddRange(type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
				members.AddRange(type.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
			}
			foreach (MemberInfo member in members) {
				bool usable = member is FieldInfo || member is PropertyInfo || (member is MethodInfo && !((MethodInfo)member).IsSpecialName);
				if (usable && member.Name.IndexOf('<') < 0 && member.Name.StartsWith(begin, StringComparison.OrdinalIgnoreCase))
					names.Add(member.Name);
			}
			return names;
		}

		Expression Parse(string text, bool assignments)
		{
			Interpreter interpreter = new Interpreter().EnableReflection();
			if (!assignments)
				interpreter.EnableAssignment(AssignmentOperators.None);
			return Parse(interpreter, text);
		}

		Expression Parse(Interpreter interpreter, string text)
		{
			while (true) {
				string bound;
				try {
					return interpreter.Parse(text, self).Expression;
				}
				catch (UnknownIdentifierException e) {
					bound = BindType(interpreter, text, e.Position);
					if (bound == null)
						throw;
				}
				catch (ParseException e) {
					bound = BindMember(interpreter, text, e.Position);
					if (bound == null)
						throw;
				}
				text = bound;
			}
		}

		/// <summary>A.B.C at position: the longest dotted name that is a type (then its nested types).</summary>
		string BindType(Interpreter interpreter, string text, int position)
		{
			List<int> ends = new List<int>();
			for (int i = position; i < text.Length && IsNameStart(text[i]); i++) {
				while (i < text.Length && IsNameChar(text[i]))
					i++;
				ends.Add(i);
				if (i >= text.Length || text[i] != '.')
					break;
			}
			for (int parts = ends.Count; parts > 0; parts--) {
				string name = text.Substring(position, ends[parts - 1] - position);
				Type type = FindType(name, parts == 1);
				if (type == null)
					continue;
				for (Type nested; parts < ends.Count; parts++) {
					nested = type.GetNestedType(text.Substring(ends[parts - 1] + 1, ends[parts] - ends[parts - 1] - 1), BindingFlags.Public | BindingFlags.NonPublic);
					if (nested == null)
						break;
					type = nested;
				}
				string alias = "__type" + aliases++;
				interpreter.Reference(type, alias);
				return ReplaceAll(text, text.Substring(position, ends[parts - 1] - position), alias);
			}
			return null;
		}

		static Type FindType(string name, bool shortName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type type = assembly.GetType(name, false);
				if (type != null)
					return type;
			}
			if (shortName) {
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
					if (assembly.IsDynamic)
						continue;
					foreach (Type type in assembly.GetExportedTypes()) {
						if (type.Name == name)
							return type;
					}
				}
			}
			return null;
		}

		/// <summary>target.name at position, where name is a field or property DynamicExpresso cannot see.</summary>
		string BindMember(Interpreter interpreter, string text, int position)
		{
			if (position < 2 || position >= text.Length || !IsNameStart(text[position]) || text[position - 1] != '.')
				return null;
			int end = position;
			while (end < text.Length && IsNameChar(text[end]))
				end++;
			string name = text.Substring(position, end - position);
			int start = ChainStart(text, position - 1);
			Expression target = Parse(interpreter, text.Substring(start, position - 1 - start));
			Expression member = null;
			for (Type type = target.Type; type != null && member == null; type = type.BaseType) {
				FieldInfo field = type.GetField(name, anyMember);
				PropertyInfo property = field == null ? type.GetProperty(name, anyMember) : null;
				if (field != null)
					member = Expression.Field(field.IsStatic ? null : target, field);
				else if (property != null)
					member = Expression.Property(property.GetGetMethod(true).IsStatic ? null : target, property);
			}
			if (member == null)
				return null;
			string alias = "__member" + aliases++;
			interpreter.SetExpression(alias, member);
			return ReplaceAll(text, text.Substring(start, end - start), alias);
		}

		/// <summary>Every chain that begins with name, outside literals, begun with alias instead.</summary>
		static string ReplaceAll(string text, string name, string alias)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < text.Length; i++) {
				int end = i + name.Length;
				if (text[i] == '"' || text[i] == '\'') {
					int j = i + 1;
					while (j < text.Length && text[j] != text[i])
						j += text[j] == '\\' ? 2 : 1;
					result.Append(text, i, Math.Min(j, text.Length - 1) - i + 1);
					i = j;
				}
				else if (string.CompareOrdinal(text, i, name, 0, name.Length) == 0 && (i == 0 || !IsNameChar(text[i - 1]) && text[i - 1] != '.')
					&& (end == text.Length || !IsNameChar(text[end]))) {
					result.Append(alias);
					i = end - 1;
				}
				else {
					result.Append(text[i]);
				}
			}
			// Unchanged text would be parsed again with the same error.
			return result.ToString() == text ? null : result.ToString();
		}

		/// <summary>Where the member chain (names, dots, calls, indexers) that ends at end begins.</summary>
		static int ChainStart(string text, int end)
		{
			int i = end;
			while (i > 0) {
				char c = text[i - 1];
				if (IsNameChar(c) || c == '.') {
					i--;
				}
				else if (c == ')' || c == ']') {
					int depth = 0;
					do {
						c = text[--i];
						if (c == ')' || c == ']')
							depth++;
						else if (c == '(' || c == '[')
							depth--;
					} while (depth > 0 && i > 0);
				}
				else {
					break;
				}
			}
			return i;
		}

		/// <summary>
		/// Puts what CodeDom writes into what DynamicExpresso reads: @"" strings as plain ones, and floats with
		/// an exponent (1.5E-05F) as casts of doubles. In a condition a single = becomes ==.
		/// </summary>
		static string Normalize(string text, bool condition)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < text.Length; i++) {
				char c = text[i];
				if (c == '@' && i + 1 < text.Length && text[i + 1] == '"') {
					StringBuilder value = new StringBuilder();
					for (i += 2; i < text.Length && !(text[i] == '"' && (i + 1 >= text.Length || text[i + 1] != '"')); i++) {
						if (text[i] == '"')
							i++;
						value.Append(text[i]);
					}
					result.Append('"').Append(value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n")).Append('"');
				}
				else if (c == '"' || c == '\'') {
					int j = i + 1;
					while (j < text.Length && text[j] != c)
						j += text[j] == '\\' ? 2 : 1;
					result.Append(text, i, Math.Min(j, text.Length - 1) - i + 1);
					i = j;
				}
				else if (char.IsDigit(c) && (i == 0 || !IsNameChar(text[i - 1]))) {
					int j = i;
					while (j < text.Length && (IsNameChar(text[j]) || text[j] == '.' || ((text[j] == '-' || text[j] == '+') && char.ToUpper(text[j - 1]) == 'E')))
						j++;
					string number = text.Substring(i, j - i);
					if (char.ToUpper(number[number.Length - 1]) == 'F' && number.ToUpper().IndexOf('E') > 0 && !number.ToUpper().StartsWith("0X"))
						number = "((float)" + number.Substring(0, number.Length - 1) + "D)";
					result.Append(number);
					i = j - 1;
				}
				else if (condition && c == '=' && (i == 0 || "=!<>".IndexOf(text[i - 1]) < 0) && (i + 1 >= text.Length || text[i + 1] != '=')) {
					result.Append("==");
				}
				else {
					result.Append(c);
				}
			}
			return result.ToString();
		}

		static bool IsNameStart(char c)
		{
			return char.IsLetter(c) || c == '_';
		}

		static bool IsNameChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}
	}
}

// ClickActivityDesigner imports this namespace (WF's rule dialogs) and uses none of its types; a namespace
// exists in an assembly only through a type in it.
namespace System.Workflow.Activities.Rules.Design
{
	internal static class RulesDesignNamespace
	{
	}
}
