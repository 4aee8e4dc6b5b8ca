namespace Braranex.SDK.WinForms.Dialogs {

    partial class ProxyCredentialsDialog : System.ComponentModel.Component {

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
    }
}
