/*
 * Holds one snapshot condition: a control property compared with an expected string by an
 * operator. A designer colour theme is defined alongside it.
 */
using System;
using System.Drawing;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Design;
using System.Windows.Forms;
using System.Workflow.Activities.Rules;

namespace DradeDor.Quail {
	[Serializable]
	public class SnapshotCondition {
		string controlName;
		string propertyName;
		string _value;
		/// <summary>
		/// The operator is kept as text and defaults to "=".
		/// </summary>
		string conditionType = "=";
		/// <summary>
		/// Both check states start as Indeterminate. XmlIgnore below keeps them out of XML, so a
		/// condition loaded that way starts unchecked again. Binary serialization through
		/// [Serializable] still keeps them.
		/// </summary>
		CheckState valid = CheckState.Indeterminate;
		CheckState matched = CheckState.Indeterminate;

		public string ControlName {
			get {
				return controlName;
			}
			set {
				controlName = value;
			}
		}

		public string PropertyName {
			get {
				return propertyName;
			}
			set {
				propertyName = value;
			}
		}

		public string Value {
			get {
				return _value;
			}
			set {
				_value = value;
			}
		}

		public string ConditionType {
			get {
				return conditionType;
			}
			set {
				conditionType = value;
			}
		}
		[System.Xml.Serialization.XmlIgnore]
		public CheckState Valid {
			get {
				return valid;
			}
			set {
				valid = value;
			}
		}
		[System.Xml.Serialization.XmlIgnore]
		public CheckState Matched {
			get {
				return matched;
			}
			set {
				matched = value;
			}
		}

		/// <summary>
		/// Joins the parts without quoting, for example "textBox1.Text = hello"; a null part shows
		/// as empty text.
		/// </summary>
		public override string ToString() {
			return ControlName + "." + PropertyName + " " + ConditionType + " " + Value;
		}
	}

	internal sealed class SimpleSnapshotActivityDesignerTheme : ActivityDesignerTheme {
		public SimpleSnapshotActivityDesignerTheme(WorkflowTheme theme)
			: base(theme) {
				BackColorStart = System.Drawing.Color.CadetBlue;
				BackColorEnd = System.Drawing.Color.AliceBlue;
		}
	}
}
