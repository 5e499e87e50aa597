/*
 * Serves localized text from the resource set tied to StringResources. Each property or method on
 * the outer class passes a key constant from Keys to Keys.GetString, which asks one shared
 * ResourceManager for the string in the chosen culture. Entries that take parameters go through
 * the overload that hands the fetched text to string.Format as a composite format, so their
 * resource text must hold placeholders {0}, {1} and so on to match the arguments. The culture is a
 * single static value shared by every caller, so setting it changes all later lookups.
 */
using System.Text;
using System.Resources;

namespace DradeDor.Quail
{
    /// <summary>
    /// Wraps each resource key in a named member so callers never pass raw key strings; the outer
    /// class holds no state of its own.
    /// </summary>
    class StringResources
    {
        /// <summary>
        /// Forwards to Keys.Culture, so this and the inner property read and write the same field.
        /// Null, the initial value, lets ResourceManager use the thread's current UI culture on
        /// each call.
        /// </summary>
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return Keys.Culture;
            }
            set
            {
                Keys.Culture = value;
            }
        }

        /// <summary>
        /// Parameterless entries return the resource text unformatted, so any braces in it come
        /// back as written. A key with no entry in an existing resource set yields null here rather
        /// than an exception.
        /// </summary>
        internal static string ClearVerb
        {
            get { return Keys.GetString(Keys.ClearVerb); }
        }

        internal static string ClearVerbDescription
        {
            get { return Keys.GetString(Keys.ClearVerbDescription); }
        }

        internal static string CompleteSnapshot
        {
            get { return Keys.GetString(Keys.CompleteSnapshot); }
        }

        internal static string CompleteSnapshotDescription
        {
            get { return Keys.GetString(Keys.CompleteSnapshotDescription); }
        }

        internal static string ConditionsFailed
        {
            get { return Keys.GetString(Keys.ConditionsFailed); }
        }

        internal static string ConditionsPassed
        {
            get { return Keys.GetString(Keys.ConditionsPassed); }
        }

        internal static string ExceptionByteArrayValueMustBeGreaterThanZeroBytes
        {
            get { return Keys.GetString(Keys.ExceptionByteArrayValueMustBeGreaterThanZeroBytes); }
        }

        internal static string ExceptionStatus
        {
            get { return Keys.GetString(Keys.ExceptionStatus); }
        }

        internal static string ExecuteVerb
        {
            get { return Keys.GetString(Keys.ExecuteVerb); }
        }

        internal static string ExecuteVerbDescription
        {
            get { return Keys.GetString(Keys.ExecuteVerbDescription); }
        }

        internal static string Failed
        {
            get { return Keys.GetString(Keys.Failed); }
        }

        internal static string FailedButContinue
        {
            get { return Keys.GetString(Keys.FailedButContinue); }
        }

        internal static string InfoPrefix
        {
            get { return Keys.GetString(Keys.InfoPrefix); }
        }

        internal static string InsertClickVerb
        {
            get { return Keys.GetString(Keys.InsertClickVerb); }
        }

        internal static string InsertClickVerbDescription
        {
            get { return Keys.GetString(Keys.InsertClickVerbDescription); }
        }

        internal static string InsertVerb
        {
            get { return Keys.GetString(Keys.InsertVerb); }
        }

        internal static string InsertVerbDescription
        {
            get { return Keys.GetString(Keys.InsertVerbDescription); }
        }

        internal static string NamePrefix
        {
            get { return Keys.GetString(Keys.NamePrefix); }
        }

        internal static string Passed
        {
            get { return Keys.GetString(Keys.Passed); }
        }

        internal static string RunToActivityVerb
        {
            get { return Keys.GetString(Keys.RunToActivityVerb); }
        }

        internal static string StatusPrefix
        {
            get { return Keys.GetString(Keys.StatusPrefix); }
        }

        internal static string ValidateVerb
        {
            get { return Keys.GetString(Keys.ValidateVerb); }
        }

        internal static string ValidateVerbDescription
        {
            get { return Keys.GetString(Keys.ValidateVerbDescription); }
        }

        internal static string ValidationError
        {
            get { return Keys.GetString(Keys.ValidationError); }
        }

        /// <summary>
        /// Each method from here on wraps its arguments in an object array for the formatting
        /// overload. A null argument is rendered by string.Format as an empty string.
        /// </summary>
        internal static string ActivityInfo(string info)
        {
            return Keys.GetString(Keys.ActivityInfo, new object[] { info });
        }

        internal static string ActivityName(string name)
        {
            return Keys.GetString(Keys.ActivityName, new object[] { name });
        }

        internal static string ActivityStatus(string status)
        {
            return Keys.GetString(Keys.ActivityStatus, new object[] { status });
        }

        internal static string AsBaseClassMenu(string name)
        {
            return Keys.GetString(Keys.AsBaseClassMenu, new object[] { name });
        }

        internal static string AsClassMenu(string name)
        {
            return Keys.GetString(Keys.AsClassMenu, new object[] { name });
        }

        internal static string AsPropertyMenu(string name)
        {
            return Keys.GetString(Keys.AsPropertyMenu, new object[] { name });
        }

        internal static string ClickButton(string name)
        {
            return Keys.GetString(Keys.ClickButton, new object[] { name });
        }

        /// <summary>
        /// Passes two arguments, so the resource text can use {0} for the name and {1} for the
        /// count; for ("items", 2), {0} becomes items and {1} becomes 2. The count is formatted
        /// with the thread's current culture, not Culture, because no format provider is passed to
        /// string.Format.
        /// </summary>
        internal static string ExceptionCollectionElementsLessThan(string name, int requiredCount)
        {
            return Keys.GetString(Keys.ExceptionCollectionElementsLessThan, new object[] { name, requiredCount });
        }

        internal static string ExceptionEmptyString(string name)
        {
            return Keys.GetString(Keys.ExceptionEmptyString, new object[] { name });
        }

        internal static string ExceptionExpectedType(string typeName)
        {
            return Keys.GetString(Keys.ExceptionExpectedType, new object[] { typeName });
        }

        internal static string FileLoadError(string fileName)
        {
            return Keys.GetString(Keys.FileLoadError, new object[] { fileName });
        }

        internal static string FormNotFound(string formName)
        {
            return Keys.GetString(Keys.FormNotFound, new object[] { formName });
        }

        internal static string PropertyIsEmpty(string propName)
        {
            return Keys.GetString(Keys.PropertyIsEmpty, new object[] { propName });
        }

        /// <summary>
        /// Holds the key names, which double as the resource entry names; each value equals its
        /// constant's name. Changing a value without renaming the matching entry in the resources
        /// makes that lookup miss.
        /// </summary>
        internal class Keys
        {
            internal const string ActivityInfo = "ActivityInfo";
            internal const string ActivityName = "ActivityName";
            internal const string ActivityStatus = "ActivityStatus";
            internal const string AsBaseClassMenu = "AsBaseClassMenu";
            internal const string AsClassMenu = "AsClassMenu";
            internal const string AsPropertyMenu = "AsPropertyMenu";
            internal const string ClearVerb = "ClearVerb";
            internal const string ClearVerbDescription = "ClearVerbDescription";
            internal const string ClickButton = "ClickButton";
            internal const string CompleteSnapshot = "CompleteSnapshot";
            internal const string CompleteSnapshotDescription = "CompleteSnapshotDescription";
            internal const string ConditionsFailed = "ConditionsFailed";
            internal const string ConditionsPassed = "ConditionsPassed";
            internal const string ExceptionByteArrayValueMustBeGreaterThanZeroBytes = "ExceptionByteArrayValueMustBeGreaterThanZeroBytes";
            internal const string ExceptionCollectionElementsLessThan = "ExceptionCollectionElementsLessThan";
            internal const string ExceptionEmptyString = "ExceptionEmptyString";
            internal const string ExceptionExpectedType = "ExceptionExpectedType";
            internal const string ExceptionStatus = "ExceptionStatus";
            internal const string ExecuteVerb = "ExecuteVerb";
            internal const string ExecuteVerbDescription = "ExecuteVerbDescription";
            internal const string Failed = "Failed";
            internal const string FailedButContinue = "FailedButContinue";
            internal const string FileLoadError = "FileLoadError";
            internal const string FormNotFound = "FormNotFound";
            internal const string InfoPrefix = "InfoPrefix";
            internal const string InsertClickVerb = "InsertClickVerb";
            internal const string InsertClickVerbDescription = "InsertClickVerbDescription";
            internal const string InsertVerb = "InsertVerb";
            internal const string InsertVerbDescription = "InsertVerbDescription";
            internal const string NamePrefix = "NamePrefix";
            internal const string Passed = "Passed";
            internal const string PropertyIsEmpty = "PropertyIsEmpty";
            internal const string RunToActivityVerb = "RunToActivityVerb";
            internal const string StatusPrefix = "StatusPrefix";
            internal const string ValidateVerb = "ValidateVerb";
            internal const string ValidateVerbDescription = "ValidateVerbDescription";
            internal const string ValidationError = "ValidationError";


            /// <summary>
            /// Built once, when Keys is first used. The type argument makes it look for resources
            /// named after the full name of StringResources in that type's assembly, falling back
            /// from a specific culture to its parent and then to the neutral resources.
            /// </summary>
            private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(StringResources));

            /// <summary>
            /// Stays null until a caller sets Culture. It is read on every lookup, so a change
            /// takes effect on the next GetString call from any thread.
            /// </summary>
            private static System.Globalization.CultureInfo _culture = null;

            internal static System.Globalization.CultureInfo Culture
            {
                get
                {
                    return _culture;
                }
                set
                {
                    _culture = value;
                }
            }

            /// <summary>
            /// Returns whatever the manager finds for key under _culture, with culture fallback
            /// applied.
            /// </summary>
            internal static string GetString(string key)
            {
                return resourceManager.GetString(key, _culture);
            }

            /// <summary>
            /// Fetches the text first, then formats it with args. If the key yields null,
            /// string.Format throws ArgumentNullException. A placeholder whose index is at or
            /// beyond args.Length throws FormatException.
            /// </summary>
            internal static string GetString(string key, object[] args)
            {
                return string.Format(resourceManager.GetString(key, _culture), args);
            }

        }
    }
}
