/*
 * One selectable entry in an EnumFilterHeader's list. Every assignment to IsSelected, even of the
 * same value, calls the parent's UpdateFilter.
 */
namespace Gradient.Windows.Controls
{
  public class EnumFilterValue
  {
    private EnumFilterHeader parent;
    private bool isSelected;

    public bool IsSelected
    {
      get { return isSelected; }
      set
      {
        isSelected = value;
        parent.UpdateFilter();
      }
    }

    public string DisplayText { get; private set; }

    public EnumFilterValue(EnumFilterHeader parent, string displayText)
    {
      this.parent = parent;
      DisplayText = displayText;
    }
  }
}
