using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// A button that takes ActiveBackColor as its back colour while it has the focus. An empty
    /// ActiveBackColor leaves the back colour alone.
    /// </summary>
    public class GButton : Button
    {
        private Color _back;

        public Color ActiveBackColor { get; set; }

        protected override void OnGotFocus(EventArgs e)
        {
            if (!ActiveBackColor.IsEmpty)
            {
                _back = BackColor;
                BackColor = ActiveBackColor;
            }
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (!ActiveBackColor.IsEmpty)
                BackColor = _back;
            base.OnLostFocus(e);
        }
    }
}
