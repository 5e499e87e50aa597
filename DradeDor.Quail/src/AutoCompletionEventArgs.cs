/*
 * Holds the data for an auto-completion event: the prefix to complete is set at construction, and
 * the candidate values are a separate read-write property.
 */
using System;
using System.Collections;

namespace DradeDor.Quail
{
    /// <summary>
    /// 自动补全事件的参数
    /// </summary>
    public class AutoCompletionEventArgs : EventArgs
    {
        #region Fields (2) 

        /// <summary>
        /// Stays null until something assigns AutoCompleteValues, because the constructor sets only
        /// the prefix.
        /// </summary>
        ICollection autoCompleteValues;
        string prefix;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// 初始化<see cref="AutoCompletionEventArgs"/>的实例
        /// </summary>
        /// <param name="prefix">要自动补全的前缀</param>
        public AutoCompletionEventArgs(string prefix)
        {
            this.prefix = prefix;
        }

        #endregion Constructors 

        #region Properties (2) 

        public ICollection AutoCompleteValues
        {
            get { return autoCompleteValues; }
            set { autoCompleteValues = value; }
        }

        /// <summary>
        /// Settable as well, so the prefix can be replaced after the event object is created.
        /// </summary>
        public string Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }

        #endregion Properties 
    }
}
