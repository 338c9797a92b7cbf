/*
 * Opens a demo window from a lyrics file and an image file named on the command line. The image is
 * fitted to the window to become the skin. A skinned panel that fills a borderless form holds four
 * controls: a lyrics box, a scroll bar that drives the box, a slider whose value becomes the box's
 * focus time, and a button that toggles sentence-by-sentence display. The slider's range comes
 * from the lyrics' sentence times, so moving it steps the focused sentence through the song.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Prilevo.English.Listening.Client.Controls;
using Prilevo.Util.Drawing;
using Prilevo.Windows.UI.Skin;

namespace Prilevo.Example
{
    /// <summary>
    /// Sets the three libraries to work as a client would: a skinned borderless window whose
    /// lyrics follow a slider.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Anything but exactly two arguments prints the usage line and exits before any window
            // is made.
            if (args.Length != 2)
            {
                Console.WriteLine("usage: Prilevo.Example.exe <lyrics file> <image file>");
                return;
            }

            BorderlessForm form = new BorderlessForm();
            form.FormBorderStyle = FormBorderStyle.None;
            form.ClientSize = new Size(480, 360);

            // The skin is the image fitted to the window, with a lighter copy for highlights.
            string skinFile = Path.Combine(Path.GetTempPath(), "prilevo-example-skin.jpg");
            ImageUtility.ResizeImage(args[1], skinFile, form.ClientSize);
            Bitmap normal;
            // Image.FromFile keeps its file locked until it is disposed, so the pixels are copied
            // into a new Bitmap and the file is released at once.
            using (Image skin = Image.FromFile(skinFile))
            {
                normal = new Bitmap(skin);
            }
            Bitmap highlight = new Bitmap(normal);
            // A white wash at alpha 96 of 255 over a copy of the skin gives the highlight state
            // the same layout, only lighter.
            using (Graphics g = Graphics.FromImage(highlight))
            using (Brush light = new SolidBrush(Color.FromArgb(96, Color.White)))
            {
                g.FillRectangle(light, 0, 0, highlight.Width, highlight.Height);
            }
            Bitmap thumb = new Bitmap(12, 20);
            using (Graphics g = Graphics.FromImage(thumb))
            {
                g.Clear(Color.DarkSlateBlue);
            }

            SkinPanel panel = new SkinPanel();
            panel.Dock = DockStyle.Fill;
            form.Controls.Add(panel);
            form.CaptionControl = panel;

            LyricsDisplayBox box = new LyricsDisplayBox();
            box.Bounds = new Rectangle(20, 20, 400, 260);
            box.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // The box's own scroll bars are hidden, because the SkinScrollBar below takes the box
            // as its ClientControl and sets its scroll position instead.
            box.ScrollBars = RichTextBoxScrollBars.None;
            box.Lyrics = File.ReadAllText(args[0]);
            box.FocusColor = Color.Red;
            box.FollowingMode = true;
            box.MouseClick += delegate(object sender, MouseEventArgs e)
            {
                // Puts the word under the click in the title bar; GetWord gives an empty string on
                // spaces and punctuation.
                form.Text = box.GetWord(box.GetCharIndexFromPosition(e.Location));
            };
            panel.Controls.Add(box);

            SkinScrollBar scrollBar = new SkinScrollBar();
            scrollBar.InitialLocation = new Point(436, 20);
            scrollBar.InitialSize = new Size(20, 260);
            scrollBar.Orientation = Orientation.Vertical;
            scrollBar.ThumbNormalBitmap = thumb;
            scrollBar.ClientControl = box;
            panel.Controls.Add(scrollBar);

            SkinSlider slider = new SkinSlider();
            slider.InitialLocation = new Point(20, 300);
            slider.InitialSize = new Size(320, 20);
            slider.ThumbNormalBitmap = thumb;
            uint[] times = box.GetSentenceTimes();
            // Untimed lyrics give no times, and a single sentence would make minimum and maximum
            // equal, so the range is set only for two or more sentences.
            if (times.Length > 1)
            {
                slider.Minimum = (int)times[0];
                slider.Maximum = (int)times[times.Length - 1];
            }
            // Each slider move sets the box's focus time, which picks the last sentence starting
            // at or before that value.
            slider.ValueChanged += delegate { box.FocusTime = (uint)slider.Value; };
            panel.Controls.Add(slider);

            SkinButton button = new SkinButton();
            button.InitialLocation = new Point(356, 296);
            button.InitialSize = new Size(100, 28);
            button.Text = "One by one";
            button.Click += delegate { box.SentenceBySentence = !box.SentenceBySentence; };
            panel.Controls.Add(button);

            panel.HighlightBackgroundBitmap = highlight;
            panel.SkinResizable = true;
            panel.XResizePosition = 240;
            panel.YResizePosition = 180;
            // The split lines at 240 and 180 are the centre of the 480×360 skin; the normal bitmap
            // is set last, after the children and other states, as in the layout tests.
            panel.NormalBackgroundBitmap = normal;
            // The first sentence is focused once the box is on screen, so its colour is kept.
            form.Shown += delegate { slider.Value = slider.Minimum; };

            Application.Run(form);
        }
    }
}
