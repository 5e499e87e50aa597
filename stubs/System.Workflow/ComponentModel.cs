// Stand-in for Windows Workflow Foundation 3 (System.Workflow.ComponentModel): activities as components
// whose dependency property values live per instance, composite activities holding children, and the
// execution status and context that an activity's Execute and HandleFault see.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace System.Workflow.ComponentModel
{
	[Flags]
	public enum DependencyPropertyOptions
	{
		Metadata = 8
	}

	public class PropertyMetadata
	{
		public PropertyMetadata(DependencyPropertyOptions options) { }
	}

	/// <summary>A property whose values are stored by each DependencyObject, not by the class.</summary>
	public sealed class DependencyProperty
	{
		DependencyProperty(string name, Type propertyType)
		{
			Name = name;
			PropertyType = propertyType;
		}

		public string Name { get; private set; }
		public Type PropertyType { get; private set; }

		/// <summary>The value an unset property reads as: the type's default.</summary>
		internal object DefaultValue
		{
			get { return PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null; }
		}

		public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
		{
			return new DependencyProperty(name, propertyType);
		}
	}

	public abstract class DependencyObject : IComponent, IDisposable
	{
		readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
		ISite site;

		public object GetValue(DependencyProperty dependencyProperty)
		{
			object value;
			lock (values)
				if (values.TryGetValue(dependencyProperty, out value))
					return value;
			return dependencyProperty.DefaultValue;
		}

		public void SetValue(DependencyProperty dependencyProperty, object value)
		{
			if (value != null && !dependencyProperty.PropertyType.IsInstanceOfType(value))
				throw new ArgumentException(string.Format("Value of type {0} does not fit property {1} of type {2}.", value.GetType(), dependencyProperty.Name, dependencyProperty.PropertyType));
			lock (values)
				values[dependencyProperty] = value;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISite Site
		{
			get { return site; }
			set { site = value; }
		}

		public event EventHandler Disposed;

		public void Dispose()
		{
			if (Disposed != null)
				Disposed(this, EventArgs.Empty);
		}
	}

	public enum ActivityExecutionStatus
	{
		Executing,
		Canceling,
		Closed,
		Faulting
	}

	/// <summary>What the runtime hands an activity while it runs it.</summary>
	public sealed class ActivityExecutionContext : IServiceProvider
	{
		internal ActivityExecutionContext()
		{
		}

		public object GetService(Type serviceType)
		{
			return null;
		}
	}

	public class Activity : DependencyObject
	{
		public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(Activity), new PropertyMetadata(DependencyPropertyOptions.Metadata));
		public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(Activity), new PropertyMetadata(DependencyPropertyOptions.Metadata));

		public Activity()
		{
		}

		/// <summary>Written as x:Name in XOML.</summary>
		[ParenthesizePropertyName(true), MergableProperty(false)]
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string QualifiedName
		{
			get { return Name; }
		}

		public string Description
		{
			get { return (string)GetValue(DescriptionProperty); }
			set { SetValue(DescriptionProperty, value); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CompositeActivity Parent
		{
			get { return parent; }
		}
		internal CompositeActivity parent;

		/// <summary>Runs the activity; Closed lets the workflow go on, Canceling ends the run there.</summary>
		protected internal virtual ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
		{
			return ActivityExecutionStatus.Closed;
		}

		/// <summary>Called by the runtime when Execute threw.</summary>
		protected internal virtual ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception exception)
		{
			return ActivityExecutionStatus.Closed;
		}

		public override string ToString()
		{
			return Name + " [" + GetType().FullName + "]";
		}
	}

	public class CompositeActivity : Activity
	{
		public CompositeActivity()
		{
			activities = new ActivityCollection(this);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ActivityCollection Activities
		{
			get { return activities; }
		}
		readonly ActivityCollection activities;
	}

	/// <summary>A composite's children, in order; adding one makes the composite its Parent.</summary>
	public sealed class ActivityCollection : Collection<Activity>
	{
		readonly CompositeActivity owner;

		public ActivityCollection(Activity owner)
		{
			this.owner = owner as CompositeActivity;
		}

		protected override void InsertItem(int index, Activity item)
		{
			base.InsertItem(index, item);
			item.parent = owner;
		}

		protected override void RemoveItem(int index)
		{
			this[index].parent = null;
			base.RemoveItem(index);
		}
	}
}
