namespace System.Windows.Forms
{
    /// <summary>
    /// The app's text box; it adds nothing to TextBox.
    /// </summary>
    public class GTextBox : TextBox
    {
    }
}
