/*
 * A borderless progress window whose three text labels turn red in error mode, and which the user
 * drags with the left mouse button. Its close button only raises CloseDialogRequested, and closing
 * is refused unless that button is visible and enabled.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Braranex.SDK.WinForms.Dialogs {
    internal partial class AppProgressDialogForm : Form {
        public enum DialogModalities { DefaultMode = 0, ErrorMode = -1 }
        public delegate void CloseDialogRequestedHandler(object Sender, EventArgs Args);
        /// <summary>
        /// Starting with an empty delegate lets the event be raised with no subscribers and no null
        /// check.
        /// </summary>
        public event System.EventHandler CloseDialogRequested = delegate { };

        private bool formDragInProgress;
        private int mouseX;
        private int mouseY;
        private DialogModalities activeDialogMode;

        public AppProgressDialogForm() : base() {
            InitializeComponent();
        }

        public bool CloseDialogButtonVisible {
            get { return CloseButton.Visible; }
            set { CloseButton.Visible = value; }
        }

        /// <summary>
        /// activeDialogMode starts at 0, which is DefaultMode, so a first call with DefaultMode
        /// returns here and the labels keep their designer colors.
        /// </summary>
        public void SetDialogMode(DialogModalities dialogMode) {
            if (this.activeDialogMode == dialogMode) {
                return;
            }
            else {
                switch (dialogMode) {
                    case AppProgressDialogForm.DialogModalities.ErrorMode:
                        this.CurrentActionLabel.ForeColor = Color.Red;
                        this.ProgressLine1Label.ForeColor = Color.Red;
                        this.ProgressLine2Label.ForeColor = Color.Red;
                        break;
                    case AppProgressDialogForm.DialogModalities.DefaultMode:
                        this.CurrentActionLabel.ForeColor = Color.FromArgb(0,0,64);
                        this.ProgressLine1Label.ForeColor = Color.FromArgb(0,0,64);
                        this.ProgressLine2Label.ForeColor = Color.FromArgb(0,0,64);
                        break;
                    // A value outside the two named modes is still recorded as the active mode,
                    // but it leaves the colors unchanged.
                    default:
                        break;
                }
                this.activeDialogMode = dialogMode;
            }
        }


        #region ==========  EVENT HANDLERS  ==========

        private void CloseButton_Click(object sender, System.EventArgs e) {
            this.CloseDialogRequested(this, new EventArgs());
            Application.DoEvents();
        }

        private void AppProgressDialogForm_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Left) return;
            formDragInProgress = true;
            // Keeps the cursor's offset from the form's corner: a cursor at (500, 300) with Left
            // 400 and Top 250 gives (100, 50), and a cursor then at (520, 310) puts the form at
            // (420, 260).
            mouseX = Cursor.Position.X - this.Left;
            mouseY = Cursor.Position.Y - this.Top;
        }

        private void AppProgressDialogForm_MouseUp(object sender, MouseEventArgs e) {
            formDragInProgress = false;
        }

        private void AppProgressDialogForm_MouseMove(object sender, MouseEventArgs e) {
            if (formDragInProgress) {
                this.Top = Cursor.Position.Y - mouseY;
                this.Left = Cursor.Position.X - mouseX;
            }
        }
        private void AppProgressDialogForm_FormClosing(object sender, FormClosingEventArgs e) {
            // This runs for every close request, including Close() called from code, so the form
            // closes only while the close button is visible and enabled.
            if (!this.CloseButton.Visible || !this.CloseButton.Enabled) {
                e.Cancel = true;
            }
        }
        #endregion
    }
}
