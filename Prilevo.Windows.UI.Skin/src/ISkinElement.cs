/*
 * Contract for a skinned child: its designer layout and a skin refresh.
 */
using System.Drawing;

namespace Prilevo.Windows.UI.Skin
{
    public interface ISkinElement
    {
        Point InitialLocation { get; set; }
        Size InitialSize { get; set; }
        void ResumeSkinLayout();
    }
}
