using System;
using System.Collections.Generic;
using System.Linq;

namespace Braranex.SDK.ModelManagement.Validation {
    /// <summary>
    /// Mantiene le informazioni relative ad una specifica proprietà e regola di validazione.
    /// </summary>
    class RuleInfo {
        #region Instance Attributes
        private readonly Func<bool> ruleDelegate;
        private readonly RuleDelegate ruleDelegateWithMessage;
        /// <summary>
        /// Not readonly, because the message-returning delegate overwrites it through its out
        /// parameter on every Update.
        /// </summary>
        private string message;
        #endregion

        /// <summary>
        /// Rule that supplies its own message. For both kinds of rule, a true result means the rule
        /// failed.
        /// </summary>
        internal RuleInfo(RuleDelegate ruleDelegateWithMessage) {
            this.ruleDelegateWithMessage = ruleDelegateWithMessage;
        }

        /// <summary>
        /// Rule with a fixed message, reported whenever the predicate returns true.
        /// </summary>
        internal RuleInfo(Func<bool> ruleDelegate, string message) {
            this.ruleDelegate = ruleDelegate;
            this.message = message;
        }

        #region Instance properties
        internal string Error { get; set; }
        internal bool HasError { get; set; }
        internal bool IsDirty { get; set; }
        #endregion

        #region Instance Methods

        /// <summary>
        /// Skipped unless forced or dirty. A throwing rule counts as failed with the exception's
        /// message, and IsDirty is cleared in every case.
        /// </summary>
        internal void Update(bool force) {
            if (!force && !IsDirty) {
                return;
            }
            else {
                this.Error = null;
                this.HasError = false;
                try {
                    if (ruleDelegateWithMessage != null) {
                        if (ruleDelegateWithMessage(out message)) {
                            this.Error = message;
                            this.HasError = true;
                        }
                    }
                    else {
                        if (ruleDelegate()) {
                            this.Error = message;
                            this.HasError = true;
                        }
                    }
                }
                catch (Exception ex) {
                    Error = ex.Message;
                    HasError = true;
                }
                finally {
                    this.IsDirty = false;
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Contiene funzioni per la validazione delle proprietà di un oggetto.
    /// </summary>
    static class ValidationFunctions {
        /// <summary>
        /// Restituisce true se esiste almeno una proprietà con errore di validazione.
        /// </summary>
        internal static bool HasErrors(IDictionary<string, ICollection<RuleInfo>> ruleMap) {

            // For each property, rules run in order and stop at the first failure. Later rules are
            // not re-run and keep their last HasError, which the final check still reads.
            var errorCollections = ruleMap.Values.ToList();

            foreach (var errorCollection in errorCollections) {
                foreach (var item in errorCollection) {
                    item.Update(false);
                    if (item.HasError) break;
                }
            }

            return errorCollections.Any(ec => ec.Any(e => e.HasError));
        }
        /// <summary>
        /// Restituisce true se la proprietà specificata presenta un errore di validazione.
        /// </summary>
        internal static bool HasError(IDictionary<string, ICollection<RuleInfo>> ruleMap, string propertyName) {
            // A property with no rules never reports an error.
            if (!ruleMap.ContainsKey(propertyName)) {
                return false;
            }

            RuleInfo ruleWithError = null;
            foreach (var rule in ruleMap[propertyName]) {
                rule.Update(false);
                if (rule.HasError) {
                    ruleWithError = rule;
                    break;
                }
            }

            return ruleWithError != null && ruleWithError.HasError;
        }

        /// <summary>
        /// Esegue una validazione su tutte le proprietà.
        /// Viene restituito true se non ci sono errori di validazione in nessuna proprietà.
        /// </summary>
        /// <param name="ruleMap">Contiene che mappa di regole di validazine per le proprietà della classe.</param>
        internal static bool Validate (IDictionary<string, ICollection<RuleInfo>> ruleMap) {

            var errorCollections = ruleMap.Values.ToList();

            foreach (var errorCollection in errorCollections) {
                foreach (var item in errorCollection) {
                    item.Update(true);
                    if (item.HasError) break;
                }
            }

            return !errorCollections.Any(ec => ec.Any(e => e.HasError));
        }

        /// <summary>
        /// Esegue una validazione per le proprietà specificata.
        /// </summary>
        /// <param name="ruleMap">Mappa di regole di validazioe proprietà per la classe.</param>
        /// <param name="propertyName">Proprietà per la quale devono essere calcolate la regole di validazione correlate.</param>
        internal static bool Validate (IDictionary<string, ICollection<RuleInfo>> ruleMap, string propertyName) {
            // A property with no rules counts as valid.
            if (!ruleMap.ContainsKey(propertyName)) {
                return true;
            }

            RuleInfo ruleWithError = null;
            foreach (var rule in ruleMap[propertyName]) {
                rule.Update(true);
                if (rule.HasError) {
                    ruleWithError = rule;
                    break;
                }
            }

            return ruleWithError == null || !ruleWithError.HasError;
        }

        /// <summary>
        /// Restituisce una seqquenza enumerabile con i nomi di tutte le proprietà che presentano un errore di validazione.
        /// </summary>
        internal static IEnumerable<string> GetPropertyNamesOnError(IDictionary<string, ICollection<RuleInfo>> ruleMap) {
            // Reads the stored HasError flags without calling Update, so the result reflects the
            // last evaluation. Distinct lists a property once however many of its rules fail, and
            // the query runs only when enumerated.
            var errors = from r in ruleMap.SelectMany(entry => entry.Value, (entry, rule) => new { entry, rule }) where r.rule.HasError select r;

            var errorNames = from r in errors select r.entry.Key;

            return errorNames.Distinct();
        }


        internal static string[] GetErrors(IDictionary<string, ICollection<RuleInfo>> ruleMap) {
            // Also reads stored flags only. There is one message per failing rule, so a single
            // property can contribute several.
            var errors = from r in ruleMap.SelectMany(entry => entry.Value, (entry, rule) => new { entry, rule }) where r.rule.HasError select r;

            var errorNames = from r in errors select r.rule.Error;

            return errorNames.ToArray();
        }

        /// <summary>
        /// Returns the message of the first failing rule, or null when none fails or the property
        /// has no rules.
        /// </summary>
        internal static string GetPropertyNameError(IDictionary<string, ICollection<RuleInfo>> ruleMap, string propertyName) {
            if (ruleMap.ContainsKey(propertyName)) {
                RuleInfo ruleWithError = null;
                foreach (var rule in ruleMap[propertyName]) {
                    rule.Update(false);
                    if (rule.HasError) {
                        ruleWithError = rule;
                        break;
                    }
                }

                if (ruleWithError != null) {
                    return ruleWithError.Error;
                }
            }

            return null;
        }
    }
}
