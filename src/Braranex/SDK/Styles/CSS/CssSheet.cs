/*
 * Collects parsed selectors into four maps keyed by selector name, one each for type, class, id
 * and inside selectors, plus the errors gathered while reading the CSS. AddSelector routes a
 * selector to a map by its kind, and the internal Set methods swap a whole map or the error list
 * in one step. Empty builds a fresh sheet with empty maps and no errors.
 */
using System;
using System.Collections.Generic;

namespace Braranex.SDK.Styles.CSS
{
   [Serializable()]
   public class CssSheet
   {
        #region Fields
      /// <summary>
      /// Starts as an empty array so CssSerializationErrors can be looped over without a null
      /// check.
      /// </summary>
      private Exception[] _cssSerializationErrors =new Exception[0];
      /// <summary>
      /// These maps use the default string comparer, so names are case-sensitive here, unlike the
      /// property maps inside each selector.
      /// </summary>
      private Dictionary<string, CssSelector> _typeSelectors = new Dictionary<string, CssSelector>();
      private Dictionary<string, CssSelector> _classSelectors = new Dictionary<string, CssSelector>();
      private Dictionary<string, CssSelector> _idSelectors = new Dictionary<string, CssSelector>();
      private Dictionary<string, CssSelector> _insideSelectors = new Dictionary<string, CssSelector>();
        #endregion Fields

        #region Propertyes
        public Dictionary<string, CssSelector> TypeSelectors
        {
            get { return _typeSelectors; }
        }
        public Dictionary<string, CssSelector> ClassSelectors
        {
            get { return _classSelectors; }
        }
        public Dictionary<string, CssSelector> IdSelectors
        {
            get { return _idSelectors; }
        }

        public Dictionary<string, CssSelector> InsideSelectors
        {
            get { return _insideSelectors; }
        }

        public Exception[] CssSerializationErrors{
            get { return _cssSerializationErrors; }
        }
        #endregion Propertyes
        #region SetHandlers
        /// <summary>
        /// Stores the given dictionary itself, not a copy, so later AddSelector calls and the
        /// caller's own changes show up in both places.
        /// </summary>
        internal void SetTypeSelectors(Dictionary<string, CssSelector> selectorsDictionary)
        {
            _typeSelectors = selectorsDictionary;
        }
        internal void SetClassSelectors(Dictionary<string, CssSelector> selectorsDictionary)
        {
            _classSelectors = selectorsDictionary;
        }
        internal void SetIdSelectors(Dictionary<string, CssSelector> selectorsDictionary)
        {
            _idSelectors = selectorsDictionary;
        }
        internal void SetInsideSelectors(Dictionary<string, CssSelector> selectorsDictionary)
        {
            _insideSelectors = selectorsDictionary;
        }
        /// <summary>
        /// Add throws on a name already present or null, so a repeated selector stops the call; a
        /// kind outside the four cases is silently ignored.
        /// </summary>
        internal void AddSelector(CssSelector selector)
        {
            switch (selector.SelectorType)
            {
                case SelectorTypes.ClassSelector:
                    _classSelectors.Add(selector.SelectorName, selector);
                    break;
                case SelectorTypes.TypeSelector:
                    _typeSelectors.Add(selector.SelectorName, selector);
                    break;
                case SelectorTypes.IdSelector:
                    _idSelectors.Add(selector.SelectorName, selector);
                    break;
                case SelectorTypes.InsideSelector:
                    _insideSelectors.Add(selector.SelectorName, selector);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// A null list is replaced with an empty array, keeping the getter's result non-null.
        /// </summary>
        internal void SetCssSerializationErrors(Exception[] cssSerializationErrors)
        {
            if (cssSerializationErrors == null)
            {
                _cssSerializationErrors = new Exception[0];
            }
            else
            {
                _cssSerializationErrors = cssSerializationErrors;
            }
        }
        #endregion SetHandlers
        #region Static

        /// <summary>
        /// Returns a new instance on each call, so changing one empty sheet leaves others
        /// untouched.
        /// </summary>
        public static CssSheet Empty()
        {
            return new CssSheet();
        }
        #endregion Static

   }
}
