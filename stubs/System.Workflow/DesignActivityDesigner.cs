// Stand-in for Windows Workflow Foundation 3 (System.Workflow.ComponentModel.Design): the designer that
// the design surface makes for each activity from its [Designer] attribute, with its verbs and glyphs,
// the toolbox item that creates activities, and the base of a workflow's designer loader.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace System.Workflow.ComponentModel.Design
{
	/// <summary>Shows one activity in the WorkflowView: its bounds, image, text, verbs and glyphs.</summary>
	public class ActivityDesigner : IDesigner
	{
		Activity activity;
		string text;

		public Activity Activity
		{
			get { return activity; }
		}

		public Image Image { get; protected set; }

		public virtual string Text
		{
			get { return text ?? (activity != null ? activity.Name : null); }
			protected set { text = value; }
		}

		/// <summary>Set by the WorkflowView when it lays the workflow out.</summary>
		public Rectangle Bounds { get; internal set; }

		public virtual Size MinimumSize
		{
			get { return new Size(90, 50); }
		}

		protected virtual bool EnableVisualResizing
		{
			get { return false; }
		}

		protected virtual Rectangle ImageRectangle
		{
			get { return Image == null ? Rectangle.Empty : new Rectangle(Bounds.Left + 5, Bounds.Top + 5, Image.Width, Image.Height); }
		}

		/// <summary>True while the activity is the primary selection.</summary>
		protected virtual bool ShowSmartTag
		{
			get
			{
				ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
				return selection != null && activity != null && selection.PrimarySelection == activity;
			}
		}

		/// <summary>A new collection on each call, so subclasses add their own verbs to it.</summary>
		protected virtual ActivityDesignerVerbCollection Verbs
		{
			get { return new ActivityDesignerVerbCollection(); }
		}

		/// <summary>A new collection on each call, so subclasses add their own glyphs to it.</summary>
		protected virtual ActivityDesignerGlyphCollection Glyphs
		{
			get { return new ActivityDesignerGlyphCollection(); }
		}

		internal ActivityDesignerGlyphCollection GlyphCollection
		{
			get { return Glyphs; }
		}

		public WorkflowView ParentView
		{
			get { return GetService(typeof(WorkflowView)) as WorkflowView; }
		}

		public ActivityDesignerTheme DesignerTheme
		{
			get { return WorkflowTheme.CurrentTheme.GetDesignerTheme(this); }
		}

		/// <summary>Runs each verb's status handler so that its Enabled is current.</summary>
		protected void RefreshDesignerVerbs()
		{
			foreach (DesignerVerb verb in Verbs)
				if (verb is ActivityDesignerVerb)
					((ActivityDesignerVerb)verb).UpdateStatus();
		}

		/// <summary>Repaints the designer, whose text and glyphs follow the activity.</summary>
		protected void RefreshDesignerActions()
		{
			WorkflowView view = ParentView;
			if (view != null)
				view.Invalidate();
		}

		protected virtual void Initialize(Activity activity)
		{
		}

		protected object GetService(Type serviceType)
		{
			return activity != null && activity.Site != null ? activity.Site.GetService(serviceType) : null;
		}

		/// <summary>Draws the theme's background and border, the image and the text.</summary>
		protected virtual void OnPaint(ActivityDesignerPaintEventArgs e)
		{
			ActivityDesignerPaint.DrawDesignerBackground(e.Graphics, this);
			if (Image != null)
				ActivityDesignerPaint.DrawImage(e.Graphics, Image, ImageRectangle, DesignerContentAlignment.Fill);
			using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
				e.Graphics.DrawString(Text, e.DesignerTheme.Font, e.DesignerTheme.ForegroundBrush, Bounds, format);
		}

		/// <summary>Paints the designer through OnPaint, then its glyphs.</summary>
		internal void Paint(Graphics graphics, AmbientTheme ambientTheme)
		{
			OnPaint(new ActivityDesignerPaintEventArgs(graphics, DesignerTheme, ambientTheme));
			foreach (DesignerGlyph glyph in Glyphs)
				glyph.Draw(graphics, false, ambientTheme, this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		#region IDesigner

		IComponent IDesigner.Component
		{
			get { return activity; }
		}

		DesignerVerbCollection IDesigner.Verbs
		{
			get { return Verbs; }
		}

		void IDesigner.DoDefaultAction()
		{
		}

		void IDesigner.Initialize(IComponent component)
		{
			activity = (Activity)component;
			Initialize(activity);
		}

		void IDisposable.Dispose()
		{
			Dispose(true);
		}

		#endregion
	}

	public enum DesignerVerbGroup
	{
		Edit,
		Actions
	}

	/// <summary>A designer's command; its status handler, called with the verb as sender, sets Enabled.</summary>
	public class ActivityDesignerVerb : DesignerVerb
	{
		readonly EventHandler statusHandler;

		public ActivityDesignerVerb(ActivityDesigner designer, DesignerVerbGroup verbGroup, string text, EventHandler invokeHandler)
			: this(designer, verbGroup, text, invokeHandler, null)
		{
		}

		public ActivityDesignerVerb(ActivityDesigner designer, DesignerVerbGroup verbGroup, string text, EventHandler invokeHandler, EventHandler statusHandler)
			: base(text, invokeHandler)
		{
			this.statusHandler = statusHandler;
		}

		internal void UpdateStatus()
		{
			if (statusHandler != null)
				statusHandler(this, EventArgs.Empty);
		}
	}

	public sealed class ActivityDesignerVerbCollection : DesignerVerbCollection
	{
	}

	/// <summary>A mark painted over a designer after the designer itself.</summary>
	public abstract class DesignerGlyph
	{
		public virtual bool CanBeActivated
		{
			get { return false; }
		}

		public virtual Rectangle GetBounds(ActivityDesigner designer, bool activated)
		{
			return designer.Bounds;
		}

		protected abstract void OnPaint(Graphics graphics, bool activated, AmbientTheme ambientTheme, ActivityDesigner designer);

		internal void Draw(Graphics graphics, bool activated, AmbientTheme ambientTheme, ActivityDesigner designer)
		{
			OnPaint(graphics, activated, ambientTheme, designer);
		}
	}

	public sealed class ActivityDesignerGlyphCollection : List<DesignerGlyph>
	{
	}

	/// <summary>A toolbox entry for an activity; subclasses create the activity in CreateComponentsCore.</summary>
	[Serializable]
	public class ActivityToolboxItem : ToolboxItem
	{
		public ActivityToolboxItem()
		{
		}
	}

	/// <summary>The base of a workflow's designer loader; the loader puts the workflow on the host.</summary>
	public abstract class WorkflowDesignerLoader : BasicDesignerLoader
	{
	}
}
