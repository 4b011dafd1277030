namespace Gradient.Windows.Controls
{
    /// <summary>
    /// When the toolbar becomes visible.
    /// </summary>
    public enum ToolBarVisibility { OnMouseOver, OnSelected }
}
