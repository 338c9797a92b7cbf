/*
 * Lists no direction plus each side and corner a resize can pull.
 */
namespace Prilevo.Windows.UI.Skin
{
    enum ResizeDirection
    {
        None,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        BottomLeft
    }
}
