/*
 * Builds panels from solid-colour bitmaps, places skinned controls on them, calls the controls'
 * protected event methods through reflection, then reads bounds and pixels. The tests cover how
 * SkinPanel resizes its background and moves children across its split lines, the fallbacks of
 * SkinUtility.GetSkinBitmap, the state slices a SkinButton shows, SkinSlider values, painting and
 * limits, SkinScrollBar syncing with its client, and BorderlessForm's edge cursors.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Prilevo.Windows.UI;
using Prilevo.Windows.UI.Skin;
using Xunit;

namespace Prilevo.Tests
{
    public class SkinTests
    {
        /// <summary>Calls a control's protected On... method, as the window system would.</summary>
        internal static void Raise(Control control, string method, EventArgs e)
        {
            // Looks up a non-public instance method by name and by the argument's type, which also
            // finds protected methods inherited from Control, then invokes it with e; if nothing
            // matches, GetMethod returns null and the call throws.
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        internal static MouseEventArgs Mouse(MouseButtons button, int x, int y)
        {
            return new MouseEventArgs(button, 1, x, y, 0);
        }

        private static Bitmap Solid(int width, int height, Color color)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(color);
            return bitmap;
        }

        private static Color Pixel(Image image, int x, int y)
        {
            // The pixel is rebuilt from its ARGB value; tests still compare with ToArgb because
            // named colours such as Color.Blue don't equal unnamed ones.
            return Color.FromArgb(((Bitmap)image).GetPixel(x, y).ToArgb());
        }

        private static SkinPanel Panel(int width, int height)
        {
            SkinPanel panel = new SkinPanel();
            panel.Size = new Size(width, height);
            return panel;
        }

        private static T Place<T>(T control, SkinPanel panel, int x, int y, int width, int height) where T : Control, ISkinElement
        {
            // InitialLocation and InitialSize give the control's place on the unresized skin;
            // Bounds is set to match so the control starts there.
            control.InitialLocation = new Point(x, y);
            control.InitialSize = new Size(width, height);
            control.Bounds = new Rectangle(x, y, width, height);
            panel.Controls.Add(control);
            return control;
        }

        [Fact]
        public void PanelBuildsAResizedBackgroundAndMovesOrWidensItsChildren()
        {
            // Blue on the left, lime from x 41 to the right edge, and a red 10×10 square in the
            // bottom-right corner, so each part of the resized image can be traced to its source.
            Bitmap normal = Solid(100, 50, Color.Blue);
            using (Graphics g = Graphics.FromImage(normal))
            {
                g.FillRectangle(Brushes.Lime, 41, 0, 59, 50);
                g.FillRectangle(Brushes.Red, 90, 40, 10, 10);
            }
            SkinPanel panel = Panel(160, 80);
            SkinButton moved = Place(new SkinButton(), panel, 60, 30, 20, 10);
            SkinButton widened = Place(new SkinButton(), panel, 10, 5, 50, 10);
            SkinButton onLine = Place(new SkinButton(), panel, 40, 5, 10, 10);
            panel.SkinResizable = true;
            panel.XResizePosition = 40;
            panel.YResizePosition = 20;
            // The normal image is set last, after the children and split lines; the bounds and
            // background checked below follow from it.
            panel.NormalBackgroundBitmap = normal;

            // The panel is 60 wider and 30 taller than the 100×50 image, so a child wholly past
            // both split lines (x 40, y 20) moves by (60, 30), one crossing the x line widens by
            // 60, and one starting on the line stays put.
            Assert.Equal(new Rectangle(120, 60, 20, 10), moved.Bounds);
            Assert.Equal(new Rectangle(10, 5, 110, 10), widened.Bounds);
            Assert.Equal(new Rectangle(40, 5, 10, 10), onLine.Bounds);
            Assert.Same(panel.FullNormalBackgroundBitmap, panel.BackgroundImage);
            Assert.Equal(new Size(160, 80), panel.BackgroundImage.Size);
            Assert.Equal(Color.Blue.ToArgb(), Pixel(panel.BackgroundImage, 5, 5).ToArgb());
            // x 159 maps back to x 99 of the image, which is lime, and (155, 75) maps to (95, 45),
            // inside the red square.
            Assert.Equal(Color.Lime.ToArgb(), Pixel(panel.BackgroundImage, 159, 5).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), Pixel(panel.BackgroundImage, 155, 75).ToArgb());
            // A state without an image of its own shares the normal full bitmap.
            Assert.Same(panel.FullNormalBackgroundBitmap, panel.FullSelectedBackgroundBitmap);
        }

        [Fact]
        public void SkinBitmapRulesForMissingImagesAndFixedSkins()
        {
            SkinPanel panel = Panel(160, 80);
            Assert.Null(SkinUtility.GetSkinBitmap(panel, SkinBitmapType.Normal));
            panel.NormalBackgroundBitmap = Solid(100, 50, Color.Blue);
            Bitmap selected = SkinUtility.GetSkinBitmap(panel, SkinBitmapType.Selected);
            Assert.Equal(Color.Blue.ToArgb(), Pixel(selected, 5, 5).ToArgb());
            // A state with no image of its own falls back to the normal one; on a panel that isn't
            // resizable, the area past the 100×50 image stays transparent.
            Assert.Equal(0, Pixel(selected, 150, 70).A);
            // A split line beyond the image still copies the state's own image.
            panel.HighlightBackgroundBitmap = Solid(100, 50, Color.Yellow);
            panel.SkinResizable = true;
            panel.XResizePosition = 100;
            Assert.Equal(Color.Yellow.ToArgb(), Pixel(panel.FullHighlightBackgroundBitmap, 5, 5).ToArgb());
            // A state image larger than the normal one keeps its own size right of the split.
            panel.SelectedBackgroundBitmap = Solid(200, 100, Color.Lime);
            panel.XResizePosition = 40;
            Assert.Equal(Color.Lime.ToArgb(), Pixel(panel.FullSelectedBackgroundBitmap, 150, 70).ToArgb());
            SkinButton empty = Place(new SkinButton(), panel, 0, 0, 0, 0);
            // A zero-sized control has no slice, so the per-control overload returns null.
            Assert.Null(SkinUtility.GetSkinBitmap(panel, empty, SkinBitmapType.Normal));
        }

        [Fact]
        public void ButtonShowsItsSliceOfEachState()
        {
            SkinPanel panel = Panel(100, 50);
            panel.HighlightBackgroundBitmap = Solid(100, 50, Color.Yellow);
            panel.SelectedBackgroundBitmap = Solid(100, 50, Color.Lime);
            panel.DisableBackgroundBitmap = Solid(100, 50, Color.Gray);
            // The button is placed before the normal image is set, as in the layout test; since
            // every image is one solid colour, pixel (1, 1) of any slice shows the state's colour.
            SkinButton button = Place(new SkinButton(), panel, 10, 10, 20, 10);
            panel.NormalBackgroundBitmap = Solid(100, 50, Color.Blue);

            Raise(button, "OnMouseEnter", EventArgs.Empty);
            Assert.Equal(Color.Yellow.ToArgb(), Pixel(button.BackgroundImage, 1, 1).ToArgb());
            // A right-button press leaves the state alone; only the left button shows the selected
            // image, and releasing it over the button returns to highlight.
            Raise(button, "OnMouseDown", Mouse(MouseButtons.Right, 1, 1));
            Assert.Equal(Color.Yellow.ToArgb(), Pixel(button.BackgroundImage, 1, 1).ToArgb());
            Raise(button, "OnMouseDown", Mouse(MouseButtons.Left, 1, 1));
            Assert.Equal(Color.Lime.ToArgb(), Pixel(button.BackgroundImage, 1, 1).ToArgb());
            Raise(button, "OnMouseUp", Mouse(MouseButtons.Left, 1, 1));
            Assert.Equal(Color.Yellow.ToArgb(), Pixel(button.BackgroundImage, 1, 1).ToArgb());
            Raise(button, "OnMouseLeave", EventArgs.Empty);
            Assert.Equal(Color.Blue.ToArgb(), Pixel(button.BackgroundImage, 1, 1).ToArgb());
            // Disabling shows the disable image, and the pointer entering a disabled button
            // doesn't replace it.
            button.Enabled = false;
            Assert.Equal(Color.Gray.ToArgb(), Pixel(button.BackgroundImage, 1, 1).ToArgb());
            Raise(button, "OnMouseEnter", EventArgs.Empty);
            Assert.Equal(Color.Gray.ToArgb(), Pixel(button.BackgroundImage, 1, 1).ToArgb());
        }

        [Fact]
        public void SliderDrawsItsFillAndThumbAndTakesClicks()
        {
            SkinPanel panel = Panel(200, 50);
            panel.HighlightBackgroundBitmap = Solid(200, 50, Color.Yellow);
            SkinSlider slider = Place(new SkinSlider(), panel, 0, 0, 100, 20);
            panel.NormalBackgroundBitmap = Solid(200, 50, Color.Blue);
            slider.ThumbNormalBitmap = Solid(10, 10, Color.Red);
            int changes = 0;
            slider.ValueChanged += delegate { changes++; };

            // On this 100-pixel-wide slider a click at x 40 gives the value 40 and raises
            // ValueChanged once.
            Raise(slider, "OnMouseClick", Mouse(MouseButtons.Left, 40, 5));
            Assert.Equal(40, slider.Value);
            Assert.Equal(1, changes);
            using (Bitmap canvas = new Bitmap(100, 20))
            {
                using (Graphics g = Graphics.FromImage(canvas))
                    Raise(slider, "OnPaint", new PaintEventArgs(g, slider.ClientRectangle));
                // Left of the value, the highlight slice is painted; the red thumb covers the
                // value's point; past it OnPaint draws nothing, so the new canvas stays
                // transparent there.
                Assert.Equal(Color.Yellow.ToArgb(), Pixel(canvas, 10, 2).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), Pixel(canvas, 40, 10).ToArgb());
                Assert.Equal(0, Pixel(canvas, 80, 2).A);
            }
        }

        [Fact]
        public void SliderValueFollowsOrientationDirectionDragAndLimits()
        {
            SkinSlider slider = new SkinSlider();
            slider.Size = new Size(100, 20);
            // A drag past the right end clamps the value to 100.
            Raise(slider, "OnMouseMove", Mouse(MouseButtons.Left, 150, 5));
            Assert.Equal(100, slider.Value);
            slider.RightToLeft = RightToLeft.Yes;
            // Right-to-left mirrors a horizontal slider: x 25 of 100 gives 75.
            Raise(slider, "OnMouseClick", Mouse(MouseButtons.Left, 25, 5));
            Assert.Equal(75, slider.Value);
            slider.Orientation = Orientation.Vertical;
            slider.Size = new Size(20, 100);
            // Vertical values count up from the bottom, so with right-to-left off, y 25 gives 75;
            // right-to-left flips this and gives 25.
            Raise(slider, "OnMouseClick", Mouse(MouseButtons.Left, 5, 25));
            Assert.Equal(25, slider.Value);
            slider.RightToLeft = RightToLeft.No;
            Raise(slider, "OnMouseClick", Mouse(MouseButtons.Left, 5, 25));
            Assert.Equal(75, slider.Value);

            // The setter keeps 150 even though it is past the maximum; painting then clamps it to
            // 100.
            slider.Value = 150;
            Assert.Equal(150, slider.Value);
            using (Bitmap canvas = new Bitmap(20, 100))
            using (Graphics g = Graphics.FromImage(canvas))
                Raise(slider, "OnPaint", new PaintEventArgs(g, slider.ClientRectangle));
            Assert.Equal(100, slider.Value);
            slider.Enabled = false;
            // A disabled slider ignores new values.
            slider.Value = 10;
            Assert.Equal(100, slider.Value);
        }

        [Fact]
        public void ScrollBarSendsItsValueAndFollowsTheClient()
        {
            Control client = new Control();
            SkinScrollBar bar = new SkinScrollBar();
            bar.Orientation = Orientation.Vertical;
            bar.Size = new Size(20, 100);
            bar.ClientControl = client;
            bar.Value = 7;
            Assert.Equal(7, bar.Value);
            // The bar writes its value to the client's vertical scroll position (bar 1).
            Assert.Equal(7, User32Utility.GetScrollPos(client.Handle, 1));
            // One wheel notch down (delta -120) moves the client's position by one.
            Raise(client, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
            Assert.Equal(8, User32Utility.GetScrollPos(client.Handle, 1));
            bar.Visible = false;
            using (Bitmap canvas = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(canvas))
                Raise(client, "OnPaint", new PaintEventArgs(g, client.ClientRectangle));
            Assert.True(bar.Visible);
            Assert.Equal(8, bar.Value);
        }

        [Fact]
        public void BorderlessFormShowsResizeCursorsAndStartsSizeAndMove()
        {
            BorderlessForm form = new BorderlessForm();
            form.FormBorderStyle = FormBorderStyle.None;
            form.Size = new Size(400, 300);
            Panel caption = new Panel();
            form.Controls.Add(caption);
            form.CaptionControl = caption;
            // Within a couple of pixels of the border, the form shows a resize cursor: diagonal at
            // the bottom-right corner, vertical at the top edge, horizontal at the left edge; the
            // middle keeps the default cursor.
            Raise(form, "OnMouseMove", Mouse(MouseButtons.None, 398, 298));
            Assert.Equal(Cursors.SizeNWSE, form.Cursor);
            Raise(form, "OnMouseMove", Mouse(MouseButtons.None, 200, 2));
            Assert.Equal(Cursors.SizeNS, form.Cursor);
            Raise(form, "OnMouseMove", Mouse(MouseButtons.None, 200, 150));
            Assert.Equal(Cursors.Default, form.Cursor);
            Raise(form, "OnMouseMove", Mouse(MouseButtons.None, 2, 150));
            Assert.Equal(Cursors.SizeWE, form.Cursor);
            // These presses have no assertions after them, so the test passes as long as pressing
            // on the left edge and on the caption doesn't throw.
            Raise(form, "OnMouseDown", Mouse(MouseButtons.Left, 2, 150));
            Raise(caption, "OnMouseDown", Mouse(MouseButtons.Left, 50, 5));
        }
    }
}
