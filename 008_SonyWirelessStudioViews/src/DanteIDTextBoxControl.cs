using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The text box a Dante ID is typed into; the property window checks what is typed and pasted.
    /// </summary>
    public class DanteIDTextBoxControl : TextBox
    {
    }
}
