/*
 * Picks which state bitmap a skin lookup uses: normal, highlight, selected or disabled.
 */
namespace Prilevo.Windows.UI.Skin
{
    public enum SkinBitmapType
    {
        Normal,
        Hightlight,
        Selected,
        Disable
    }
}
