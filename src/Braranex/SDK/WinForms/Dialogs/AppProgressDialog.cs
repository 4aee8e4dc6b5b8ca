/*
 * Shows a progress window with a title, an action line and two message lines, either on the
 * calling thread (Show) or on a dedicated thread with its own message loop (ShowAsync). The
 * wrapped form in _F is the shared state, and its thread decides the mode, so the setters, Hide,
 * Close and the report methods check InvokeRequired and marshal through Invoke. Once a form
 * exists, the other Show variant is refused. Close must therefore run before switching mode,
 * because it disposes the form and clears _F. Show, Hide, Close and the report methods catch
 * exceptions and pass them to the logging service instead of throwing.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using Braranex.SDK.Logging;

namespace Braranex.SDK.WinForms.Dialogs
{
    /// <summary>
    /// Create info dialogs that can be shown and hidden programatically without loosing focus in the application form.
    /// </summary>
    public class AppProgressDialog : System.ComponentModel.Component
    {
        public delegate void CloseDialogRequestedHandler(object Sender, EventArgs Args);
        /// <summary>
        /// Starting with an empty delegate means raising the event with no subscribers does not
        /// throw NullReferenceException.
        /// </summary>
        public event EventHandler CloseDialogRequested = new EventHandler(delegate { });

        /// <summary>
        /// Null until the first Show or ShowAsync, and null again after Close. The thread that
        /// created it is the thread every later access must be marshalled to.
        /// </summary>
        private AppProgressDialogForm _F;
        private string _AppTitle;
        /// <summary>
        /// ShowAsync blocks on this until the async form's Shown event fires or initializeForm
        /// fails, so it does not return before the window exists.
        /// </summary>
        private ManualResetEvent _AsyncFormShown = new ManualResetEvent(false);

        /// <summary>
        /// Every exception caught in this class goes here; the field is never reassigned in this
        /// class.
        /// </summary>
        private ILoggingService logs = new NullLoggingService();

        #region "Initialize & Dispose"
        /// <summary>
        /// The stored title is copied to the form's title label each time initializeForm runs.
        /// </summary>
        public AppProgressDialog(string appTitle)
        {
            InitializeComponent();
            _AppTitle = appTitle;
        }
        /// <summary>
        /// The title stays null on this path until AppTitle is set.
        /// </summary>
        public AppProgressDialog(System.ComponentModel.IContainer container)
        {
            //Required for Windows.Forms Class Composition Designer support
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Close runs first so an async form is closed and disposed on its own thread, which also
        /// ends that thread's message loop. The direct Dispose below only runs if Close left a form
        /// behind, for example after it threw and logged.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Close();
 
            if (this._F != null && !this._F.IsDisposed)
            { 
                this._F.Dispose();
                this._F = null;
            }

            // The container is disposed only on the explicit path, not when called with disposing
            // false.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Hides Component.Dispose with a version that forwards straight to Dispose(true).
        /// </summary>
        public new void Dispose()
        {
            this.Dispose(true);
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// Reports false when no form exists; the getter reads the form without marshalling.
        /// </summary>
        public bool Visible
        {
            get
            {
                if (_F == null) return false;
                return _F.Visible;
            }
            set
            {
                if (_F == null) return;
                // Invoke is synchronous: the caller waits until the form's thread has applied the
                // value. The setters below follow the same pattern.
                if (this._F.InvokeRequired)
                {
                    this._F.Invoke(new MethodInvoker(delegate
                    {
                        this._F.Visible = value;
                    }));
                    return;
                }
                this._F.Visible = value;
            }
        }
        public bool TopMost
        {
            get
            {
                if (_F == null) return false;
                return _F.TopMost;
            }
            set
            {
                if (_F == null) return;
                if (this._F.InvokeRequired)
                {
                    this._F.Invoke(new MethodInvoker(delegate
                    {
                        this._F.TopMost = value;
                    }));
                    return;
                }
                this._F.TopMost = value;
            }
        }
        /// <summary>
        /// The value is stored even with no form, so the next Show or ShowAsync puts it on the
        /// label through initializeForm.
        /// </summary>
        public string AppTitle
        {
            get
            {
                return _AppTitle;
            }
            set
            {
                _AppTitle = value;
                if (_F == null) return;
                if (this._F.InvokeRequired)
                {
                    this._F.Invoke(new MethodInvoker(delegate
                    {
                        this._F.AppTitleLabel.Text = value;
                    }));
                    return;
                }
                this._F.AppTitleLabel.Text = value;
            }
        }
        /// <summary>
        /// Returns null when no form exists. Null or empty text reaches the label unchanged.
        /// </summary>
        public string CurrentAction
        {
            get
            {
                if (_F == null) return null;
                return _F.CurrentActionLabel.Text;
            }
            set
            {
                if (_F == null) return;
                if (this._F.InvokeRequired)
                {
                    this._F.Invoke(new MethodInvoker(delegate
                    {
                        this._F.CurrentActionLabel.Text = value;
                    }));
                    return;
                }
                this._F.CurrentActionLabel.Text = value;
            }
        }
        public string MessageLine1
        {
            get
            {
                if (_F == null) return null;
                return _F.ProgressLine1Label.Text;
            }
            set
            {
                if (_F == null) return;
                if (this._F.InvokeRequired)
                {
                    this._F.Invoke(new MethodInvoker(delegate
                    {
                        this._F.ProgressLine1Label.Text = value;
                    }));
                    return;
                }
                this._F.ProgressLine1Label.Text = value;
            }
        }
        public string MessageLine2
        {
            get
            {
                if (_F == null) return null;
                return _F.ProgressLine2Label.Text;
            }
            set
            {
                if (_F == null) return;
                if (this._F.InvokeRequired)
                {
                    this._F.Invoke(new MethodInvoker(delegate
                    {
                        this._F.ProgressLine2Label.Text = value;
                    }));
                    return;
                }
                this._F.ProgressLine2Label.Text = value;
            }
        }
        /// <summary>
        /// Passed straight to the form, which decides how the button is shown.
        /// </summary>
        public bool CloseDialogButtonVisible
        {
            get
            {
                if (_F == null) return false;
                return _F.CloseDialogButtonVisible;
            }
            set
            {
                if (_F == null) return;
                if (this._F.InvokeRequired)
                {
                    this._F.Invoke(new MethodInvoker(delegate
                    {
                        this._F.CloseDialogButtonVisible = value;
                    }));
                    return;
                }
                this._F.CloseDialogButtonVisible = value;
            }
        }

        /// <summary>
        /// These accessors need an existing form: _F is dereferenced without a null check, so they
        /// throw NullReferenceException before Show or after Close.
        /// </summary>
        public Braranex.SDK.WinForms.Controls.DGLabel CurrentActionControl
        {
            get
            {
                return this._F.CurrentActionLabel;
            }
        }
        public Braranex.SDK.WinForms.Controls.DGLabel Line1Control
        {
            get
            {
                return this._F.ProgressLine1Label;
            }
        }
        public Braranex.SDK.WinForms.Controls.DGLabel Line2Control
        {
            get
            {
                return this._F.ProgressLine2Label;
            }
        }

        #endregion

        #region "Show & Hide Methods"
        /// <summary>
        /// Defaults to no owner, cleared labels and a hidden close button.
        /// </summary>
        public void Show()
        {
            this.Show(null, true, false);
        }
        public void Show(bool ResetLabels)
        {
            this.Show(null, ResetLabels, false);
        }
        /// <param name="owner">Specifies the top level window that owns the created form.</param>
        public void Show(IWin32Window owner, bool ResetLabels, bool ShowCloseButton)
        {
            CreateFormSettings settings;
            try
            {
                //########## CHECKS PREVIOUS FORM STATUS =========================================
                if (this._F != null)
                {
                    // A form owned by another thread was created by ShowAsync, so the synchronous
                    // path is refused. The exception is logged by the catch below, and the caller
                    // only sees that nothing happened.
                    if (this._F.InvokeRequired)
                    {
                        throw new Exception("Show cannot be executed because the progress dialog has been opened in ASYNC mode.");
                    }
                }

                //########## SETTING MODE ========================================================
                settings = new CreateFormSettings();
                settings.CreateOnDifferentThread = false;
                settings.ResetLabels = ResetLabels;
                settings.ShowCloseButton = ShowCloseButton;
                settings.Owner = owner;

                // Runs on the caller's thread and reuses an existing form instead of creating a
                // new one.
                this.initializeForm(settings);
            }
            catch (Exception ex)
            {
                this.logs.AppendError(ex);
            }
        }

        /// <summary>
        /// Defaults to cleared labels and a hidden close button.
        /// </summary>
        public void ShowAsync()
        {
            this.ShowAsync(true, false);
        }
        public void ShowAsync(bool ResetLabels)
        {
            this.ShowAsync(ResetLabels, false);
        }
        public void ShowAsync(bool ResetLabels, bool ShowCloseButton)
        {
            CreateFormSettings settings;
            try
            {
                //########## CHECKS PREVIOUS FORM STATUS =========================================
                if (this._F != null)
                {
                    // A form on the caller's own thread came from Show, so the async path is
                    // refused here.
                    if (!this._F.InvokeRequired)
                    {
                        throw new Exception("Show cannot be executed because the progress dialog has been opened in SYNC mode.");
                    }
                }

                //########## SETTING MODE ========================================================
                settings = new CreateFormSettings();
                settings.CreateOnDifferentThread = true;
                settings.ResetLabels = ResetLabels;
                settings.ShowCloseButton = ShowCloseButton;

                //########## CREATION OF FORM ====================================================
                if (this._F == null)
                {
                    // The new thread ends in Application.Run inside initializeForm, so it lives
                    // exactly as long as the form.
                    Thread th = new Thread(new ParameterizedThreadStart(initializeForm));
                    th.Priority = ThreadPriority.AboveNormal;
                    // Reset before Start so a signal left from an earlier show cannot let WaitOne
                    // return before this form is shown.
                    this._AsyncFormShown.Reset();
                    th.Start(settings);
                    // Waits with no timeout; the Set in initializeForm's catch is what releases it
                    // when creation fails.
                    this._AsyncFormShown.WaitOne();
                }
                else
                {
                    // The form already runs on its own thread: it is set up and shown again there.
                    settings.CreateOnDifferentThread = false;
                    // Runs the setup on the form's own thread. With CreateOnDifferentThread
                    // cleared, it ends in _F.Show with a null owner instead of starting a second
                    // message loop.
                    this._F.Invoke(new ParameterizedThreadStart(initializeForm), settings);
                }

                // Pumps the caller's pending messages so its windows repaint while the dialog
                // appears.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                this.logs.AppendError(ex);
            }
        }

        /// <summary>
        /// Shared by both show paths and typed as object so it fits ParameterizedThreadStart.
        /// Whichever thread runs it when _F is null becomes the form's owning thread.
        /// </summary>
        private void initializeForm(object formsCreationSettings)
        {
            try
            {
                CreateFormSettings formSettings = (CreateFormSettings)formsCreationSettings;
                //########## CREATE IF NEEDED ====================================================
                if (this._F == null)
                {
                    this._F = new AppProgressDialogForm();
                }

                //########## SETUP LABELS AND EVENTS =============================================
                if (formSettings.ResetLabels)
                {
                    this._F.CurrentActionLabel.Text = string.Empty;
                    this._F.ProgressLine1Label.Text = string.Empty;
                    this._F.ProgressLine2Label.Text = string.Empty;
                }
                this._F.AppTitleLabel.Text = this.AppTitle;
                // Forwards the form's close request to this component's CloseDialogRequested
                // event.
                this._F.CloseDialogRequested += new EventHandler(this.Form_CloseDialogRequestedHandler);
                this._F.CloseDialogButtonVisible = formSettings.ShowCloseButton;
                //########## WINDOW APPEARANCE ===================================================
                this._F.WindowState = FormWindowState.Normal;
                FormsUtils.MakeFormBordersRounded(this._F);
                Application.DoEvents();

                //########## VISUALIZATION METHODS ===============================================
                if (formSettings.CreateOnDifferentThread)
                {
                    // The thread's loop runs until the form is closed, so Hide does not end it.
                    this._F.Shown += delegate { this._AsyncFormShown.Set(); };
                    // The Shown handler is attached before Run so the signal cannot be missed. Run
                    // then shows the form and blocks here until it is closed.
                    Application.Run(this._F);
                }
                else
                {
                    // A modeless show; a null owner leaves the form without an owner window.
                    this._F.Show(formSettings.Owner);
                }
            }
            catch (Exception ex)
            {
                this.logs.AppendError(ex);
                // Releases a waiting ShowAsync when setup fails, so it does not block forever. On
                // the synchronous path nothing is waiting, and ShowAsync resets the event before
                // its next use.
                this._AsyncFormShown.Set();
            }
        }

        /// <summary>
        /// Hiding keeps the form, so a later Show or ShowAsync reuses it in the same mode. Only
        /// Close clears it.
        /// </summary>
        public void Hide()
        {
            try
            {
                if (this._F != null)
                {
                    if (!this._F.IsDisposed)
                    {
                        if (this._F.Visible)
                        {
                            if (this._F.InvokeRequired)
                            {
                                this._F.Invoke(new MethodInvoker(delegate
                                {
                                    this._F.Hide();
                                }));
                            }
                            else
                            {
                                this._F.Hide();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.logs.AppendError(ex);
            }
        }
        /// <summary>
        /// Closes and disposes the form on its owning thread and clears _F, so the next show
        /// creates a new form and may choose either mode. In async mode, closing ends
        /// Application.Run and that thread finishes.
        /// </summary>
        public void Close()
        {
            try
            {
                if (this._F != null)
                {
                    if (!this._F.IsDisposed)
                    {
                        if (this._F.InvokeRequired)
                        {
                            this._F.Invoke(new MethodInvoker(delegate
                            {
                                this._F.Close();
                                this._F.Dispose();
                                this._F = null;
                            }));
                        }
                        else
                        {
                            this._F.Close();
                            this._F.Dispose();
                            this._F = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.logs.AppendError(ex);
            }
        }
        #endregion

        #region "Report Methods"
        /// <summary>
        /// A persistence of 0 means the call returns without waiting.
        /// </summary>
        public void ReportProgress(string CurrentAction, string Line1, string Line2)
        {
            this.ReportProgress(CurrentAction, Line1, Line2, 0);
        }
        public void ReportProgress(string CurrentAction, string Line1, string Line2, int ProgressPersistence)
        {
            try
            {
                // Progress is dropped silently while there is no form or it is hidden.
                if (this._F == null) return;
                if (!this._F.Visible) return;

                if (this._F.InvokeRequired)
                {
                    this._F.Invoke(new MethodInvoker(delegate
                    {
                        // Switches the form back to its normal look, undoing any earlier
                        // ReportError.
                        this._F.SetDialogMode(AppProgressDialogForm.DialogModalities.DefaultMode);
                    }));
                }
                else
                {
                    this._F.SetDialogMode(AppProgressDialogForm.DialogModalities.DefaultMode);
                }

                //########## SETS LABEL VALUES ===================================================
                if (CurrentAction != null) this.CurrentAction = CurrentAction;
                // A null argument leaves that label unchanged, while an empty string clears it.
                if (Line1 != null) this.MessageLine1 = Line1;
                if (Line2 != null) this.MessageLine2 = Line2;
                // The value is in seconds: the caller's thread is held for it through
                // WaitProgress, so a message stays readable before the next step runs.
                if (ProgressPersistence > 0)
                {
                    this.WaitProgress(ProgressPersistence);
                }
            }
            catch (Exception ex)
            {
                this.logs.AppendError(ex);
            }
        }

        public void ReportError(string CurrentAction, string Line1, string Line2)
        {
            this.ReportError(CurrentAction, Line1, Line2, 0);
        }
        /// <summary>
        /// Same flow as ReportProgress, but the form is switched to its error look first.
        /// </summary>
        public void ReportError(string CurrentAction, string Line1, string Line2, int ProgressPersistence)
        {
            try
            {
                if (this._F == null) return;
                if (!this._F.Visible) return;

                if (this._F.InvokeRequired)
                {
                    this._F.Invoke(new MethodInvoker(delegate
                    {
                        this._F.SetDialogMode(AppProgressDialogForm.DialogModalities.ErrorMode);
                    }));
                }
                else
                {
                    this._F.SetDialogMode(AppProgressDialogForm.DialogModalities.ErrorMode);
                }

                //########## SETS LABEL VALUES ===================================================
                if (CurrentAction != null) this.CurrentAction = CurrentAction;
                if (Line1 != null) this.MessageLine1 = Line1;
                if (Line2 != null) this.MessageLine2 = Line2;
                if (ProgressPersistence > 0)
                {
                    this.WaitProgress(ProgressPersistence);
                }
            }
            catch (Exception ex)
            {
                this.logs.AppendError(ex);
            }
        }
        
        #endregion

        #region "Utility Methods"

        /// <summary>
        /// Returns null until the form has a window handle. Otherwise it returns the control
        /// wrapping that handle, which can serve as an owner for other windows.
        /// </summary>
        public IWin32Window GetBelowFormHandle()
        {
            if (this._F == null) return null;
            if (!this._F.IsHandleCreated) return null;

            return Control.FromHandle(this._F.Handle);
        }

        /// <summary>
        /// Each call builds a new ApplicationContext around the form; it returns null until the
        /// form has a handle.
        /// </summary>
        public ApplicationContext GetBelowFormContext()
        {
            if (this._F == null) return null;
            if (!this._F.IsHandleCreated) return null;

            return new ApplicationContext(this._F);
        }

        /// <summary>
        /// Blocks the calling thread while still pumping its messages. A timeout of 0 or less
        /// returns at once.
        /// </summary>
        private void WaitProgress(int Timeout)
        {
            try
            {
                // Two half-second steps per unit: Timeout 3 gives 6 iterations of 500 ms, about 3
                // seconds.
                for (int i = Timeout * 2; i >= 1; i--)
                {
                    // Pumping before each sleep keeps the caller's windows, including a
                    // synchronous dialog, responsive during the wait.
                    Application.DoEvents();
                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                this.logs.AppendError(ex);
            }
        }

        /// <summary>
        /// Re-raises the form's request with this component as sender, so subscribers never see the
        /// inner form.
        /// </summary>
        private void Form_CloseDialogRequestedHandler(object Sender, EventArgs Args)
        {
            this.CloseDialogRequested(this, new EventArgs());
        }
        #endregion

        #region "Designer Code"
        // Component reemplaza a Dispose.
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Bundles the show options into one object so they fit through ParameterizedThreadStart
        /// and Invoke.
        /// </summary>
        private class CreateFormSettings
        {
            public bool CreateOnDifferentThread;
            public bool ResetLabels;
            public bool ShowCloseButton;
            /// <summary>
            /// Only the synchronous path reads this; ShowAsync never sets it.
            /// </summary>
            public IWin32Window Owner;
        }

        /// <summary>
        /// Creates the container that Dispose(true) releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
