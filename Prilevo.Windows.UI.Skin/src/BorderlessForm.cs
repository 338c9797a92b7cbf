/*
 * Gives a form without a system border its own move and resize behavior by sending Windows mouse
 * presses as if they hit the window frame. Mouse moves over the form, and over an optional caption
 * control, test the pointer against a band BorderWidth pixels wide along each edge. The result is
 * stored in ResizeDirection, which also shows the matching sizing cursor. A later left press on
 * the form sends the hit-test code for that stored zone with WM_NCLBUTTONDOWN. A left press on the
 * caption control sends the caption code instead, which starts a window drag.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Prilevo.Windows.UI.Skin
{
    /// <summary>
    /// This class implements the ability to resize a borderless form, and dragging the borderless form by a specified caption control.
    /// </summary>
    public class BorderlessForm :  Form
    {
        #region o DLL Imports

        /// <summary>
        /// Called before each WM_NCLBUTTONDOWN so the capture taken on mouse down is released and
        /// the system's move or size loop can track the mouse.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool ReleaseCapture();

        [DllImport("User32.dll")]
        private static extern int SendMessage(IntPtr hWnd, UInt32 Msg, UInt32 wParam, UInt32 lParam);

        #endregion

        #region o Constants

        /// <summary>
        /// Message id and hit-test codes sent in place of a real press on the frame; each HT value
        /// tells Windows which part of the frame was pressed.
        /// </summary>
        private const UInt32 WM_NCLBUTTONDOWN = 161;

        private const UInt32 HTBORDER = 18;
        private const UInt32 HTBOTTOM = 15;
        private const UInt32 HTBOTTOMLEFT = 16;
        private const UInt32 HTBOTTOMRIGHT = 17;
        private const UInt32 HTCAPTION = 2;
        private const UInt32 HTLEFT = 10;
        private const UInt32 HTRIGHT = 11;
        private const UInt32 HTTOP = 12;
        private const UInt32 HTTOPLEFT = 13;
        private const UInt32 HTTOPRIGHT = 14;

        #endregion

        #region o Member Variables

        /// <summary>
        /// Width in pixels of the edge band that counts as a resize handle; it also sets the corner
        /// size, so a 6 pixel border gives 6x6 corners.
        /// </summary>
        private int borderWidth = 6;

        private Control captionControl;
        /// <summary>
        /// Zone computed by the last Form_MouseMove, or cleared on mouse leave; ResizeForm reads it
        /// on the next press.
        /// </summary>
        private ResizeDirection resizeDirection;

        #endregion

        #region o Constructors

        /// <summary>
        /// Initialize members.
        /// </summary>
        public BorderlessForm()
        {
            this.MouseMove += new MouseEventHandler(Form_MouseMove);
            this.MouseDown += new MouseEventHandler(Form_MouseDown);
            this.MouseLeave += new EventHandler(Form_MouseLeave);
        }

        #endregion

        #region o Public Properties

        [Browsable(false)]
        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }

        [Browsable(false)]
        public Control CaptionControl
        {
            get { return captionControl; }
            set
            {
                // Unhook the previous caption control first so replacing or clearing it never
                // leaves an old control still moving the form; null only detaches.
                if (captionControl != null)
                {
                    captionControl.MouseDown -= new MouseEventHandler(Caption_MouseDown);
                    captionControl.MouseMove -= new MouseEventHandler(Caption_MouseMove);
                }

                captionControl = value;

                if (captionControl != null)
                {
                    captionControl.MouseDown += new MouseEventHandler(Caption_MouseDown);
                    captionControl.MouseMove += new MouseEventHandler(Caption_MouseMove);
                }
            }
        }

        #endregion

        #region o Local Properties

        [Browsable(false)]
        private ResizeDirection ResizeDirection
        {
            get
            {
                return resizeDirection;
            }

            // Setting the zone also sets the form's cursor, so the stored zone and the visible
            // cursor change together; None and any unlisted value get the default arrow.
            set
            {
                resizeDirection = value;

                switch (resizeDirection)
                {
                    case ResizeDirection.Left:
                    case ResizeDirection.Right:
                        this.Cursor = Cursors.SizeWE;
                        break;
                    case ResizeDirection.Top:
                    case ResizeDirection.Bottom:
                        this.Cursor = Cursors.SizeNS;
                        break;
                    case ResizeDirection.TopLeft:
                    case ResizeDirection.BottomRight:
                        this.Cursor = Cursors.SizeNWSE;
                        break;
                    case ResizeDirection.TopRight:
                    case ResizeDirection.BottomLeft:
                        this.Cursor = Cursors.SizeNESW;
                        break;
                    default:
                        this.Cursor = Cursors.Default;
                        break;
                }
            }
        }

        #endregion

        #region o Event Handlers

        /// <summary>
        /// Event handler for CaptionControl's MouseMove event - still need this processing because mouse events are not bubbling up.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Caption_MouseMove(object sender, MouseEventArgs e)
        {
            // Forwards to the form handler so the sizing cursor is also updated while the pointer
            // is over the caption control.
            Form_MouseMove(sender, e);
        }

        /// <summary>
        /// Event handler for CaptionControl's MouseDown event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Caption_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicks < 2 keeps a double click from starting another drag, and a maximized form is
            // not moved.
            if (e.Button == MouseButtons.Left && e.Clicks < 2 && WindowState != FormWindowState.Maximized)
            {
                MoveForm();
            }
        }

        private void Form_MouseMove(object sender, MouseEventArgs e)
        {
            // Corners are tested before edges so a point inside two bands gets a diagonal. Example
            // with BorderWidth 6 on a 400x300 form: (3, 298) has X < 6 and Y > 294, giving
            // BottomLeft and the SizeNESW cursor; (200, 3) passes no corner test and lands in Top.
            if (e.X < BorderWidth && e.Y < BorderWidth)
            {
                ResizeDirection = ResizeDirection.TopLeft;
            }
            else if (e.X < BorderWidth && e.Y > this.Height - BorderWidth)
            {
                ResizeDirection = ResizeDirection.BottomLeft;
            }
            else if (e.X > this.Width - BorderWidth && e.Y > this.Height - BorderWidth)
            {
                ResizeDirection = ResizeDirection.BottomRight;
            }
            else if (e.X > this.Width - BorderWidth && e.Y < BorderWidth)
            {
                ResizeDirection = ResizeDirection.TopRight;
            }
            else if (e.X < BorderWidth)
            {
                ResizeDirection = ResizeDirection.Left;
            }
            else if (e.X > this.Width - BorderWidth)
            {
                ResizeDirection = ResizeDirection.Right;
            }
            else if (e.Y < BorderWidth)
            {
                ResizeDirection = ResizeDirection.Top;
            }
            else if (e.Y > this.Height - BorderWidth)
            {
                ResizeDirection = ResizeDirection.Bottom;
            }
            else
            {
                ResizeDirection = ResizeDirection.None;
            }
        }

        private void Form_MouseDown(object sender, MouseEventArgs e)
        {
            // Uses the zone stored by the preceding mouse move; a maximized form is never resized.
            if (e.Button == MouseButtons.Left && WindowState != FormWindowState.Maximized)
            {
                ResizeForm();
            }
        }

        private void Form_MouseLeave(Object sender, EventArgs e)
        {
            ResizeDirection = ResizeDirection.None;
        }

        #endregion

        /// <summary>
        /// Performs form move.
        /// </summary>
        private void MoveForm()
        {
            // Move the form.
            ReleaseCapture();
            // HTCAPTION makes Windows treat the press as one on a title bar and run its own drag
            // loop until the button is released.
            SendMessage(this.Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
        }

        /// <summary>
        /// Performs form resize.
        /// </summary>
        private void ResizeForm()
        {
            // Maps the stored zone to its hit-test code, with 0 meaning no zone. Example:
            // BottomRight becomes HTBOTTOMRIGHT, and Windows then resizes from that corner while
            // the button stays down.
            UInt32 size = 0;

            switch (ResizeDirection)
            {
                case ResizeDirection.Left:
                    size = HTLEFT;
                    break;
                case ResizeDirection.Right:
                    size = HTRIGHT;
                    break;
                case ResizeDirection.Top:
                    size = HTTOP;
                    break;
                case ResizeDirection.Bottom:
                    size = HTBOTTOM;
                    break;
                case ResizeDirection.TopLeft:
                    size = HTTOPLEFT;
                    break;
                case ResizeDirection.BottomRight:
                    size = HTBOTTOMRIGHT;
                    break;
                case ResizeDirection.TopRight:
                    size = HTTOPRIGHT;
                    break;
                case ResizeDirection.BottomLeft:
                    size = HTBOTTOMLEFT;
                    break;
                default:
                    size = 0;
                    break;
            }

            // A press outside every band leaves size at 0, so clicks in the body of the form send
            // nothing.
            if (size != 0)
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, size, 0);
            }
        }
    }
}
