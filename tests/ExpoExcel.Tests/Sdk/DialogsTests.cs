/*
 * Drives two WinForms dialogs on real forms from the test thread. A proxy credentials dialog is
 * answered by a timer that finds its form once the modal loop runs. A progress dialog has its
 * title, lines and colours read back while it is shown, hidden and shown again. A modal call
 * blocks the thread, so each answer runs in a timer tick inside the dialog's own message loop.
 * Each test also limits how long forms stay open, so a fault ends the dialog instead of hanging
 * the run.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Braranex.SDK.WinForms.Dialogs;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    /// <summary>Real forms on the test thread (needs a display: xvfb-run)</summary>
    public class DialogsTests
    {
        /// <summary>
        /// Controls.Find with true searches nested containers; Single fails the test if the name is
        /// missing or repeated.
        /// </summary>
        static Control Find(Control form, string name) => form.Controls.Find(name, true).Single();

        /// <summary>Shows the dialog; once its form is up, answer runs on it. Any form still open after 10 s is closed.</summary>
        static DialogResult ShowAndAnswer(ProxyCredentialsDialog dialog, Action<Form> answer)
        {
            // failure carries an exception thrown inside a tick out of the modal loop so that it
            // is rethrown once ShowDialog returns.
            Exception failure = null;
            var started = DateTime.Now;
            // A WinForms Timer ticks on the thread that started it, so each tick runs inside
            // ShowDialog's message loop, polling every 50 ms.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The dialog's form is picked out of the open forms by its type name, and only
                    // a visible one counts, so the answer runs after the form is up.
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "ProxyCredentialsDialogForm");
                    if (form != null)
                    {
                        // The timer is stopped first so the answer runs once, even if it pumps
                        // messages.
                        timer.Stop();
                        // A failed answer closes the form so that ShowDialog returns and the
                        // exception can be rethrown.
                        try { answer(form); } catch (Exception ex) { failure = ex; form.Close(); }
                    }
                    else if ((DateTime.Now - started).TotalSeconds > 10)
                    {
                        timer.Stop();
                        // After 10 s with no form found, every open form is closed so that
                        // ShowDialog cannot block forever.
                        foreach (var f in Application.OpenForms.Cast<Form>().ToArray()) f.Close();
                    }
                };
                timer.Start();
                var result = dialog.ShowDialog();
                if (failure != null) throw failure;
                return result;
            }
        }

        [Fact]
        public void ProxyCredentialsDialogReturnsWhatIsTypedOnOkAndKeepsTheOldValuesOnCancel()
        {
            // The preset values are there to check that they are shown and that Cancel keeps them.
            using (var dialog = new ProxyCredentialsDialog { UserName = "old", DomainName = "DOM", Title = "Proxy" })
            {
                string shownUser = null, shownTitle = null;
                // Cancel via bClose: the field showed the preset user and the form showed the
                // title, and the typed text is not copied back.
                Assert.Equal(DialogResult.Cancel, ShowAndAnswer(dialog, form =>
                {
                    shownUser = Find(form, "UserNameField").Text;
                    shownTitle = form.Text;
                    Find(form, "UserNameField").Text = "typed";
                    ((Button)Find(form, "bClose")).PerformClick();
                }));
                Assert.Equal(("old", "Proxy"), (shownUser, shownTitle));
                Assert.Equal("old", dialog.UserName);

                // The same dialog is shown again. On OK the typed user and password are copied
                // back, while the domain, left untouched, stays DOM.
                Assert.Equal(DialogResult.OK, ShowAndAnswer(dialog, form =>
                {
                    Find(form, "UserNameField").Text = "mario";
                    Find(form, "UserPasswordField").Text = "segreto";
                    ((Button)Find(form, "bOK")).PerformClick();
                }));
                Assert.Equal(("mario", "segreto", "DOM"), (dialog.UserName, dialog.UserPassword, dialog.DomainName));
            }
        }

        [Fact]
        public void AppProgressDialogShowsItsTitleAndUpdatesItsLinesWhileVisible()
        {
            using (var dialog = new AppProgressDialog("Sdk progress"))
            {
                // Before Show, reports and setters have no effect: CurrentAction still reads null
                // even after Visible is set to true.
                dialog.ReportProgress("not shown yet", null, null);
                dialog.CurrentAction = dialog.MessageLine1 = "not shown yet";
                dialog.Visible = dialog.TopMost = true;
                Assert.Null(dialog.CurrentAction);

                dialog.Show();
                // DoEvents lets the form be created and laid out before its label is read.
                Application.DoEvents();
                Assert.True(dialog.Visible);
                // The title label sits on the form returned by GetBelowFormHandle, not on the
                // dialog object itself.
                Assert.Equal("Sdk progress", Find((Form)dialog.GetBelowFormHandle(), "AppTitleLabel").Text);

                dialog.ReportProgress("Export", "row 1 of 2", null);
                // A null line reads back as an empty string.
                Assert.Equal(("Export", "row 1 of 2", ""), (dialog.CurrentAction, dialog.MessageLine1, dialog.MessageLine2));
                dialog.ReportError(null, null, "failed");
                Assert.Equal(("Export", "failed"), (dialog.CurrentAction, dialog.MessageLine2));
                Assert.Equal(Color.Red, dialog.Line2Control.ForeColor);
                dialog.ReportProgress(null, "row 2 of 2", null);
                Assert.Equal(Color.FromArgb(0, 0, 64), dialog.Line2Control.ForeColor);

                dialog.Hide();
                dialog.ReportProgress("while hidden", null, null);
                dialog.Show(false);
                Assert.Equal(("Export", "row 2 of 2"), (dialog.CurrentAction, dialog.MessageLine1));

                dialog.Close();
                Assert.False(dialog.Visible);
            }
        }

        [Fact]
        public void AppProgressDialogShownAsyncTakesUpdatesAtOnceAndShowsAgainAfterHide()
        {
            using (var dialog = new AppProgressDialog("Sdk async"))
            using (var guard = new Timer { Interval = 10000 })
            {
                // A dialog shown modally on the test thread is hidden after 10 s, so a fault ends in a failure and not in a hang.
                guard.Tick += (s, e) => { guard.Stop(); foreach (var f in Application.OpenForms.Cast<Form>().ToArray()) f.Hide(); };
                guard.Start();

                // ShowAsync returns at once, so CurrentAction set right after it takes effect.
                // After Hide, ShowAsync(false) shows the same dialog again.
                dialog.ShowAsync();
                dialog.CurrentAction = "Export";
                dialog.Hide();
                dialog.ShowAsync(false);
                Assert.True(dialog.Visible);
                Assert.Equal("Export", dialog.CurrentAction);

                dialog.Close();
                Assert.False(dialog.Visible);
            }
        }
    }
}
