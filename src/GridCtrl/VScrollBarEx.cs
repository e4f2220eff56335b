/*
 * Vertical scroll bar whose Visible returns the last value assigned rather than the effective
 * state, and whose empty Select keeps focus away.
 */
using System.Windows.Forms;

namespace GridCtrl
{
    public class VScrollBarEx : VScrollBar
    {
        private bool visible = false;
        public new bool Visible
        {
            get { return this.visible; }
            set
            {
                base.Visible = value;
                this.visible = value;
            }
        }

        protected override void Select(bool directed, bool forward)
        {
        }
    }
}
