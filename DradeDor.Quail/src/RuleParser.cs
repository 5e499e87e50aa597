/*
 * Reaches the Workflow Foundation rules parser, an internal class in the same assembly as
 * RuleValidation, through reflection, so condition text can be turned into rule conditions and
 * action lists. The static constructor finds the parser's constructor once; each instance wraps
 * one parser bound to a RuleValidation, which sets the type whose members the text may use. Lines
 * that start with // after trimming are removed before parsing. Parse errors surface as
 * TargetInvocationException, with the parser's own exception as the inner exception.
 */
namespace DradeDor.Quail
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Workflow.Activities.Rules;

    public class RuleParser
    {
        private const BindingFlags _flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static ConstructorInfo _ctor;

        private object _parser;

        static RuleParser()
        {
            Type ruleParser = Assembly.GetAssembly(typeof(RuleValidation)).GetType("System.Workflow.Activities.Rules.Parser");
            // Found once per AppDomain; the constructor takes the RuleValidation that parsed
            // expressions are checked against.
            _ctor = ruleParser.GetConstructor(
                _flags,
                null,
                new Type[] { typeof(RuleValidation) },
                null
                );
            // An exception thrown in a static constructor makes every later use of RuleParser fail
            // with TypeInitializationException.
            if (null == _ctor)
                throw new NotSupportedException();
        }

        public RuleParser(RuleValidation validation)
        {
            ArgumentValidation.CheckForNullReference(validation, "validation");
            _parser = _ctor.Invoke(new object[] { validation });
        }

        public RuleExpressionCondition ParseCondition(string statement)
        {
            ArrayList statementList = new ArrayList();
            // Comment lines are dropped whole, so a // that follows code on the same line is kept;
            // for example, the lines "// title" and "this.Text == "Main"" reduce to the second
            // alone.
            foreach (string statementString in statement.Split('\n'))
            {
                if (!statementString.Trim().StartsWith("//"))
                    statementList.Add(statementString);
            }
            string statementText = String.Join(Environment.NewLine, (string[])statementList.ToArray(typeof(string)));
            MethodInfo parseCondition = _parser.GetType().GetMethod("ParseCondition", _flags);

            return (RuleExpressionCondition)parseCondition.Invoke(_parser, new object[] { statementText });
        }

        /// <summary>
        /// The text is passed through without filtering, and the call returns whatever completion
        /// entries the internal parser produces.
        /// </summary>
        public ICollection GetExpressionCompletions(string expressionString)
        {
            MethodInfo getExpressionCompletions = _parser.GetType().GetMethod("GetExpressionCompletions", _flags);

            return (ICollection)getExpressionCompletions.Invoke(_parser, new object[] { expressionString });
        }

        public List<RuleAction> ParseActions(string statement)
        {
            ArrayList statementList = new ArrayList();
            foreach (string statementString in statement.Split('\n'))
            {
                if (!statementString.Trim().StartsWith("//"))
                    statementList.Add(statementString);
            }
            string statementText = String.Join(Environment.NewLine, (string[])statementList.ToArray(typeof(string)));
            MethodInfo parseStatementList = _parser.GetType().GetMethod("ParseStatementList", _flags);

            return (List<RuleAction>)parseStatementList.Invoke(_parser, new object[] { statementText });
        }
    }
}
