// Stand-in for Windows Workflow Foundation 3 (System.Workflow.ComponentModel.Design): themes and painting.
// A designer paints with the theme named by its class's ActivityDesignerThemeAttribute, made once per
// designer class by the current WorkflowTheme.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Workflow.ComponentModel.Design
{
	/// <summary>
	/// Only AntiAliased exists in this stub; WF's TextQuality also defines Aliased.
	/// </summary>
	public enum TextQuality
	{
		AntiAliased
	}

	/// <summary>What all designers share: the text quality and the font.</summary>
	public class AmbientTheme
	{
		public AmbientTheme()
		{
			TextQuality = TextQuality.AntiAliased;
			Font = new Font(FontFamily.GenericSansSerif, 8.25f);
		}

		public TextQuality TextQuality { get; set; }
		public Font Font { get; set; }
	}

	public class WorkflowTheme
	{
		static WorkflowTheme currentTheme = new WorkflowTheme();
		readonly Dictionary<Type, ActivityDesignerTheme> designerThemes = new Dictionary<Type, ActivityDesignerTheme>();

		public WorkflowTheme()
		{
			AmbientTheme = new AmbientTheme();
		}

		public static WorkflowTheme CurrentTheme
		{
			get { return currentTheme; }
		}

		public bool ReadOnly { get; set; }

		public AmbientTheme AmbientTheme { get; private set; }

		/// <summary>The theme of the designer's class, made from its ActivityDesignerThemeAttribute.</summary>
		public ActivityDesignerTheme GetDesignerTheme(ActivityDesigner designer)
		{
			Type designerType = designer.GetType();
			ActivityDesignerTheme theme;
			if (!designerThemes.TryGetValue(designerType, out theme))
			{
				object[] attributes = designerType.GetCustomAttributes(typeof(ActivityDesignerThemeAttribute), true);
				Type themeType = attributes.Length > 0 ? ((ActivityDesignerThemeAttribute)attributes[0]).DesignerThemeType : typeof(ActivityDesignerTheme);
				theme = (ActivityDesignerTheme)Activator.CreateInstance(themeType, this);
				designerThemes[designerType] = theme;
			}
			return theme;
		}
	}

	public class ActivityDesignerTheme
	{
		readonly WorkflowTheme workflowTheme;

		public ActivityDesignerTheme(WorkflowTheme theme)
		{
			workflowTheme = theme;
			BackColorStart = Color.White;
			BackColorEnd = Color.White;
			BorderColor = Color.FromArgb(0x73, 0x79, 0xA5);
		}

		public Color BackColorStart { get; set; }
		public Color BackColorEnd { get; set; }

		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; borderPen = null; }
		}
		Color borderColor;

		public Font Font
		{
			get { return workflowTheme.AmbientTheme.Font; }
		}

		public Font BoldFont
		{
			get { return boldFont ?? (boldFont = new Font(Font, FontStyle.Bold)); }
		}
		Font boldFont;

		/// <summary>
		/// Always a black brush here, as this stub's theme has no ForeColor; WF's
		/// ActivityDesignerTheme makes this brush from its settable ForeColor.
		/// </summary>
		public Brush ForegroundBrush
		{
			get { return foregroundBrush ?? (foregroundBrush = new SolidBrush(Color.Black)); }
		}
		Brush foregroundBrush;

		public Pen BorderPen
		{
			get { return borderPen ?? (borderPen = new Pen(borderColor)); }
		}
		Pen borderPen;
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public sealed class ActivityDesignerThemeAttribute : Attribute
	{
		public ActivityDesignerThemeAttribute(Type designerThemeType)
		{
			DesignerThemeType = designerThemeType;
		}

		public Type DesignerThemeType { get; private set; }
	}

	[Flags]
	public enum DesignerContentAlignment
	{
		/// <summary>
		/// Fill is the only member here; WF's DesignerContentAlignment also defines Left, Top,
		/// Right, Bottom, Center and combinations of them.
		/// </summary>
		Fill = 32
	}

	public class ActivityDesignerPaintEventArgs : EventArgs
	{
		public ActivityDesignerPaintEventArgs(Graphics graphics, ActivityDesignerTheme designerTheme, AmbientTheme ambientTheme)
		{
			Graphics = graphics;
			DesignerTheme = designerTheme;
			AmbientTheme = ambientTheme;
		}

		public Graphics Graphics { get; private set; }
		public ActivityDesignerTheme DesignerTheme { get; private set; }
		public AmbientTheme AmbientTheme { get; private set; }
	}

	public static class ActivityDesignerPaint
	{
		/// <summary>Draws the image stretched over the rectangle (Fill).</summary>
		public static void DrawImage(Graphics graphics, Image image, Rectangle destination, DesignerContentAlignment alignment)
		{
			// The alignment argument is ignored, so the image is always stretched over
			// destination; WF's DrawImage places it by that alignment.
			graphics.DrawImage(image, destination);
		}

		/// <summary>Fills the designer's bounds with its theme's gradient and draws the border.</summary>
		internal static void DrawDesignerBackground(Graphics graphics, ActivityDesigner designer)
		{
			ActivityDesignerTheme theme = designer.DesignerTheme;
			Rectangle bounds = designer.Bounds;
			using (Brush brush = new LinearGradientBrush(bounds, theme.BackColorStart, theme.BackColorEnd, LinearGradientMode.Vertical))
				graphics.FillRectangle(brush, bounds);
			graphics.DrawRectangle(theme.BorderPen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		}
	}
}
