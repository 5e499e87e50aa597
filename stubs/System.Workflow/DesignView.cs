// Stand-in for Windows Workflow Foundation 3 (System.Workflow.ComponentModel.Design): the WorkflowView,
// which shows a sequential workflow's steps top to bottom on the design surface, and the root designer
// of SequentialWorkflowActivity, which gives that view, adds steps from the toolbox and deletes them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace System.Workflow.ComponentModel.Design
{
	/// <summary>Paints the root designer and its steps; a click selects, the Delete key deletes.</summary>
	public class WorkflowView : UserControl, IServiceProvider
	{
		readonly IServiceProvider serviceProvider;
		readonly HScrollBar hScrollBar = new HScrollBar();
		readonly VScrollBar vScrollBar = new VScrollBar();

		public WorkflowView(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			BackColor = Color.White;
			DoubleBuffered = true;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			hScrollBar.Dock = DockStyle.Bottom;
			vScrollBar.Dock = DockStyle.Right;
			hScrollBar.Visible = vScrollBar.Visible = false;
			hScrollBar.Scroll += delegate { Invalidate(); };
			vScrollBar.Scroll += delegate { Invalidate(); };
			Controls.Add(vScrollBar);
			Controls.Add(hScrollBar);

			IComponentChangeService changes = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (changes != null)
			{
				changes.ComponentAdded += OnComponentAddedOrRemoved;
				changes.ComponentRemoved += OnComponentAddedOrRemoved;
				changes.ComponentChanged += OnComponentChanged;
			}
			ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selection != null)
				selection.SelectionChanged += OnSelectionChanged;
			Application.Idle += OnApplicationIdle;
		}

		public HScrollBar HScrollBar
		{
			get { return hScrollBar; }
		}

		public VScrollBar VScrollBar
		{
			get { return vScrollBar; }
		}

		/// <summary>The design surface's services.</summary>
		public new object GetService(Type serviceType)
		{
			return serviceProvider.GetService(serviceType);
		}

		/// <summary>Validates the view's controls (Mono's ContainerControl.Validate only prints that it is not implemented).</summary>
		public new bool Validate()
		{
			return ValidateChildren();
		}

		SequentialWorkflowRootDesigner RootDesigner
		{
			get
			{
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				return host != null && host.RootComponent != null ? host.GetDesigner(host.RootComponent) as SequentialWorkflowRootDesigner : null;
			}
		}

		Point ScrollOffset
		{
			get { return new Point(hScrollBar.Visible ? hScrollBar.Value : 0, vScrollBar.Visible ? vScrollBar.Value : 0); }
		}

		/// <summary>Lays the steps out for the current width and shows the scroll bars the content needs.</summary>
		void UpdateLayout()
		{
			SequentialWorkflowRootDesigner root = RootDesigner;
			if (root == null)
				return;
			Size content = root.LayoutSteps(ClientSize.Width - (vScrollBar.Visible ? vScrollBar.Width : 0));
			int width = ClientSize.Width - (vScrollBar.Visible ? vScrollBar.Width : 0);
			int height = ClientSize.Height - (hScrollBar.Visible ? hScrollBar.Height : 0);
			SetScrollBar(vScrollBar, content.Height, height);
			SetScrollBar(hScrollBar, content.Width, width);
		}

		static void SetScrollBar(ScrollBar bar, int content, int visible)
		{
			bool needed = visible > 0 && content > visible;
			if (needed)
			{
				bar.Maximum = content;
				bar.LargeChange = visible;
				bar.SmallChange = 20;
				bar.Value = Math.Min(bar.Value, content - visible);
			}
			bar.Visible = needed;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			SequentialWorkflowRootDesigner root = RootDesigner;
			if (root == null)
				return;
			UpdateLayout();
			AmbientTheme ambient = WorkflowTheme.CurrentTheme.AmbientTheme;
			Graphics graphics = e.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.TranslateTransform(-ScrollOffset.X, -ScrollOffset.Y);
			root.Paint(graphics, ambient);
			ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
			foreach (ActivityDesigner step in root.StepDesigners)
			{
				step.Paint(graphics, ambient);
				if (selection != null && selection.GetComponentSelected(step.Activity))
					using (Pen pen = new Pen(Color.Blue) { DashStyle = DashStyle.Dash })
						graphics.DrawRectangle(pen, Rectangle.Inflate(step.Bounds, 3, 3));
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateLayout();
		}

		/// <summary>Selects the step under the mouse, or the workflow when there is none.</summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			SequentialWorkflowRootDesigner root = RootDesigner;
			ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
			if (root == null || selection == null)
				return;
			Point point = new Point(e.X + ScrollOffset.X, e.Y + ScrollOffset.Y);
			object hit = root.Activity;
			foreach (ActivityDesigner step in root.StepDesigners)
				if (step.Bounds.Contains(point))
					hit = step.Activity;
			selection.SetSelectedComponents(new object[] { hit });
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (vScrollBar.Visible)
			{
				vScrollBar.Value = Math.Max(0, Math.Min(vScrollBar.Maximum - vScrollBar.LargeChange, vScrollBar.Value - e.Delta / 2));
				Invalidate();
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode != Keys.Delete)
				return;
			IMenuCommandService menu = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
			MenuCommand delete = menu != null ? menu.FindCommand(StandardCommands.Delete) : null;
			if (delete != null && delete.Enabled)
			{
				delete.Invoke();
				e.Handled = true;
			}
		}

		void OnComponentAddedOrRemoved(object sender, ComponentEventArgs e)
		{
			UpdateLayout();
			Invalidate();
		}

		void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			Invalidate();
		}

		void OnSelectionChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Glyphs change without a component change (a step that faulted in a run shows a stop glyph),
		/// so once the queued messages are handled the view repaints if any step's glyphs changed.
		/// </summary>
		void OnApplicationIdle(object sender, EventArgs e)
		{
			SequentialWorkflowRootDesigner root = RootDesigner;
			if (root == null)
				return;
			string glyphs = string.Join(",", root.StepDesigners.ConvertAll(step => step.GlyphCollection.Count.ToString()).ToArray());
			if (glyphs != shownGlyphs)
			{
				shownGlyphs = glyphs;
				Invalidate();
			}
		}
		string shownGlyphs;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Application.Idle -= OnApplicationIdle;
				IComponentChangeService changes = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changes != null)
				{
					changes.ComponentAdded -= OnComponentAddedOrRemoved;
					changes.ComponentRemoved -= OnComponentAddedOrRemoved;
					changes.ComponentChanged -= OnComponentChanged;
				}
				ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selection != null)
					selection.SelectionChanged -= OnSelectionChanged;
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The designer of a sequential workflow: its view shows the steps top to bottom between a start
	/// and an end mark; it adds the toolbox's steps and offers StandardCommands.Delete for the selected ones.
	/// </summary>
	public class SequentialWorkflowRootDesigner : ActivityDesigner, IRootDesigner, IToolboxUser
	{
		const int Margin = 20, Header = 30, Mark = 14, Gap = 30;

		WorkflowView view;
		MenuCommand deleteCommand;

		protected override void Initialize(Activity activity)
		{
			base.Initialize(activity);
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			MenuCommandService menu = new MenuCommandService(host);
			deleteCommand = new MenuCommand(OnDelete, StandardCommands.Delete);
			deleteCommand.Enabled = false;
			menu.AddCommand(deleteCommand);
			((IServiceContainer)host).AddService(typeof(IMenuCommandService), menu);
			ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
			selection.SelectionChanged += OnSelectionChanged;
		}

		CompositeActivity Workflow
		{
			get { return (CompositeActivity)Activity; }
		}

		/// <summary>The designers of the workflow's steps, in order.</summary>
		internal List<ActivityDesigner> StepDesigners
		{
			get
			{
				List<ActivityDesigner> designers = new List<ActivityDesigner>();
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host != null)
					foreach (Activity step in Workflow.Activities)
					{
						ActivityDesigner designer = host.GetDesigner(step) as ActivityDesigner;
						if (designer != null)
							designers.Add(designer);
					}
				return designers;
			}
		}

		/// <summary>Places each step at its MinimumSize under the previous one, centred in the width; returns the content's size.</summary>
		internal Size LayoutSteps(int width)
		{
			List<ActivityDesigner> steps = StepDesigners;
			int column = 200;
			foreach (ActivityDesigner step in steps)
				column = Math.Max(column, step.MinimumSize.Width);
			int frameWidth = column + 2 * Gap;
			int left = Math.Max(Margin, (width - frameWidth) / 2);
			int y = Margin + Header + Mark + Gap;
			if (steps.Count == 0)
				y += Gap;
			foreach (ActivityDesigner step in steps)
			{
				Size size = step.MinimumSize;
				step.Bounds = new Rectangle(left + (frameWidth - size.Width) / 2, y, size.Width, size.Height);
				y += size.Height + Gap;
			}
			Bounds = new Rectangle(left, Margin, frameWidth, y + Mark + Margin / 2 - Margin);
			return new Size(frameWidth + 2 * Margin, Bounds.Bottom + Margin);
		}

		/// <summary>Draws the frame, the workflow's name, the start and end marks and the arrows between steps.</summary>
		protected override void OnPaint(ActivityDesignerPaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			using (Pen frame = new Pen(e.DesignerTheme.BorderColor) { DashStyle = DashStyle.Dot })
				graphics.DrawRectangle(frame, Bounds.X, Bounds.Y, Bounds.Width - 1, Bounds.Height - 1);
			Font font = ShowSmartTag ? e.DesignerTheme.BoldFont : e.DesignerTheme.Font;
			graphics.DrawString(Activity.Name, font, e.DesignerTheme.ForegroundBrush, Bounds.X + 6, Bounds.Y + 6);

			int center = Bounds.X + Bounds.Width / 2;
			Rectangle start = new Rectangle(center - Mark / 2, Bounds.Y + Header, Mark, Mark);
			graphics.FillEllipse(Brushes.LimeGreen, start);
			int y = start.Bottom;
			List<ActivityDesigner> steps = StepDesigners;
			if (steps.Count == 0)
			{
				string hint = "Add activities from the Activities tab";
				SizeF size = graphics.MeasureString(hint, e.DesignerTheme.Font);
				RectangleF box = new RectangleF(center - size.Width / 2, y + Gap - size.Height / 2, size.Width, size.Height);
				graphics.DrawLine(e.DesignerTheme.BorderPen, center, y, center, box.Top);
				graphics.FillRectangle(Brushes.White, box);
				graphics.DrawString(hint, e.DesignerTheme.Font, Brushes.Gray, box);
				y = (int)box.Bottom;
			}
			foreach (ActivityDesigner step in steps)
			{
				DrawArrow(graphics, e.DesignerTheme.BorderPen, center, y, step.Bounds.Top);
				y = step.Bounds.Bottom;
			}
			Rectangle end = new Rectangle(center - Mark / 2, Bounds.Bottom - Margin / 2 - Mark, Mark, Mark);
			DrawArrow(graphics, e.DesignerTheme.BorderPen, center, y, end.Top);
			graphics.FillEllipse(Brushes.IndianRed, end);
		}

		static void DrawArrow(Graphics graphics, Pen pen, int x, int top, int bottom)
		{
			graphics.DrawLine(pen, x, top, x, bottom);
			using (Brush brush = new SolidBrush(pen.Color))
				graphics.FillPolygon(brush, new Point[] { new Point(x - 4, bottom - 6), new Point(x + 4, bottom - 6), new Point(x, bottom) });
		}

		void OnSelectionChanged(object sender, EventArgs e)
		{
			deleteCommand.Enabled = SelectedSteps().Count > 0;
		}

		List<Activity> SelectedSteps()
		{
			List<Activity> steps = new List<Activity>();
			ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
			if (selection != null)
				foreach (object selected in selection.GetSelectedComponents())
				{
					Activity step = selected as Activity;
					if (step != null && step != Activity && step.Parent != null)
						steps.Add(step);
				}
			return steps;
		}

		/// <summary>StandardCommands.Delete: removes the selected steps from the workflow and the host, then selects the workflow.</summary>
		void OnDelete(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
			foreach (Activity step in SelectedSteps())
			{
				step.Parent.Activities.Remove(step);
				host.DestroyComponent(step);
			}
			selection.SetSelectedComponents(new object[] { Activity });
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ISelectionService selection = GetService(typeof(ISelectionService)) as ISelectionService;
				if (selection != null)
					selection.SelectionChanged -= OnSelectionChanged;
			}
			base.Dispose(disposing);
		}

		#region IRootDesigner

		ViewTechnology[] IRootDesigner.SupportedTechnologies
		{
			get { return new ViewTechnology[] { ViewTechnology.Default }; }
		}

		/// <summary>The WorkflowView on the design surface's services, made once.</summary>
		object IRootDesigner.GetView(ViewTechnology technology)
		{
			if (technology != ViewTechnology.Default)
				throw new ArgumentException("Only ViewTechnology.Default is supported.", "technology");
			if (view == null)
			{
				IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
				view = new WorkflowView(host);
				((IServiceContainer)host).AddService(typeof(WorkflowView), view);
			}
			return view;
		}

		#endregion

		#region IToolboxUser

		bool IToolboxUser.GetToolSupported(ToolboxItem tool)
		{
			return true;
		}

		/// <summary>Creates the tool's steps, names each after its type, appends it to the workflow and adds it to the host.</summary>
		void IToolboxUser.ToolPicked(ToolboxItem tool)
		{
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			IComponent[] components = tool.CreateComponents(host);
			Activity added = null;
			foreach (IComponent component in components ?? new IComponent[0])
			{
				Activity step = component as Activity;
				if (step == null)
					continue;
				step.Name = UniqueName(host, step.GetType());
				Workflow.Activities.Add(step);
				host.Container.Add(step, step.Name);
				added = step;
			}
			if (added != null)
				((ISelectionService)GetService(typeof(ISelectionService))).SetSelectedComponents(new object[] { added });
		}

		/// <summary>The type's name with a lower-case first letter and the first free number: snapshotActivity1, ...</summary>
		static string UniqueName(IDesignerHost host, Type type)
		{
			string prefix = char.ToLowerInvariant(type.Name[0]) + type.Name.Substring(1);
			int number = 1;
			while (host.Container.Components[prefix + number] != null)
				number++;
			return prefix + number;
		}

		#endregion
	}
}
