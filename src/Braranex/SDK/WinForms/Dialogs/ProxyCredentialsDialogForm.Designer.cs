namespace Braranex.SDK.WinForms.Dialogs {

    partial class ProxyCredentialsDialogForm : System.Windows.Forms.Form {
		
		private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button bClose;
        private System.Windows.Forms.Button bOK;
        internal System.Windows.Forms.TextBox UserNameField;
        internal System.Windows.Forms.TextBox DomainField;
        internal System.Windows.Forms.Label DomainLabel;
        internal System.Windows.Forms.TextBox UserPasswordField;
        internal System.Windows.Forms.Label UserPasswordLabel;
        internal System.Windows.Forms.Label UserNameLabel;
        public System.Windows.Forms.GroupBox MainBox;

        protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
            this.bClose = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.UserNameField = new System.Windows.Forms.TextBox();
            this.MainBox = new System.Windows.Forms.GroupBox();
            this.DomainField = new System.Windows.Forms.TextBox();
            this.DomainLabel = new System.Windows.Forms.Label();
            this.UserPasswordField = new System.Windows.Forms.TextBox();
            this.UserPasswordLabel = new System.Windows.Forms.Label();
            this.UserNameLabel = new System.Windows.Forms.Label();
            this.MainBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // bClose
            // 
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bClose.Location = new System.Drawing.Point(248, 123);
            this.bClose.Name = "bClose";
            this.bClose.Size = new System.Drawing.Size(75, 23);
            this.bClose.TabIndex = 2;
            this.bClose.Text = "Annulla";
            this.bClose.UseVisualStyleBackColor = true;
            this.bClose.Click += new System.EventHandler(this.bClose_Click);
            // 
            // bOK
            // 
            this.bOK.Location = new System.Drawing.Point(167, 123);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(75, 23);
            this.bOK.TabIndex = 1;
            this.bOK.Text = "OK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // UserNameField
            // 
            this.UserNameField.Location = new System.Drawing.Point(100, 24);
            this.UserNameField.Name = "UserNameField";
            this.UserNameField.Size = new System.Drawing.Size(201, 20);
            this.UserNameField.TabIndex = 1;
            // 
            // MainBox
            // 
            this.MainBox.Controls.Add(this.DomainField);
            this.MainBox.Controls.Add(this.DomainLabel);
            this.MainBox.Controls.Add(this.UserPasswordField);
            this.MainBox.Controls.Add(this.UserPasswordLabel);
            this.MainBox.Controls.Add(this.UserNameLabel);
            this.MainBox.Controls.Add(this.UserNameField);
            this.MainBox.Location = new System.Drawing.Point(12, 12);
            this.MainBox.Name = "MainBox";
            this.MainBox.Size = new System.Drawing.Size(311, 104);
            this.MainBox.TabIndex = 0;
            this.MainBox.TabStop = false;
            this.MainBox.Text = "Credenziali di accesso al proxy";
            // 
            // DomainField
            // 
            this.DomainField.Location = new System.Drawing.Point(100, 72);
            this.DomainField.Name = "DomainField";
            this.DomainField.Size = new System.Drawing.Size(201, 20);
            this.DomainField.TabIndex = 5;
            // 
            // DomainLabel
            // 
            this.DomainLabel.Location = new System.Drawing.Point(8, 72);
            this.DomainLabel.Name = "DomainLabel";
            this.DomainLabel.Size = new System.Drawing.Size(86, 20);
            this.DomainLabel.TabIndex = 4;
            this.DomainLabel.Text = "Dominio:";
            this.DomainLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UserPasswordField
            // 
            this.UserPasswordField.Location = new System.Drawing.Point(100, 48);
            this.UserPasswordField.Name = "UserPasswordField";
            this.UserPasswordField.PasswordChar = '*';
            this.UserPasswordField.Size = new System.Drawing.Size(201, 20);
            this.UserPasswordField.TabIndex = 3;
            // 
            // UserPasswordLabel
            // 
            this.UserPasswordLabel.Location = new System.Drawing.Point(8, 48);
            this.UserPasswordLabel.Name = "UserPasswordLabel";
            this.UserPasswordLabel.Size = new System.Drawing.Size(86, 20);
            this.UserPasswordLabel.TabIndex = 2;
            this.UserPasswordLabel.Text = "Password:";
            this.UserPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UserNameLabel
            // 
            this.UserNameLabel.Location = new System.Drawing.Point(8, 24);
            this.UserNameLabel.Name = "UserNameLabel";
            this.UserNameLabel.Size = new System.Drawing.Size(86, 20);
            this.UserNameLabel.TabIndex = 0;
            this.UserNameLabel.Text = "Nome utente:";
            this.UserNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProxyCredentialsDialogForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bClose;
            this.ClientSize = new System.Drawing.Size(334, 154);
            this.Controls.Add(this.MainBox);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxyCredentialsDialogForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Richiesta credenziali";
            this.MainBox.ResumeLayout(false);
            this.MainBox.PerformLayout();
            this.ResumeLayout(false);

		}
	}
}
