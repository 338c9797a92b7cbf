/*
 * A panel whose background is a skin bitmap and whose skinned child controls draw their
 * backgrounds from it. At run time, each resize or change to the normal bitmap or stretch settings
 * disposes and rebuilds the four Full bitmaps through SkinUtility.GetSkinBitmap and shows the
 * normal one. It then moves and stretches ISkinElement children from their saved initial layout.
 * In the designer it instead shows the normal bitmap unscaled, with red guides at the stretch
 * positions.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Prilevo.Windows.UI.Skin
{
    public class SkinPanel : Panel, ISkinContainer
    {
        #region Public Properties

        /// <summary>
        /// Setting this rebuilds the background and then has each skinned child refresh its image.
        /// When set to null, the background is cleared and children are left as they are.
        /// </summary>
        [Category("Skin")]
        public Bitmap NormalBackgroundBitmap
        {
            get { return normalBackgroundBitmap; }
            set 
            { 
                normalBackgroundBitmap = value;
                OnResize();
                ResumeSkinLayout();
            }
        }
        private Bitmap normalBackgroundBitmap;

        /// <summary>
        /// Unlike the normal bitmap, setting this or the selected or disabled bitmap rebuilds
        /// nothing; the value is used at the next rebuild, and while it is null the normal one
        /// stands in.
        /// </summary>
        [Category("Skin")]
        public Bitmap HighlightBackgroundBitmap
        {
            get { return highlightBackgroundBitmap; }
            set { highlightBackgroundBitmap = value; }
        }
        private Bitmap highlightBackgroundBitmap;

        [Category("Skin")]
        public Bitmap SelectedBackgroundBitmap
        {
            get { return selectedBackgroundBitmap; }
            set { selectedBackgroundBitmap = value; }
        }
        private Bitmap selectedBackgroundBitmap;

        [Category("Skin")]
        public Bitmap DisableBackgroundBitmap
        {
            get { return disableBackgroundBitmap; }
            set { disableBackgroundBitmap = value; }
        }
        private Bitmap disableBackgroundBitmap;


        /// <summary>
        /// Built by OnResize at run time and read by children through ISkinContainer; hidden from
        /// the property grid and settable only inside this class.
        /// </summary>
        [Browsable(false)]
        public Bitmap FullNormalBackgroundBitmap
        {
            get { return fullNormalBackgroundBitmap; }
            private set { fullNormalBackgroundBitmap = value; }
        }
        private Bitmap fullNormalBackgroundBitmap;

        [Browsable(false)]
        public Bitmap FullHighlightBackgroundBitmap
        {
            get { return fullHighlightBackgroundBitmap; }
            private set { fullHighlightBackgroundBitmap = value; }
        }
        private Bitmap fullHighlightBackgroundBitmap;

        [Browsable(false)]
        public Bitmap FullSelectedBackgroundBitmap
        {
            get { return fullSelectedBackgroundBitmap; }
            private set { fullSelectedBackgroundBitmap = value; }
        }
        private Bitmap fullSelectedBackgroundBitmap;

        [Browsable(false)]
        public Bitmap FullDisableBackgroundBitmap
        {
            get { return fullDisableBackgroundBitmap; }
            private set { fullDisableBackgroundBitmap = value; }
        }
        private Bitmap fullDisableBackgroundBitmap;
        
        /// <summary>
        /// Turns stretching on; each of the three stretch settings rebuilds the layout when set.
        /// </summary>
        [Category("Skin")]
        public bool SkinResizable
        {
            get { return skinResizable; }
            set 
            { 
                skinResizable = value;
                OnResize();
            }
        }
        private bool skinResizable;
        
        /// <summary>
        /// X coordinate in the normal bitmap where extra width is inserted: children to its right
        /// move, and children across it widen.
        /// </summary>
        [Category("Skin")]
        public int XResizePosition
        {
            get { return xResizePosition; }
            set 
            {
                xResizePosition = value;
                OnResize();
            }
        }
        private int xResizePosition;
        
        /// <summary>
        /// Same as XResizePosition, for the vertical axis.
        /// </summary>
        [Category("Skin")]
        public int YResizePosition
        {
            get { return yResizePosition; }
            set 
            { 
                yResizePosition = value;
                OnResize();
            }
        }
        private int yResizePosition;

        #endregion

        #region Event Handling

        /// <summary>
        /// Rebuilds the background and child layout for the current size; a zero width or height
        /// does nothing and keeps the previous images.
        /// </summary>
        private void OnResize()
        {
            if ((Width > 0) && (Height > 0))
            {
                // Resize background image
                if (NormalBackgroundBitmap == null)
                {
                    BackgroundImage = null;
                }
                else if (DesignMode)
                {
                    // The designer canvas matches the panel size, but the bitmap is copied one to
                    // one at the top left, so it is never stretched and nothing is drawn beyond
                    // it.
                    Bitmap resizeImage = new Bitmap(Width, Height, NormalBackgroundBitmap.PixelFormat);
                    Graphics g = Graphics.FromImage(resizeImage);
                    g.DrawImage(NormalBackgroundBitmap,
                        new Rectangle(0, 0, NormalBackgroundBitmap.Width, NormalBackgroundBitmap.Height),
                        new Rectangle(0, 0, NormalBackgroundBitmap.Width, NormalBackgroundBitmap.Height),
                        GraphicsUnit.Pixel);
                    // Red guides mark the stretch lines and are drawn only if they fall inside the
                    // bitmap: with a 200-pixel-wide bitmap, XResizePosition 150 gets a line at
                    // x=150, and 250 gets none.
                    if (SkinResizable)
                    {
                        if (NormalBackgroundBitmap.Width > XResizePosition)
                        {
                            g.DrawLine(Pens.Red, XResizePosition, 0, XResizePosition, Height);
                        }
                        if (NormalBackgroundBitmap.Height > YResizePosition)
                        {
                            g.DrawLine(Pens.Red, 0, YResizePosition, Width, YResizePosition);
                        }
                    }
                    g.Dispose();

                    // The previous design-time canvas is released before it is replaced.
                    if (BackgroundImage != null)
                        BackgroundImage.Dispose();
                    BackgroundImage = resizeImage;
                }
                else
                {
                    // Old Full bitmaps are disposed before new ones are made, so a rebuild doesn't
                    // leave the previous set holding memory.
                    DisposeBitmaps();

                    FullNormalBackgroundBitmap = SkinUtility.GetSkinBitmap(this, SkinBitmapType.Normal);
                    BackgroundImage = FullNormalBackgroundBitmap;

                    // A missing state bitmap makes its Full bitmap the same object as the normal
                    // one, not a copy.
                    if (HighlightBackgroundBitmap != null)
                    {
                        FullHighlightBackgroundBitmap = SkinUtility.GetSkinBitmap(this, SkinBitmapType.Hightlight);
                    }
                    else
                    {
                        FullHighlightBackgroundBitmap = FullNormalBackgroundBitmap;
                    }

                    if (SelectedBackgroundBitmap != null)
                    {
                        FullSelectedBackgroundBitmap = SkinUtility.GetSkinBitmap(this, SkinBitmapType.Selected);
                    }
                    else
                    {
                        FullSelectedBackgroundBitmap = FullNormalBackgroundBitmap;
                    }

                    if (DisableBackgroundBitmap != null)
                    {
                        FullDisableBackgroundBitmap = SkinUtility.GetSkinBitmap(this, SkinBitmapType.Disable);
                    }
                    else
                    {
                        FullDisableBackgroundBitmap = FullNormalBackgroundBitmap;
                    }
                }
                // Don't let the back ground image tile across the surface
                BackgroundImageLayout = ImageLayout.None;

                // Resize skin elements
                if (!DesignMode)
                {
                    // Children are placed only after the Full bitmaps are rebuilt, because moving
                    // or resizing a SkinButton makes it fetch its bitmap from this panel.
                    foreach (Control control in Controls)
                    {
                        if (control is ISkinElement)
                        {
                            ResizeSkinElement(control);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts a child back at its InitialLocation and InitialSize, then, if stretching is on,
        /// hands out the panel's size beyond the bitmap. Example: bitmap 300 wide, panel 400,
        /// XResizePosition 200: a child at x=250 moves to 350, a child at x=100 and 150 wide
        /// (ending at 250) grows to 250 wide, and a child exactly at x=200 is left alone. A panel
        /// no larger than the bitmap keeps the initial layout.
        /// </summary>
        private void ResizeSkinElement(Control control)
        {
            if ((NormalBackgroundBitmap != null) && (control is ISkinElement) && (!DesignMode))
            {
                ISkinElement element = (control as ISkinElement);
                // Restoring first stops shifts from adding up over repeated resizes. These setters
                // fire the child's move and resize handlers, which don't save back to
                // InitialLocation or InitialSize outside the designer.
                control.Location = element.InitialLocation;
                control.Size = element.InitialSize;
                if (SkinResizable)
                {
                    // Resizing X
                    if (Width > NormalBackgroundBitmap.Width)
                    {
                        if (control.Location.X > XResizePosition)
                        {
                            control.Location = new Point(control.Location.X + Width - NormalBackgroundBitmap.Width, control.Location.Y);
                        }
                        else if ((control.Location.X < XResizePosition) && (control.Location.X + control.Size.Width > XResizePosition))
                        {
                            control.Size = new Size(control.Size.Width + Width - NormalBackgroundBitmap.Width, control.Size.Height);
                        }
                    }
                    // Resizing Y
                    if (Height > NormalBackgroundBitmap.Height)
                    {
                        if (control.Location.Y > YResizePosition)
                        {
                            control.Location = new Point(control.Location.X, control.Location.Y + Height - NormalBackgroundBitmap.Height);
                        }
                        else if ((control.Location.Y < YResizePosition) && (control.Location.Y + control.Size.Height > YResizePosition))
                        {
                            control.Size = new Size(control.Width, control.Size.Height + Height - NormalBackgroundBitmap.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The rebuild runs before base, so Resize handlers see the new background and child
        /// layout.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            OnResize();
            base.OnResize(e);
        }

        /// <summary>
        /// Runs only at run time with a normal bitmap set; each ISkinElement child refreshes from
        /// this panel's current bitmaps.
        /// </summary>
        private void ResumeSkinLayout()
        {
            if ((NormalBackgroundBitmap != null) && (!DesignMode))
            {
                foreach (Control control in Controls)
                {
                    if (control is ISkinElement)
                    {
                        ISkinElement element = (control as ISkinElement);
                        element.ResumeSkinLayout();
                    }
                }
            }
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Disposes the four Full bitmaps without clearing the fields; OnResize assigns all four
        /// again right after calling it.
        /// </summary>
        private void DisposeBitmaps()
        {
            if (FullNormalBackgroundBitmap != null)
            {
                FullNormalBackgroundBitmap.Dispose();
            }
            if (FullSelectedBackgroundBitmap != null)
            {
                FullSelectedBackgroundBitmap.Dispose();
            }
            if (FullDisableBackgroundBitmap != null)
            {
                FullDisableBackgroundBitmap.Dispose();
            }
            if (FullHighlightBackgroundBitmap != null)
            {
                FullHighlightBackgroundBitmap.Dispose();
            }
        }

        #endregion
    }
}
