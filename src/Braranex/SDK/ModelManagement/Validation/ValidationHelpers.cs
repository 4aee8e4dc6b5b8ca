/*
 * Evaluates maps from property names to ordered rule lists. HasError and GetPropertyNameError
 * re-run only dirty rules, the Validate overloads force every rule they reach, and the two listing
 * methods read cached results without re-running anything. Within one property, evaluation stops
 * at the first failing rule, so later rules of that property keep whatever result they last held.
 */
using System.Collections.Generic;
using System.Linq;

namespace Braranex.SDK.ModelManagement.Validation
{
    internal static class ValidationHelpers
    {
        internal static bool HasErrors(
            IDictionary<string, ICollection<ValidationBinder>> ruleMap)
        {
            var binders = ruleMap.Values.ToList();
            foreach (var collection in binders)
            {
                foreach (var rule in collection)
                {
                    rule.Update(false);
                    // The break leaves only this property's list, so other properties are still
                    // checked. Rules skipped by the break still count through their cached errors
                    // in the final Any.
                    if (rule.HasError) break;
                }
            }
            return binders.Any(b => b.Any(i => i.HasError));
        }

        internal static bool HasError(
            IDictionary<string, ICollection<ValidationBinder>> ruleMap,
            string propertyName)
        {
            if (!ruleMap.ContainsKey(propertyName)) return false;
            ValidationBinder erroredBinder = null;
            foreach (var rule in ruleMap[propertyName])
            {
                rule.Update(false);
                if (rule.HasError)
                {
                    erroredBinder = rule;
                    break;
                }
            }
            // erroredBinder is set only when HasError was true, so this is true exactly when some
            // rule failed before the loop stopped.
            return erroredBinder != null && erroredBinder.HasError;
        }

        internal static bool Validate(
            IDictionary<string, ICollection<ValidationBinder>> ruleMap)
        {
            var binders = ruleMap.Values.ToList();
            foreach (var collection in binders)
            {
                foreach (var rule in collection)
                {
                    // Forcing re-runs even clean rules and clears their dirty flag.
                    rule.Update(true);
                    if (rule.HasError) break;
                }
            }
            // A stale error on a rule skipped after a break still makes this false.
            return !binders.Any(b => b.Any(i => i.HasError));
        }

        internal static bool Validate(
            IDictionary<string, ICollection<ValidationBinder>> ruleMap,
            string propertyName)
        {
            // A property with no rules validates as true.
            if (!ruleMap.ContainsKey(propertyName)) return true;
            ValidationBinder erroredBinder = null;
            foreach (var rule in ruleMap[propertyName])
            {
                rule.Update(true);
                if (rule.HasError)
                {
                    erroredBinder = rule;
                    break;
                }
            }
            return erroredBinder == null || !erroredBinder.HasError;
        }

        internal static IEnumerable<string> GetPropertyNamesOnError(
            IDictionary<string, ICollection<ValidationBinder>> ruleMap)
        {
            // Distinct keeps each property once, even when several of its rules hold errors.
            return
                (from b in ruleMap
                 from i in b.Value
                 where i.HasError
                 select b.Key).Distinct();
        }

        internal static string[] GetErrors(
            IDictionary<string, ICollection<ValidationBinder>> ruleMap)
        {
            // Yields one entry per failing binder, so one property can contribute several
            // messages.
            return (from b in ruleMap
                    from i in b.Value
                    where i.HasError
                    select i.Error).ToArray();
        }

        internal static string GetPropertyNameError(
            IDictionary<string, ICollection<ValidationBinder>> ruleMap,
            string propertyName)
        {
            if (ruleMap.ContainsKey(propertyName))
            {
                ValidationBinder erroredBinder = null;
                foreach (var rule in ruleMap[propertyName])
                {
                    rule.Update(false);
                    if (rule.HasError)
                    {
                        erroredBinder = rule;
                        break;
                    }
                }
                // This is the first failing rule's text in list order. Null means either that no
                // rule failed or that the property is unknown.
                if (erroredBinder != null) return erroredBinder.Error;
            }
            return null;
        }
    }
}
