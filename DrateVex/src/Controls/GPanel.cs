namespace System.Windows.Forms
{
    /// <summary>
    /// The app's panel; it adds nothing to Panel.
    /// </summary>
    public class GPanel : Panel
    {
    }
}
