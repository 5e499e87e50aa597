/*
 * Draws a stop image in the bottom-left corner of an activity designer and reports a slightly
 * larger area around it as the glyph's bounds, which can be activated.
 */
using System.Workflow.ComponentModel.Design;
using System.Drawing;

namespace DradeDor.Quail
{
    internal class BreakDesignerGlyph : DesignerGlyph
    {
        #region Fields (1) 

        /// <summary>
        /// Loaded once per glyph instance and reused on every paint of that instance.
        /// </summary>
        Image image = Properties.Resources.stop;

        #endregion Fields 

        #region Constructors (1) 

        public BreakDesignerGlyph()
            : base()
        {
        }

        #endregion Constructors 

        #region Properties (1) 

        public override bool CanBeActivated
        {
            get
            {
                return true;
            }
        }

        #endregion Properties 

        #region Methods (2) 

        // Public Methods (1) 

        public override Rectangle GetBounds(ActivityDesigner designer, bool activated)
        {
            ArgumentValidation.CheckForNullReference(designer, "designer");

            // With inset 2 the bounds are a 20x20 square sitting flush with the designer's bottom
            // edge: for designer bounds with Left 10 and Bottom 100 this gives Left 12, Top 80,
            // width 20 and height 20.
            int inset = 2;
            return new Rectangle(designer.Bounds.Left + inset,
                designer.Bounds.Bottom - 16 - inset - inset,
                16 + inset + inset,
                16 + inset + inset);
        }

        // Protected Methods (1) 

        protected override void OnPaint(Graphics graphics, bool activated,
            AmbientTheme ambientTheme, ActivityDesigner designer)
        {
            ArgumentValidation.CheckForNullReference(graphics, "graphics");
            ArgumentValidation.CheckForNullReference(designer, "designer");

            // With inset 4 the image's top-left corner is (Left+4, Bottom-20), which leaves 2
            // pixels on each side inside the 20-pixel-wide bounds and 4 pixels below it.
            int inset = 4;
            graphics.DrawImage(image, designer.Bounds.Left + inset, designer.Bounds.Bottom - 16 - inset);
        }

        #endregion Methods 
    }
}
