/*
 * A flat, borderless button whose background comes from the skin of an ISkinContainer parent. In
 * the designer, moves and resizes are saved as InitialLocation and InitialSize. At run time,
 * mouse, enable and layout events ask SkinUtility.GetSkinBitmap for the parent's bitmap of the
 * matching state and set it as BackgroundImage. With any other parent, these events leave
 * BackgroundImage as it is.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Prilevo.Windows.UI.Skin
{
    public class SkinButton : Button, ISkinElement
    {
        #region Public Properties

        /// <summary>
        /// Saved from Location on each designer move; SkinPanel puts the button back here before
        /// shifting it, so repeated panel resizes don't add up.
        /// </summary>
        [Category("Skin Layout")]
        public Point InitialLocation
        {
            get { return initialLocation; }
            set { initialLocation = value; }
        }
        private Point initialLocation;

        /// <summary>
        /// Saved from Size on each designer resize, and restored by SkinPanel before it stretches
        /// the button.
        /// </summary>
        [Category("Skin Layout")]
        public Size InitialSize
        {
            get { return initialSize; }
            set { initialSize = value; }
        }
        private Size initialSize;
        
        /// <summary>
        /// Returning false here and below keeps focus rectangles and mnemonic underlines off the
        /// skin.
        /// </summary>
        protected override bool ShowFocusCues
        {
            get { return false; }
        }

        protected override bool ShowKeyboardCues
        {
            get { return false; }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Marking the button as not default keeps the default-button border from appearing when it
        /// gets focus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            NotifyDefault(false);
            base.OnGotFocus(e);
        }

        /// <summary>
        /// At run time the designer styling is replaced, so only a skin bitmap set later shows
        /// through.
        /// </summary>
        protected override void InitLayout()
        {
            base.InitLayout();
            if (!DesignMode)
            {
                BackgroundImageLayout = ImageLayout.None;
                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderSize = 0;
                BackColor = Color.Transparent;
                BackgroundImage = null;
            }
        }

        /// <summary>
        /// Called by SkinPanel when its normal bitmap changes: an enabled button gets no image, and
        /// a disabled one gets the parent's disabled bitmap.
        /// </summary>
        public void ResumeSkinLayout()
        {
            if (!DesignMode)
            {
                if (Parent is ISkinContainer)
                {
                    ISkinContainer container = (Parent as ISkinContainer);
                    this.BackgroundImage = Enabled ? null : SkinUtility.GetSkinBitmap(container, this, SkinBitmapType.Disable);
                }
            }
        }

        /// <summary>
        /// SkinPanel's stretching lands here at run time; in the designer the new size is saved
        /// instead.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (!DesignMode)
            {
                if (Parent is ISkinContainer)
                {
                    ISkinContainer container = (Parent as ISkinContainer);
                    this.BackgroundImage = Enabled ? null : SkinUtility.GetSkinBitmap(container, this, SkinBitmapType.Disable);
                }
            }
            else
            {
                InitialSize = Size;
            }
            base.OnResize(e);
        }

        /// <summary>
        /// At run time an enabled button gets the normal bitmap here, not null as it does on
        /// resize.
        /// </summary>
        protected override void OnMove(EventArgs e)
        {
            if (!DesignMode)
            {
                if (Parent is ISkinContainer)
                {
                    ISkinContainer container = (Parent as ISkinContainer);
                    BackgroundImage = SkinUtility.GetSkinBitmap(container, this, Enabled ? SkinBitmapType.Normal : SkinBitmapType.Disable);
                }
            }
            else
            {
                InitialLocation = Location;
            }
            base.OnMove(e);
        }

        /// <summary>
        /// There is no DesignMode check, so this swaps bitmaps in the designer too.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            if (Parent is ISkinContainer)
            {
                ISkinContainer container = (Parent as ISkinContainer);
                BackgroundImage = SkinUtility.GetSkinBitmap(container, this, Enabled ? SkinBitmapType.Normal : SkinBitmapType.Disable);
            }
            base.OnEnabledChanged(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (Enabled)
            {
                if (Parent is ISkinContainer)
                {
                    ISkinContainer container = (Parent as ISkinContainer);
                    BackgroundImage = SkinUtility.GetSkinBitmap(container, this, SkinBitmapType.Hightlight);
                }
            }
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Leaving restores the normal or disabled bitmap, whatever state was shown before.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (Parent is ISkinContainer)
            {
                ISkinContainer container = (Parent as ISkinContainer);
                BackgroundImage = SkinUtility.GetSkinBitmap(container, this, Enabled ? SkinBitmapType.Normal : SkinBitmapType.Disable);
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Releasing any mouse button on an enabled button replaces the selected look with the
        /// highlight.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled)
            {
                if (Parent is ISkinContainer)
                {
                    ISkinContainer container = (Parent as ISkinContainer);
                    BackgroundImage = SkinUtility.GetSkinBitmap(container, this, SkinBitmapType.Hightlight);
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Only a left press shows the selected bitmap; other buttons leave the image unchanged.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (Parent is ISkinContainer)
                    {
                        ISkinContainer container = (Parent as ISkinContainer);
                        BackgroundImage = SkinUtility.GetSkinBitmap(container, this, SkinBitmapType.Selected);
                    }
                }
            }
            base.OnMouseDown(e);
        }
        #endregion
    }
}
