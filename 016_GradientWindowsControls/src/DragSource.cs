namespace Gradient.Windows.Controls
{
    /// <summary>
    /// Where a drag began.
    /// </summary>
    public enum DragSource
    {
        ImageViewer,
        Workspace
    }
}
