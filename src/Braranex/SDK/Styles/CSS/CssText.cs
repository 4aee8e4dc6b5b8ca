using System;

using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    [Serializable()]
    public class CssText
    {
        /// <summary>
        /// Align property.
        /// </summary>
        public CssTextAlignmentsValue Align { get; set; }

        public CssTextDecorationsValue Decoration { get; set; }

        /// <summary>
        /// Line and Word are get-only and created here, so they are never null. Style copying
        /// recurses into these instances rather than replacing them.
        /// </summary>
        private CssLine _line = new CssLine();

        public CssLine Line
        {
            get { return _line; }
        }


        private CssWord _word = new CssWord();

        public CssWord Word
        {
            get { return _word; }
        }
    }

    [Serializable()]
    public class CssWord
    {
        /// <summary>
        /// Indicates if wrap is automatically allowed on specified portion.
        /// </summary>
        public CssWrapValue Wrap { get; set; }
    }
}
