/*
 * Holds one validation rule and caches its last outcome in Error and HasError. A rule signals a
 * problem by returning true, and the cached result is recomputed only when forced or marked dirty.
 */
using System;

namespace Braranex.SDK.ModelManagement.Validation
{
    internal class ValidationBinder
    {
        private readonly Func<bool> ruleDelegate;

        private readonly RuleDelegate ruleDelegateWithMessage;

        private string message;

        internal ValidationBinder(RuleDelegate ruleDelegateWithMessage)
        {
            this.ruleDelegateWithMessage = ruleDelegateWithMessage;
        }

        internal ValidationBinder(Func<bool> ruleDelegate, string message)
        {
            this.ruleDelegate = ruleDelegate;
            this.message = message;
        }

        internal string Error { get; set; }

        internal bool HasError { get; set; }

        internal bool IsDirty { get; set; }

        internal void Update(bool force)
        {
            // Without force, a clean binder keeps its cached result.
            if (!force && !IsDirty) return;
            Error = null;
            HasError = false;
            try
            {
                if (ruleDelegateWithMessage != null)
                {
                    // The rule fills message itself, so this text replaces any message given
                    // earlier.
                    if (ruleDelegateWithMessage(out message))
                    {
                        Error = message;
                        HasError = true;
                    }
                }
                else
                {
                    if (ruleDelegate())
                    {
                        Error = message;
                        HasError = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A throwing rule counts as failed, with the exception text as its error.
                Error = ex.Message;
                HasError = true;
            }
            finally
            {
                // Cleared even after an exception, so the rule is not re-run until it is marked
                // dirty or forced.
                IsDirty = false;
            }
        }
    }
}
