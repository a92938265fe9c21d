// Stand-in for DevComponents.DotNetBar, which no package registry serves: each control derives from
// the Windows Forms control it stands for and holds only the members that the update tool calls.
// The styling members are kept and do nothing.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
  public enum eCornerType
  {
    Square
  }

  public enum eDotNetBarStyle
  {
    Office2007
  }

  public enum eButtonColor
  {
    OrangeWithBackground
  }

  public class ElementStyle
  {
    public eCornerType CornerType { get; set; }
  }

  public class ButtonX : Button
  {
    public eButtonColor ColorTable { get; set; }
    public eDotNetBarStyle Style { get; set; }
  }

  public class LabelX : Label
  {
    public ElementStyle BackgroundStyle { get; } = new ElementStyle();
  }

  public static class MessageBoxEx
  {
    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return MessageBox.Show(owner, text, caption, buttons, icon);
    }
  }
}

namespace DevComponents.DotNetBar.Controls
{
  public class CheckBoxX : CheckBox
  {
    public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    public object CheckValue { get; set; }
    public eDotNetBarStyle Style { get; set; }
  }
}

namespace DevComponents.DotNetBar.Metro
{
  public class MetroForm : Form
  {
    public bool BackgroundImageUnderCaption { get; set; }
    public bool RenderFormIcon { get; set; }
  }
}
