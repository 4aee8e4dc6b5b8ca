/*
 * A Label that, when SendEventsToParentControl is on, answers one window message itself; the
 * progress dialog's title label turns the flag on.
 */
using System.Windows.Forms;

namespace Braranex.SDK.WinForms.Controls {
    public class DGLabel : System.Windows.Forms.Label {

        private bool _SendEventsToParentControl;

        public bool SendEventsToParentControl {
            get { return this._SendEventsToParentControl; }
            set { this._SendEventsToParentControl = value; }
        }

        protected override void WndProc(ref Message m) {
            // With the flag on, message 0x84 gets result -1 and skips base handling; every other
            // message still goes to Label.
            if (this._SendEventsToParentControl) {
                if (m.Msg == 0x84) {
                    m.Result = (System.IntPtr)(-1);
                }
                else {
                    base.WndProc(ref m);
                }
            }
            else {
                base.WndProc(ref m);
            }
        }
    }
}
