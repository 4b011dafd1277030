namespace Gradient.Windows.Controls
{
    /// <summary>
    /// Whether the toolbar sits over the content or above it.
    /// </summary>
    public enum ToolBarPlacement { Inside, Above }
}
