/*
 * A component that holds proxy credential values and dialog captions. ShowDialog copies them into
 * a fresh ProxyCredentialsDialogForm, shows it modally, and writes the edited user name, password
 * and domain back only when the form returns OK. The values persist between calls, so a second
 * ShowDialog opens with whatever the user last confirmed.
 */
using System.Windows.Forms;

namespace Braranex.SDK.WinForms.Dialogs {
    public partial class ProxyCredentialsDialog : System.ComponentModel.Component {

        #region Private variables

        /// <summary>
        /// These are the defaults for the window caption and the group box caption; SubTitle reads
        /// and writes the group box caption.
        /// </summary>
        private string _Title = "Richiesta credenziali";
        private string _GroupBoxTitle = "Credenziali di accesso al proxy";

        private string _UserName = "";
        private string _UserPassword = "";
        private string _DomainName = "";
        private bool _TopMost;

        #endregion

        #region Constructor

        public ProxyCredentialsDialog() {
            this.InitializeComponent();
        }

        public ProxyCredentialsDialog(System.ComponentModel.IContainer container) {
            // Adding the component to the container ties its lifetime to the container's disposal.
            container.Add(this);
            this.InitializeComponent();
        }

        #endregion

        #region Public Properties

        public string Title {
            get { return this._Title; }
            set { this._Title = value; }
        }

        public string SubTitle {
            get { return this._GroupBoxTitle; }
            set { this._GroupBoxTitle = value; }
        }

        public string UserName {
            get { return this._UserName; }
            set { this._UserName = value; }
        }

        public string UserPassword {
            get { return this._UserPassword; }
            set { this._UserPassword = value; }
        }

        public string DomainName {
            get { return this._DomainName; }
            set { this._DomainName = value; }
        }

        public bool TopMost {
            get { return this._TopMost; }
            set { this._TopMost = value; }
        }

        #endregion

        #region Public methods

        public DialogResult ShowDialog() {
            // Passing null shows the form with no explicit owner.
            return this.ShowDialog(null);
        }

        public DialogResult ShowDialog(IWin32Window owner) {

            // Nested initializers such as MainBox = { Text = ... } set properties on controls that
            // the form's constructor has already created.
            var credentialsDialogForm = new ProxyCredentialsDialogForm()
            {
                Text = this.Title,
                MainBox = { Text = this.SubTitle },
                UserNameField = { Text = this._UserName },
                UserPasswordField = { Text = this._UserPassword },
                DomainField = { Text = this._DomainName },
                TopMost = this._TopMost,
                StartPosition = FormStartPosition.CenterParent
            };

            var r = credentialsDialogForm.ShowDialog(owner);
            // On Cancel or any other result, the stored values stay as they were.
            if (r == DialogResult.OK) {
                this._UserName = credentialsDialogForm.UserNameField.Text;
                this._UserPassword = credentialsDialogForm.UserPasswordField.Text;
                this._DomainName = credentialsDialogForm.DomainField.Text;
            }


            return r;
        }
        #endregion
    }
}
