/*
 * Argument checks shared by Quail's classes: each throws the framework's argument exception, with
 * the message text taken from StringResources where the exception needs one.
 */
using System;

namespace DradeDor.Quail
{
    internal static class ArgumentValidation
    {
        public static void CheckForNullReference(object variable, string variableName)
        {
            if (variable == null)
                throw new ArgumentNullException(variableName);
        }

        public static void CheckForEmptyString(string variable, string variableName)
        {
            CheckForNullReference(variable, variableName);
            if (variable.Length == 0)
                throw new ArgumentException(StringResources.ExceptionEmptyString(variableName), variableName);
        }

        public static void CheckExpectedType(object variable, Type type)
        {
            if (!type.IsInstanceOfType(variable))
                throw new ArgumentException(StringResources.ExceptionExpectedType(type.FullName));
        }
    }
}
