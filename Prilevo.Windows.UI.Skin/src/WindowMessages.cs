namespace Prilevo.Windows.UI
{
    /// <summary>
    /// Win32 window message codes. The values must match the system's.
    /// </summary>
    public enum WindowMessages
    {
        SetFocus = 0x0007
    }
}
