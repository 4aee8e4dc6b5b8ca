/*
 * A modal form for user name, password and domain; the OK button closes it with result OK.
 */
using System;
using System.Windows.Forms;

namespace Braranex.SDK.WinForms.Dialogs {

    internal partial class ProxyCredentialsDialogForm : Form {

        public ProxyCredentialsDialogForm() {
            InitializeComponent();
            DialogResult = DialogResult.None;

        }
        #region Event Handlers

        private void bOK_Click(object sender, System.EventArgs e) {
            // Unlike bClose, which has DialogResult Cancel, bOK has no DialogResult of its own, so
            // it is set here.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void bClose_Click(object sender, System.EventArgs e) {
            this.Close();
        }

        #endregion

    }
}
