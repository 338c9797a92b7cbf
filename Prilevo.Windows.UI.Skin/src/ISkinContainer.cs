/*
 * Contract for a control that holds skinned children: four state bitmaps set by the user, four
 * read-only full versions built from them, and where the skin stretches.
 */
using System.Drawing;

namespace Prilevo.Windows.UI.Skin
{
    public interface ISkinContainer
    {
        Bitmap NormalBackgroundBitmap { get; set; }
        Bitmap HighlightBackgroundBitmap { get; set; }
        Bitmap SelectedBackgroundBitmap { get; set; }
        Bitmap DisableBackgroundBitmap { get; set; }
        Bitmap FullNormalBackgroundBitmap { get;}
        Bitmap FullHighlightBackgroundBitmap { get; }
        Bitmap FullSelectedBackgroundBitmap { get; }
        Bitmap FullDisableBackgroundBitmap { get; }

        bool SkinResizable { get; set; }
        int XResizePosition { get; set; }
        int YResizePosition { get; set; }
    }
}
