using System.Drawing;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Servizio di serializzazione/deserializzazione dei CSS.
    /// </summary>
    public class CssSerializationService
    {
        #region Costanti.

        /// <summary>
        /// Marker removed with Replace from each raw value before it is matched or parsed. Most
        /// parsers lower-case the value first, so an upper-case marker is removed too. Whether the
        /// value is important is still read from the original, unstripped string.
        /// </summary>
        public const string IMPORTANT_CSS_FIELD = "!important";

        #endregion

        #region Gestione errori di serializzazione/deserializzazione.

        /// <summary>
        /// Eccezioni di serializzazione/deserializzazione.
        /// </summary>
        public System.Exception[] CssSerializationErrors
        {
            get
            {
                // ToArray builds a new array, so callers get a snapshot and cannot add to or
                // remove from the internal error list through this property.
                return this._cssSerializationErrors.ToArray();
            }
        }
        /// <summary>
        /// Filled only by the catch block in GetSelector, one entry per property that threw. It is
        /// never cleared, so errors from earlier DeserializeFragment or DeserializeSelector calls
        /// on the same instance remain in the list.
        /// </summary>
        private List<System.Exception> _cssSerializationErrors = new List<Exception>();

        #endregion

        #region Deserializzazione.

        /// <summary>
        /// Trasforma i dati del CSS (in formato stringa) passato in parametro
        /// nell'oggetto <b>CssSheet</b>.
        /// </summary>
        /// <param name="cssFileContent">Contenuto del CSS.</param>
        /// <returns>Oggetto <b>CssSheet</b> valorizzato con le informazioni del CSS.</returns>
        public CssSheet DeserializeFragment(string cssFileContent)
        {
            // The sheet starts empty, and each rule is added to it in the order it appears in the
            // text. A fragment made only of comments or whitespace yields an empty sheet.
            CssSheet cssSheet = new CssSheet();
            while (cssFileContent.IndexOf("/*") > -1)
            {
                int currentStart = cssFileContent.IndexOf("/*");
                int currentEnd = cssFileContent.IndexOf("*/", currentStart);
                string firstPart = cssFileContent.Substring(0, currentStart);
                // Un commento non chiuso arriva fino alla fine del testo.
                firstPart += currentEnd > -1 ? cssFileContent.Substring(currentEnd + 2) : "";
                cssFileContent = firstPart;
            }
            // Splitting on the closing brace leaves each rule as "names { declarations" without
            // its closing brace, which DeserializeSelector expects. Empty entries between adjacent
            // braces are dropped. Whitespace after the last brace becomes a part that
            // DeserializeSelector trims to empty and rejects with null.
            string[] cssFileParts = cssFileContent.Split(new string[] { "}" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string cssFilePart in cssFileParts)
            {
                // Un gruppo di selettori ("h1, h2 { ... }") vale come un selettore per ciascun nome.
                int startPropertyIndex = Math.Max(cssFilePart.IndexOf("{"), 0);
                // Example: "h1, h2 { color:red; " has its brace at index 7, so the names "h1" and
                // " h2 " are each joined to "{ color:red; ". Each name therefore produces its own
                // selector, with its own parsed value objects and no shared instances.
                foreach (string rawNameSelector in cssFilePart.Substring(0, startPropertyIndex).Split(','))
                {
                    CssSelector selector = this.DeserializeSelector(rawNameSelector + cssFilePart.Substring(startPropertyIndex));
                    // DeserializeSelector returns null only for blank text, so only blank parts
                    // are skipped.
                    if (selector != null)
                    {
                        cssSheet.AddSelector(selector);
                    }
                }
            }
            return cssSheet;
        }

        /// <summary>
        /// Data la stringa rappresentante il selettore (nella forma:<br/>
        /// <code>td
        /// {
        ///    color:blue;
        ///    font-size:10px;
        /// }</code>
        /// <br/>
        /// Ritorna oggetto <b>CssSelector</b>.
        /// </summary>
        /// <param name="cssSelectorContent">Contenuto del CSS.</param>
        /// <returns>Oggetto <b>CssSelector</b> valorizzato.</returns>
        public CssSelector DeserializeSelector(string cssSelectorContent)
        {
            // Trimming here also removes the spaces that the group split in DeserializeFragment
            // leaves around a name.
            cssSelectorContent = cssSelectorContent.Trim();
            if (cssSelectorContent.IsEmpty())
            {
                return null;
            }
            // Everything before the first opening brace is the selector name, and everything after
            // it is the declaration block. The block does not end in a closing brace because
            // DeserializeFragment already removed it.
            int startPropertyIndex = cssSelectorContent.IndexOf("{");
            string rawNameSelector = cssSelectorContent.Substring(0, cssSelectorContent.IndexOf("{")).Trim();
            string rawSelectorParams = cssSelectorContent.Substring(startPropertyIndex + 1, cssSelectorContent.Length - startPropertyIndex - 1).Trim();
            // Gestione selettori "inside".
            if (rawNameSelector.Contains(" "))
            {
                // A name with spaces is a descendant selector. Runs of spaces are collapsed by
                // RemoveEmptyEntries, so "div   p" still splits into two parts.
                string[] selectorParts = rawNameSelector.Split(new string[] { " " },
                    StringSplitOptions.RemoveEmptyEntries);
                // With exactly two parts, the selector keeps the whole raw name, for example "div
                // .note". The parent part is then classified separately, so "div" gives
                // TypeSelector and ".note" would give ClassSelector with the name "note".
                if (selectorParts.Length == 2)
                {
                    SelectorTypes selectorType = SelectorTypes.InsideSelector;
                    string selectorName = rawNameSelector;
                    CssInsideSelector insideSelector = this.GetSelectorFromRaw<CssInsideSelector>(selectorType, selectorName,
                        rawSelectorParams);
                    SelectorTypes parentSelectorType;
                    string parentSelectorName;
                    // The parent's type and name are stored on the inside selector, so consumers
                    // do not have to re-split the raw name.
                    this.TryGetSelectorInfo(selectorParts[0], out parentSelectorType, out parentSelectorName);
                    SelectorTypes childSelectorType;
                    String childSelectorName;
                    this.TryGetSelectorInfo(selectorParts[1], out childSelectorType, out childSelectorName);
                    insideSelector.SetParentSelectorType(parentSelectorType);
                    insideSelector.SetParentSelectorName(parentSelectorName);
                    return insideSelector;
                }
                else
                {
                    // Three or more parts, such as "div > p" or "ul li a", are not broken down.
                    // They become an UnknownSelector named with the full raw text, and their
                    // declarations are still parsed.
                    SelectorTypes selectorType = SelectorTypes.UnknownSelector;
                    string selectorName = rawNameSelector;
                    return this.GetSelectorFromRaw<CssSelector>(selectorType, selectorName, rawSelectorParams);
                }
            }
            // Gestione selettori semplici.
            SelectorTypes sType;
            string sName;
            // A name without spaces is classified by its first character, and the prefix character
            // is dropped from the stored name.
            this.TryGetSelectorInfo(rawNameSelector, out sType, out sName);
            return this.GetSelectorFromRaw<CssSelector>(sType, sName, rawSelectorParams);
        }

        /// <summary>
        /// Tenta di ricavare il tipo e il nome del selettore.
        /// </summary>
        /// <param name="rawNameSelector">Nome selettore così com con i caratteri di scope identificativi del tipo.</param>
        /// <param name="selectorType">Tipo selettore.</param>
        /// <param name="selectorName">Nome selettore.</param>
        /// <returns>Esito del processo.</returns>
        private bool TryGetSelectorInfo(string rawNameSelector, out SelectorTypes selectorType, out string selectorName)
        {
            // The result depends only on the raw text. With no space, the first character picks
            // the type. With a space, the text is returned unchanged as an InsideSelector.
            if (!rawNameSelector.Contains(" "))
            {
                // Examples: "#main" gives IdSelector "main", ".note" gives ClassSelector "note",
                // and "td" (or any other first character) gives TypeSelector "td".
                string firstChar = rawNameSelector.Substring(0, 1);
                switch(firstChar)
                {
                    case "#":
                        selectorName = rawNameSelector.Substring(1, rawNameSelector.Length - 1);
                        selectorType = SelectorTypes.IdSelector;
                        break;
                    case ".":
                        selectorName = rawNameSelector.Substring(1, rawNameSelector.Length - 1);
                        selectorType = SelectorTypes.ClassSelector;
                        break;
                    default:
                        selectorName = rawNameSelector;
                        selectorType = SelectorTypes.TypeSelector;
                        break;
                }
            }
            else
            {
                selectorName = rawNameSelector;
                selectorType = SelectorTypes.InsideSelector;
            }
            // Every branch assigns both outputs, so the result is true on every return and callers
            // do not test it.
            return true;
        }

        /// <summary>
        /// Ricava le informazioni sulle proprietà dal selettore a partire dalla porzione di testo
        /// specifiche.
        /// </summary>
        /// <param name="paramsPart">Parte col testo delle proprietà del selettore.</param>
        private Dictionary<string, string> GetProperties(string paramsPart)
        {
            // The dictionary ignores case, so "Color" and "color" count as the same property. The
            // name is stored lower-cased when first added.
            Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Declarations are split on semicolons. A trailing semicolon therefore adds no extra
            // entry, and a missing final semicolon still yields the last declaration.
            string[] propertyLines = paramsPart.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string propertyLine in propertyLines)
            {
                if (propertyLine.IsEmpty())
                {
                    continue;
                }
                string pLine = propertyLine.Trim();
                // Only the first colon separates name from value. For example, "background-image:
                // url(a:b)" keeps "url(a:b)" intact as the value. Declarations with no colon at
                // all are ignored.
                int sepIndex = pLine.IndexOf(":");
                if (sepIndex < 0)
                {
                    continue;
                }
                string rawPName = pLine.Substring(0, sepIndex).Trim();
                string rawPValue = pLine.Substring(sepIndex + 1, pLine.Length - sepIndex - 1).Trim();
                // Che senso ha aggiungere (alle proprietà del selettore) valori vuoti???
                if (rawPValue.Length == 0)
                {
                    continue;
                }
                // With repeated names, the last declaration overwrites earlier ones in the same
                // block, as in CSS. The case-insensitive comparer makes the lookup and the indexer
                // match whatever case was used.
                if (!properties.ContainsKey(rawPName))
                {
                    properties.Add(rawPName.ToLower(), rawPValue);
                }
                else
                {
                    properties[rawPName] = rawPValue;
                }
            }
            return properties;
        }

        /// <summary>
        /// Recupera un selettore CSS tipizzato a partire dai parametri specificati.
        /// </summary>
        /// <typeparam name="T">Tipo di selettore.</typeparam>
        /// <param name="selectorType">Tipo selettore.</param>
        /// <param name="selectorName">Nome selettore.</param>
        /// <param name="properties">Insieme delle proprietà del selettore.</param>
        /// <returns>Selettore CSS tipizzato.</returns>
        public T GetSelector<T>
            (SelectorTypes selectorType, string selectorName, Dictionary<string, string> properties)
            where T: CssSelector
        {
            // The concrete selector type is created through its constructor taking a SelectorTypes
            // and a string. A type T without such a constructor makes Activator throw here, before
            // any property is processed and outside the per-property error handling.
            T toReturnSelector = (T)Activator.CreateInstance(typeof(T),
                    new object[] { selectorType, selectorName });
            // Each property is handled separately, so one bad value does not stop the others from
            // being applied to the selector.
            foreach (KeyValuePair<string, string> kvp in properties)
            {
                // Set by the default branch so that, after the switch, the raw pair can go to
                // UnmanagedProperties instead of ManagedProperties.
                bool cssSelectorPropertyParsingNotSupportedErrorOccured = false;
                // Names are lower-cased again so the switch labels match, even when T is built
                // from a dictionary that does not ignore case.
                string name = kvp.Key.ToLower();
                string value = kvp.Value;
                #pragma warning disable
                // Any exception from a parser, a null dereference or a clone is caught below. Such
                // a property is then neither applied to the selector nor recorded in
                // ManagedProperties or UnmanagedProperties.
                try
                {
                    switch (name)
                    {
                        case "background":
                            // The shorthand is tried as a gradient first, then as a url() image,
                            // then as a color. Only the first match is assigned. For example,
                            // "red" is neither a gradient nor url(), so it becomes the named color
                            // "red". A gradient with an offset unit other than % or px throws, and
                            // that exception is recorded.
                            toReturnSelector.Background.Gradient = GetNewGradientFromRawValue(value);
                            if (toReturnSelector.Background.Gradient == null)
                            {
                                // Forma abbreviata con un'immagine o un colore semplice.
                                toReturnSelector.Background.Image = GetNewImageFromRawValue(value);
                                if (toReturnSelector.Background.Image == null)
                                {
                                    toReturnSelector.Background.Color = GetNewColorFromRawValue(value);
                                }
                            }
                            break;
                        case "background-color":
                            // The longhand parsers read importance from the value themselves, so
                            // these single assignments need no extra Important handling.
                            toReturnSelector.Background.Color = GetNewColorFromRawValue(value);
                            break;
                        case "background-image":
                            toReturnSelector.Background.Image = GetNewImageFromRawValue(value);
                            break;
                        case "font-family":
                            // Font families become a list of names with quotes stripped. See
                            // GetNewStringFromRawValue.
                            toReturnSelector.Font.Family = GetNewStringFromRawValue(value);
                            break;
                        case "font-size":
                            // An unparsable size throws StyleParsingException. The catch below
                            // records it, and the font size is left unchanged.
                            toReturnSelector.Font.SizeInPoints = GetNewFontSizeInPointsFromRawValue(value);
                            break;
                        case "font-weight":
                            toReturnSelector.Font.Weight = GetNewFontWeightFromRawValue(value);
                            break;
                        case "font-style":
                            toReturnSelector.Font.Style= GetNewFontStyleFromRawValue(value);
                            break;
                        case "color":
                            toReturnSelector.Color = GetNewColorFromRawValue(value);
                            break;
                        case "text-decoration":
                            toReturnSelector.Text.Decoration = GetNewTextDecorationFromRawValue(value);
                            break;
                        #region Gestione bordi.
                        case "border":
                            // The shorthand is read positionally after lower-casing and removing
                            // the marker: first token as width, second as style, third as color.
                            // Width never accepts auto here.
                            string cleanedBorder = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
                            string[] borderParts = cleanedBorder.Split(
                                new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (borderParts.Length == 0)
                            {
                                break;
                            }
                            bool borderImportant = value.IsImportant();
                            CssSizeValue borderWidth = null;
                            CssBorderStyleValue borderStyle = null;
                            CssColorValue borderColor = null;
                            // Example: "1px solid #000" gives width 1px, style Solid and color
                            // 0,0,0. "solid 1px red" gives no width (no leading digits), no style
                            // ("1px" is not a keyword) and only the named color "red".
                            borderWidth = GetNewSizeFromRawValue(borderParts[0], false);
                            if (borderParts.Length >= 2)
                            {
                                borderStyle = GetNewBorderSectionStyleFromRawValue(borderParts[1]);
                            }
                            // The color is read only when there are exactly three tokens, so a
                            // fourth token leaves all sides' colors unchanged.
                            if (borderParts.Length == 3)
                            {
                                borderColor = GetNewColorFromRawValue(borderParts[2]);
                            }
                            if (borderWidth != null)
                            {
                                // The importance of the whole declaration applies to each part.
                                // Each side gets its own clone, so a later change to one side's
                                // width cannot affect the other three.
                                borderWidth.Important = borderImportant;
                                // Setta le proprietà di bordo di tutti i lati.
                                toReturnSelector.Border.Left.Width = borderWidth.Clone();
                                toReturnSelector.Border.Right.Width = borderWidth.Clone();
                                toReturnSelector.Border.Top.Width = borderWidth.Clone();
                                toReturnSelector.Border.Bottom.Width = borderWidth.Clone();
                            }
                            if (borderStyle != null)
                            {
                                borderStyle.Important = borderImportant;
                                // Setta le proprietà di bordo di tutti i lati.
                                toReturnSelector.Border.Left.Style = borderStyle.Clone();
                                toReturnSelector.Border.Right.Style = borderStyle.Clone();
                                toReturnSelector.Border.Top.Style = borderStyle.Clone();
                                toReturnSelector.Border.Bottom.Style = borderStyle.Clone();
                            }
                            if (borderColor != null)
                            {
                                borderColor.Important = borderImportant;
                                // Setta le proprietà di bordo di tutti i lati.
                                toReturnSelector.Border.Left.Color = borderColor.Clone();
                                toReturnSelector.Border.Right.Color = borderColor.Clone();
                                toReturnSelector.Border.Top.Color = borderColor.Clone();
                                toReturnSelector.Border.Bottom.Color = borderColor.Clone();
                            }
                            break;
                        case "border-left":
                            // Same positional parsing as the border shorthand, limited to one
                            // side. No cloning is needed because the parsed objects are assigned
                            // to a single side only.
                            string cleanedLeft = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
                            string[] leftParts = cleanedLeft.Split(
                                new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (leftParts.Length == 0)
                            {
                                break;
                            }
                            bool leftImportant = value.IsImportant();
                            CssSizeValue leftWidth = null;
                            CssBorderStyleValue leftStyle = null;
                            CssColorValue leftColor = null;
                            leftWidth = GetNewSizeFromRawValue(leftParts[0], false);
                            if (leftParts.Length >= 2)
                            {
                                leftStyle = GetNewBorderSectionStyleFromRawValue(leftParts[1]);
                            }
                            if (leftParts.Length == 3)
                            {
                                leftColor = GetNewColorFromRawValue(leftParts[2]);
                            }
                            if (leftWidth != null)
                            {
                                leftWidth.Important = leftImportant;
                                toReturnSelector.Border.Left.Width = leftWidth;
                            }
                            if (leftStyle != null)
                            {
                                leftStyle.Important = leftImportant;
                                toReturnSelector.Border.Left.Style = leftStyle;
                            }
                            if (leftColor != null)
                            {
                                leftColor.Important = leftImportant;
                                toReturnSelector.Border.Left.Color = leftColor;
                            }
                            break;
                        case "border-top":
                            // Top side of the positional width/style/color parsing. Parts that
                            // fail to parse leave the current top values unchanged.
                            string cleanedTop = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
                            string[] topParts = cleanedTop.Split(
                                new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (topParts.Length == 0)
                            {
                                break;
                            }
                            bool topImportant = value.IsImportant();
                            CssSizeValue topWidth = null;
                            CssBorderStyleValue topStyle = null;
                            CssColorValue topColor = null;
                            topWidth = GetNewSizeFromRawValue(topParts[0], false);
                            if (topParts.Length >= 2)
                            {
                                topStyle = GetNewBorderSectionStyleFromRawValue(topParts[1]);
                            }
                            if (topParts.Length == 3)
                            {
                                topColor = GetNewColorFromRawValue(topParts[2]);
                            }
                            if (topWidth != null)
                            {
                                topWidth.Important = topImportant;
                                toReturnSelector.Border.Top.Width = topWidth;
                            }
                            if (topStyle != null)
                            {
                                topStyle.Important = topImportant;
                                toReturnSelector.Border.Top.Style = topStyle;
                            }
                            if (topColor != null)
                            {
                                topColor.Important = topImportant;
                                toReturnSelector.Border.Top.Color = topColor;
                            }
                            break;
                        case "border-right":
                            // Right side of the positional width/style/color parsing. Parts that
                            // fail to parse leave the current right values unchanged.
                            string cleanedRight = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
                            string[] rightParts = cleanedRight.Split(
                                new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (rightParts.Length == 0)
                            {
                                break;
                            }
                            bool rightImportant = value.IsImportant();
                            CssSizeValue rightWidth = null;
                            CssBorderStyleValue rightStyle = null;
                            CssColorValue rightColor = null;
                            rightWidth = GetNewSizeFromRawValue(rightParts[0], false);
                            if (rightParts.Length >= 2)
                            {
                                rightStyle = GetNewBorderSectionStyleFromRawValue(rightParts[1]);
                            }
                            if (rightParts.Length == 3)
                            {
                                rightColor = GetNewColorFromRawValue(rightParts[2]);
                            }
                            if (rightWidth != null)
                            {
                                rightWidth.Important = rightImportant;
                                toReturnSelector.Border.Right.Width = rightWidth;
                            }
                            if (rightStyle != null)
                            {
                                rightStyle.Important = rightImportant;
                                toReturnSelector.Border.Right.Style = rightStyle;
                            }
                            if (rightColor != null)
                            {
                                rightColor.Important = rightImportant;
                                toReturnSelector.Border.Right.Color = rightColor;
                            }
                            break;
                        case "border-bottom":
                            // Bottom side of the positional width/style/color parsing. Parts that
                            // fail to parse leave the current bottom values unchanged.
                            string cleanedBottom = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
                            string[] bottomParts = cleanedBottom.Split(
                                new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (bottomParts.Length == 0)
                            {
                                break;
                            }
                            bool bottomImportant = value.IsImportant();
                            CssSizeValue bottomWidth = null;
                            CssBorderStyleValue bottomStyle = null;
                            CssColorValue bottomColor = null;
                            bottomWidth = GetNewSizeFromRawValue(bottomParts[0], false);
                            if (bottomParts.Length >= 2)
                            {
                                bottomStyle = GetNewBorderSectionStyleFromRawValue(bottomParts[1]);
                            }
                            if (bottomParts.Length == 3)
                            {
                                bottomColor = GetNewColorFromRawValue(bottomParts[2]);
                            }
                            if (bottomWidth != null)
                            {
                                bottomWidth.Important = bottomImportant;
                                toReturnSelector.Border.Bottom.Width = bottomWidth;
                            }
                            if (bottomStyle != null)
                            {
                                bottomStyle.Important = bottomImportant;
                                toReturnSelector.Border.Bottom.Style = bottomStyle;
                            }
                            if (bottomColor != null)
                            {
                                bottomColor.Important = bottomImportant;
                                toReturnSelector.Border.Bottom.Color = bottomColor;
                            }
                            break;
                        case "border-left-style":
                            // Unlike the shorthands, these longhands assign the parser result
                            // directly. An unknown style keyword or an unparsable size therefore
                            // sets the side's value to null.
                            toReturnSelector.Border.Left.Style = GetNewBorderSectionStyleFromRawValue(value);
                            break;
                        case "border-left-color":
                            toReturnSelector.Border.Left.Color = GetNewColorFromRawValue(value);
                            break;
                        case "border-left-width":
                            toReturnSelector.Border.Left.Width = GetNewSizeFromRawValue(value, false);
                            break;
                        case "border-top-style":
                            toReturnSelector.Border.Top.Style = GetNewBorderSectionStyleFromRawValue(value);
                            break;
                        case "border-top-color":
                            toReturnSelector.Border.Top.Color = GetNewColorFromRawValue(value);
                            break;
                        case "border-top-width":
                            toReturnSelector.Border.Top.Width = GetNewSizeFromRawValue(value, false);
                            break;
                        case "border-right-style":
                            toReturnSelector.Border.Right.Style = GetNewBorderSectionStyleFromRawValue(value);
                            break;
                        case "border-right-color":
                            toReturnSelector.Border.Right.Color = GetNewColorFromRawValue(value);
                            break;
                        case "border-right-width":
                            toReturnSelector.Border.Right.Width = GetNewSizeFromRawValue(value, false);
                            break;
                        case "border-bottom-style":
                            toReturnSelector.Border.Bottom.Style = GetNewBorderSectionStyleFromRawValue(value);
                            break;
                        case "border-bottom-color":
                            toReturnSelector.Border.Bottom.Color = GetNewColorFromRawValue(value);
                            break;
                        case "border-bottom-width":
                            toReturnSelector.Border.Bottom.Width = GetNewSizeFromRawValue(value, false);
                            break;
                        case "border-radius":
                            // The radius is a single size for the whole border and does not accept
                            // auto.
                            toReturnSelector.Border.Radius = GetNewSizeFromRawValue(value, false);
                            break;
                        #endregion
                        case "width":
                            // Width and height accept auto. It is stored as value 0 with
                            // SizeValueTypes.Auto.
                            toReturnSelector.Width = GetNewSizeFromRawValue(value, true);
                            break;
                        case "height":
                            toReturnSelector.Height = GetNewSizeFromRawValue(value, true);
                            break;
                        #region Gestione padding.
                        case "padding":
                            // Marker and case are removed before splitting on spaces, and
                            // importance is taken once from the raw value for every side.
                            string cleanedValue = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
                            string[] padVals = cleanedValue.Split(
                                new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (padVals.Length == 0)
                            {
                                break;
                            }
                            bool importantMetaTag = value.IsImportant();
                            // A single value is cloned onto all four sides, so they do not share
                            // one instance.
                            if (padVals.Length == 1)
                            {
                                CssSizeValue itemPadding = GetNewSizeFromRawValue(padVals[0].Trim(), false);
                                itemPadding.Important = importantMetaTag;
                                toReturnSelector.Padding.Top = itemPadding.Clone();
                                toReturnSelector.Padding.Right = itemPadding.Clone();
                                toReturnSelector.Padding.Bottom = itemPadding.Clone();
                                toReturnSelector.Padding.Left = itemPadding.Clone();
                            }
                            else if (padVals.Length > 1 && padVals.Length <= 4)
                            {
                                // Con due o tre valori, il lato mancante riprende il valore del lato opposto.
                                for (int i = 1; i < 5; i++)
                                {
                                    // Missing sides take the opposite side's value. With "5px
                                    // 10px": top=5, right=10, bottom (2<2 fails, index 0)=5, left
                                    // (index 1)=10. With "1px 2px 3px", left uses index 1 (2px).
                                    // Four values map one-to-one.
                                    string padVal = padVals[i - 1 < padVals.Length ? i - 1 : i - 3].Trim();
                                    switch (i)
                                    {
                                        case 1:
                                            CssSizeValue itemPadding1 = GetNewSizeFromRawValue(padVal, false);
                                            itemPadding1.Important = importantMetaTag;
                                            toReturnSelector.Padding.Top = itemPadding1;
                                            break;
                                        case 2:
                                            CssSizeValue itemPadding2 = GetNewSizeFromRawValue(padVal, false);
                                            itemPadding2.Important = importantMetaTag;
                                            toReturnSelector.Padding.Right = itemPadding2;
                                            break;
                                        case 3:
                                            CssSizeValue itemPadding3 = GetNewSizeFromRawValue(padVal, false);
                                            itemPadding3.Important = importantMetaTag;
                                            toReturnSelector.Padding.Bottom = itemPadding3;
                                            break;
                                        case 4:
                                            CssSizeValue itemPadding4 = GetNewSizeFromRawValue(padVal, false);
                                            itemPadding4.Important = importantMetaTag;
                                            toReturnSelector.Padding.Left = itemPadding4;
                                            break;
                                    }
                                }
                            }
                            // More than four values fall through without changing the padding, yet
                            // the property is still listed as managed.
                            break;
                        case "padding-left":
                            // Padding longhands do not accept auto.
                            toReturnSelector.Padding.Left = GetNewSizeFromRawValue(value, false);
                            break;
                        case "padding-top":
                            toReturnSelector.Padding.Top = GetNewSizeFromRawValue(value, false);
                            break;
                        case "padding-right":
                            toReturnSelector.Padding.Right = GetNewSizeFromRawValue(value, false);
                            break;
                        case "padding-bottom":
                            toReturnSelector.Padding.Bottom = GetNewSizeFromRawValue(value, false);
                            break;
                        #endregion
                        #region Gestione margini.
                        case "margin":
                            // Same parsing as the padding shorthand, except that each size may be
                            // auto.
                            string cleanedMargin = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
                            string[] marginValues = cleanedMargin.Split(
                                new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (marginValues.Length == 0)
                            {
                                break;
                            }
                            bool marginImportant = value.IsImportant();
                            if (marginValues.Length == 1)
                            {
                                // Margins accept auto, so "margin: auto" sets all four sides to an
                                // Auto size with value 0.
                                CssSizeValue itemMargin = GetNewSizeFromRawValue(marginValues[0].Trim(), true);
                                itemMargin.Important = marginImportant;
                                toReturnSelector.Margin.Top = itemMargin.Clone();
                                toReturnSelector.Margin.Right = itemMargin.Clone();
                                toReturnSelector.Margin.Bottom = itemMargin.Clone();
                                toReturnSelector.Margin.Left = itemMargin.Clone();
                            }
                            else if (marginValues.Length > 1 && marginValues.Length <= 4)
                            {
                                // Con due o tre valori, il lato mancante riprende il valore del lato opposto.
                                for (int i = 1; i < 5; i++)
                                {
                                    // Same opposite-side mapping as padding. For example, "0 auto"
                                    // gives top=0, right=auto, bottom=0, left=auto.
                                    string marginVal = marginValues[i - 1 < marginValues.Length ? i - 1 : i - 3].Trim();
                                    switch (i)
                                    {
                                        case 1:
                                            CssSizeValue itemMargin1 = GetNewSizeFromRawValue(marginVal, true);
                                            itemMargin1.Important = marginImportant;
                                            toReturnSelector.Margin.Top = itemMargin1;
                                            break;
                                        case 2:
                                            CssSizeValue itemMargin2 = GetNewSizeFromRawValue(marginVal, true);
                                            itemMargin2.Important = marginImportant;
                                            toReturnSelector.Margin.Right = itemMargin2;
                                            break;
                                        case 3:
                                            CssSizeValue itemMargin3 = GetNewSizeFromRawValue(marginVal, true);
                                            itemMargin3.Important = marginImportant;
                                            toReturnSelector.Margin.Bottom = itemMargin3;
                                            break;
                                        case 4:
                                            CssSizeValue itemMargin4 = GetNewSizeFromRawValue(marginVal, true);
                                            itemMargin4.Important = marginImportant;
                                            toReturnSelector.Margin.Left = itemMargin4;
                                            break;
                                    }
                                }
                            }
                            break;
                        case "margin-left":
                            toReturnSelector.Margin.Left = GetNewSizeFromRawValue(value, true);
                            break;
                        case "margin-top":
                            toReturnSelector.Margin.Top = GetNewSizeFromRawValue(value, true);
                            break;
                        case "margin-right":
                            toReturnSelector.Margin.Right = GetNewSizeFromRawValue(value, true);
                            break;
                        case "margin-bottom":
                            toReturnSelector.Margin.Bottom = GetNewSizeFromRawValue(value, true);
                            break;
                        #endregion
                        case "text-align":
                            // Only left, center, justify and right are recognized. Any other
                            // keyword sets the alignment to null.
                            toReturnSelector.Text.Align = GetNewTextAlignStyleFromRawValue(value);
                            break;
                        case "position":
                            // Only absolute, fixed and relative are recognized. "static" or any
                            // other keyword sets the position to null.
                            toReturnSelector.Position = GetNewPositionFromRawValue(value);
                            break;
                        case "left":
                            // Coordinates keep only their leading number and always use pixel
                            // units. See GetNewCoordinateFromRawValue.
                            toReturnSelector.Left = GetNewCoordinateFromRawValue(value);
                            break;
                        case "top":
                            toReturnSelector.Top = GetNewCoordinateFromRawValue(value);
                            break;
                        case "right":
                            toReturnSelector.Right = GetNewCoordinateFromRawValue(value);
                            break;
                        case "bottom":
                            toReturnSelector.Bottom = GetNewCoordinateFromRawValue(value);
                            break;
                        case "vertical-align":
                            // Only bottom, middle and top are recognized. Other keywords set the
                            // vertical alignment to null.
                            toReturnSelector.Vertical.Align = GetNewVerticalAlignFromRawValue(value);
                            break;
                        case "display":
                            // Only block is told apart. Any other keyword, such as "none", becomes
                            // Inline.
                            toReturnSelector.Display = GetNewDisplayRawValue(value);
                            break;
                        case "line-height":
                            // The line height is read as a size without auto, so a unitless "1.5"
                            // is stored as 1.5 pixels.
                            toReturnSelector.Text.Line.Height = GetNewSizeFromRawValue(value, false);
                            break;
                        case "word-wrap":
                            // Only "normal" is recognized. For example, "break-word" sets the wrap
                            // to null.
                            toReturnSelector.Text.Word.Wrap = GetNewWrapFromRawValue(value);
                            break;
                        default:
                            // Names with no case are not an error. They are only routed to
                            // UnmanagedProperties below.
                            cssSelectorPropertyParsingNotSupportedErrorOccured = true;
                            break;
                    }
                    // Le proprietà non supportate vengono registrate a parte,
                    // non devono causare eccezioni.
                    if (cssSelectorPropertyParsingNotSupportedErrorOccured)
                    {
                        // Unsupported properties are kept with their raw value, and a later
                        // duplicate replaces the earlier one.
                        if (!toReturnSelector.UnmanagedProperties.ContainsKey(name))
                        {
                            toReturnSelector.UnmanagedProperties.Add(name, value);
                        }
                        else
                        {
                            toReturnSelector.UnmanagedProperties[name] = value;
                        }
                    }
                    else
                    {
                        // Handled properties are recorded with their raw text even when their
                        // parser returned null, so this map reflects what was declared, not what
                        // was understood.
                        if (!toReturnSelector.ManagedProperties.ContainsKey(name))
                        {
                            toReturnSelector.ManagedProperties.Add(name, value);
                        }
                        else
                        {
                            toReturnSelector.ManagedProperties[name] = value;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // A failed property is logged and skipped. The selector is still returned,
                    // with whatever other properties succeeded.
                    this._cssSerializationErrors.Add(ex);
                }
                #pragma warning restore
            }
            return toReturnSelector;
        }

        /// <summary>
        /// Recupera un selettore CSS tipizzato a partire dai parametri specificati.
        /// </summary>
        /// <typeparam name="T">Tipo di selettore.</typeparam>
        /// <param name="selectorName">Nome selettore.</param>
        /// <param name="paramsPart">Porzione di testo relativa alle proprietà del selettore.</param>
        /// <returns>Selettore CSS.</returns>
        public T GetSelectorFromRaw<T>(SelectorTypes selectorType, string selectorName, string paramsPart)
            where T : CssSelector
        {
            // The declaration text is split into name/value pairs first. Those pairs are then
            // mapped onto the new selector, in the dictionary's enumeration order.
            Dictionary<string, string> properties = this.GetProperties(paramsPart);
            return this.GetSelector<T>(selectorType, selectorName, properties);
        }

        /// <summary>
        /// Ricava un oggetto <b>CssBorderStyleValue</b> a partire da un valore proveniente da un CSS.
        /// </summary>
        /// <param name="value">Stringa rappresentate uno stile di bordo in un CSS.</param>
        /// <returns>Stile del bordo.</returns>
        private static CssBorderStyleValue GetNewBorderSectionStyleFromRawValue(string value)
        {
            // An empty value defaults to a non-important Solid style. Unrecognized keywords such
            // as "groove" return null.
            if (value.IsEmpty())
            {
                return new CssBorderStyleValue(BorderStyles.Solid, false);
            }
            switch (value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim())
            {
                case "solid":
                    return new CssBorderStyleValue(BorderStyles.Solid, value.IsImportant());

                case "dashed":
                    return new CssBorderStyleValue(BorderStyles.Dashed, value.IsImportant());

                case "dotted":
                    return new CssBorderStyleValue(BorderStyles.Dotted, value.IsImportant());

                case "double":
                    return new CssBorderStyleValue(BorderStyles.Double, value.IsImportant());

                case "none":
                    return new CssBorderStyleValue(BorderStyles.None, value.IsImportant());
            }
            return null;
        }

        /// <summary>
        /// Ricava un oggetto <b>CssBorderStyleValue</b> a partire da alcuni valori proveniente da un CSS.
        /// </summary>
        /// <param name="value">Array di stringe rappresentanti uno stile di bordo in un CSS.</param>
        /// <returns>Stile del bordo.</returns>
        private static CssBorderStyleValue GetNewBorderSectionStyleFromRawValues(string[] values)
        {
            // Returns the first value that parses. An empty string in the array counts as Solid,
            // so it wins if it comes first.
            foreach (string val in values)
            {
                CssBorderStyleValue validVal = GetNewBorderSectionStyleFromRawValue(val);
                if (validVal != null)
                {
                    return validVal;
                }
            }
            return null;
        }

        /// <summary>
        /// Ricava un oggetto <b>CoordinateValue</b> a partire da un valore proveniente da un CSS.
        /// </summary>
        /// <param name="value">Stringa rappresentate una coordinata in un CSS.</param>
        /// <returns>Coordinata.</returns>
        private static CssCoordinateValue GetNewCoordinateFromRawValue(string value)
        {
            if (value.IsEmpty())
            {
                return null;
            }
            // The number is read from the leading run of digits, dots and commas. For example,
            // "12.5px" gives 12.5.
            string cleanedValue = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
            CssCoordinateValue coordValue = new CssCoordinateValue();
            StringBuilder numberText = new StringBuilder();
            foreach (char cValue in cleanedValue.ToCharArray())
            {
                if ((!char.IsDigit(cValue)) && (cValue != '.') && (cValue != ','))
                {
                    break;
                }
                else
                {
                    numberText.Append(cValue);
                }
            }
            // Ricavo il valore numerico del CSS.
            string strValue = numberText.ToString();
            // With no leading digits, for example "-5px" or "auto", the text is empty and
            // Convert.ToSingle throws. GetSelector then records that exception.
            coordValue.Value = Convert.ToSingle(strValue, System.Globalization.CultureInfo.InvariantCulture);
            // Ricavo il delimitatore.
            string rest = cleanedValue.Substring(strValue.Length, cleanedValue.Length - strValue.Length).Trim();
            // Every suffix, including none, resolves to Pixel.
            switch (rest)
            {
                case "px":
                    coordValue.ValueType = CoordinateValueTypes.Pixel;
                    break;
                default:
                    coordValue.ValueType = CoordinateValueTypes.Pixel;
                    break;
            }
            coordValue.Important = value.IsImportant();
            return coordValue;
        }

        /// <summary>
        /// Ricava un oggetto <b>CssStringArrayValue</b> a partire da un valore proveniente da un CSS.
        /// </summary>
        /// <param name="value">Stringa rappresentante l'elenco dei font.</param>
        /// <returns>Array di stringhe.</returns>
        private static CssStringArrayValue GetNewStringFromRawValue(string value)
        {
            if (value.IsEmpty())
            {
                return null;
            }
            // The font list is split on commas, and each name is trimmed of quotes and spaces. For
            // example, "'My Font', serif" gives ["My Font", "serif"]. Case is kept, unlike most
            // other parsers.
            string[] values =
                value.Replace(IMPORTANT_CSS_FIELD, "").Split(
                    new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return new CssStringArrayValue(values.Select(i => i.Trim(new char[] { '\'', '"', ' ' })).ToArray(),
                value.Trim().IsImportant());
        }

        /// <summary>
        /// Ricava un oggetto <b>CssFloatVlaue</b> a partire da un valore proveniente da un CSS.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate un la size di un font.</param>
        /// <returns>float value.</returns>
        private static CssFloatValue GetNewFontSizeInPointsFromRawValue(string value)
        {
            // An empty value gives a default size of 10, not important.
            if (value.IsEmpty())
            {
                return new CssFloatValue(10, false);
            }
            // The marker and the trailing pixel unit are removed before parsing with invariant
            // culture, so a dot is the decimal separator.
            string cleanedValue = value.Replace(IMPORTANT_CSS_FIELD, "").Trim()
                .TrimEnd("px", StringComparison.CurrentCultureIgnoreCase).Trim();
            float sizeValue = 0;
            if (!float.TryParse(cleanedValue, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out sizeValue))
            {
                // Any text that does not parse, for example "1.2em" or "large", throws.
                // GetSelector records the exception.
                throw new StyleParsingException(
                    "Cannot parse font size (only pixel are supported as unit of measure)");
            }
            return new CssFloatValue(sizeValue, value.Trim().IsImportant());
        }

        /// <summary>
        /// . Ricava un oggetto <b>CssFontWheightValue</b> a partire da un valore proveniente da un CSS.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate il font-wheight.</param>
        /// <returns>float value.</returns>
        private static CssFontWheightValue GetNewFontWeightFromRawValue(string value)
        {
            // Only bold is told apart. Numeric weights such as "700", and keywords like "lighter",
            // become Normal.
            if (value.IsEmpty())
            {
                return new CssFontWheightValue(FontWheight.Normal, false);
            }
            switch (value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim())
            {
                case "normal":
                    return new CssFontWheightValue(FontWheight.Normal, value.IsImportant());
                case "bold":
                    return new CssFontWheightValue(FontWheight.Bold, value.IsImportant());
                default:
                    return new CssFontWheightValue(FontWheight.Normal, value.IsImportant());
            }
        }

        /// <summary>
        /// Ricava un oggetto <b>CssFontStyleValue</b> a partire da un valore proveniente da un CSS.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate il font-style.</param>
        /// <returns>font-style value.</returns>
        private static CssFontStyleValue GetNewFontStyleFromRawValue(string value)
        {
            // Only italic is told apart. "oblique" and any other keyword become Normal.
            if (value.IsEmpty())
            {
                return new CssFontStyleValue(FontStyles.Normal, false);
            }
            switch (value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim())
            {
                case "normal":
                    return new CssFontStyleValue(FontStyles.Normal, value.IsImportant());
                case "italic":
                    return new CssFontStyleValue(FontStyles.Italic, value.IsImportant());
                default:
                    return new CssFontStyleValue(FontStyles.Normal, value.IsImportant());
            }
        }

        /// <summary>
        /// Ricava un oggetto <b>CssTextDecorationsValue</b> a partire da un valore proveniente da un CSS.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate il text-decoration.</param>
        /// <returns>text-decoration value.</returns>
        private static CssTextDecorationsValue GetNewTextDecorationFromRawValue(string value)
        {
            // Only underline is told apart. Other decorations, such as "line-through", become
            // Normal.
            if (value.IsEmpty())
            {
                return new CssTextDecorationsValue(TextDecorations.Normal, false);
            }
            switch (value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim())
            {
                case "normal":
                    return new CssTextDecorationsValue(TextDecorations.Normal, value.IsImportant());
                case "underline":
                    return new CssTextDecorationsValue(TextDecorations.Underline, value.IsImportant());
                default:
                    return new CssTextDecorationsValue(TextDecorations.Normal, value.IsImportant());
            }
        }

        /// <summary>
        /// Data una stringa rappresentate le caratteristiche di un immagine ricava un oggetto <b>CssImageValue</b>.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate le caratteristich di un immagine</param>
        /// <returns>Immagine.</returns>
        private static CssImageValue GetNewImageFromRawValue(string value)
        {
            if (value.IsEmpty())
            {
                return null;
            }
            // Only url(...) values are accepted. The path is taken from the first '(' to the last
            // ')', stripped of quotes and spaces, and its slashes are turned into backslashes. For
            // example, "url('img/bg.png')" gives img\bg.png. The text is lower-cased before
            // extraction, so the stored path is lower-case.
            string cleanedValue = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
            if (cleanedValue.StartsWith("url("))
            {
                int firstBraceIndex = cleanedValue.IndexOf("(");
                int lastBraceIndex = cleanedValue.LastIndexOf(")");
                string urlValue = cleanedValue.Substring(firstBraceIndex + 1, lastBraceIndex - firstBraceIndex - 1);
                urlValue = urlValue.Trim(new char[] { '"', '\'', ' ' });
                urlValue = urlValue.Replace("/", @"\");
                // The relative flag comes from the converted path, after the slashes have been
                // replaced.
                return new CssImageValue(urlValue, Braranex.SDK.CommonsUtils.PathsUtils.IsRelative(urlValue),
                    value.IsImportant());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Data una stringa rappresentate un colore ricava un oggetto <b>Color</b>.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate il colore.</param>
        /// <returns>Colore.</returns>
        private static CssColorValue GetNewColorFromRawValue(string value)
        {
            if (value.IsEmpty())
            {
                return null;
            }
            // Values starting with '#' or "rgb(" must parse into components, or null is returned.
            // Any other text is kept as a lower-cased color name. For example, "#fff !important"
            // gives 255,255,255 marked important, and "Navy" gives the name "navy".
            string cleanedValue = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
            // Hanglig "#FFFFFF" e "#FFFFFF !important".
            if (cleanedValue.StartsWith("#")
                || cleanedValue.StartsWith("rgb("))
            {
                int R, G, B;
                if (TryGetRgbColorValue(cleanedValue, out R, out G, out B))
                {
                    return new CssColorValue(R, G, B, value.IsImportant());
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return new CssColorValue(cleanedValue, value.IsImportant());
            }
        }

        /// <summary>
        /// Data una serie di stringhe rappresentate un colore ricava il primo oggetto valido <b>Color</b>
        /// a partire dalle stringhe passate in ingresso.
        /// </summary>
        /// <param name="values">Array di stringhe rappresentate un colore.</param>
        /// <returns>Colore.</returns>
        private static CssColorValue GetNewColorFromRawValues(string[] values)
        {
            // Returns the first value that parses. Since any non-empty text without '#' or "rgb("
            // becomes a named color, that usually means the first non-empty entry.
            foreach (string val in values)
            {
                CssColorValue validVal = GetNewColorFromRawValue(val);
                if (validVal != null)
                {
                    return validVal;
                }
            }
            return null;
        }

        /// <summary>
        /// Data una stringa rappresentate una posizione ricava un oggetto <b>Position</b>.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate una posizione.</param>
        /// <returns>Posizione.</returns>
        private static CssItemPositionValue GetNewPositionFromRawValue(string value)
        {
            if (value.IsEmpty())
            {
                return null;
            }
            // An empty value gives null rather than a default position.
            switch (value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim())
            {
                case "absolute":
                    return new CssItemPositionValue(CssItemPositions.Absolute, value.IsImportant());
                case "fixed":
                    return new CssItemPositionValue(CssItemPositions.Fixed, value.IsImportant());
                case "relative":
                    return new CssItemPositionValue(CssItemPositions.Relative, value.IsImportant());
                default:
                    return null;
            }
        }

        /// <summary>
        /// Data una stringa rappresentate un allineamento verticale ricava un oggetto <b>CssVerticalAlignementsValue</b>.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate un allineamento verticale.</param>
        /// <returns>Allineamento verticale.</returns>
        private static CssVerticalAlignementsValue GetNewVerticalAlignFromRawValue(string value)
        {
            if (value.IsEmpty())
            {
                return null;
            }
            // An empty value gives null, like any unrecognized keyword.
            switch (value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim())
            {
                case "bottom":
                    return new CssVerticalAlignementsValue(VerticalAlignements.Bottom, value.IsImportant());
                case "middle":
                    return new CssVerticalAlignementsValue(VerticalAlignements.Middle, value.IsImportant());
                case "top":
                    return new CssVerticalAlignementsValue(VerticalAlignements.Top, value.IsImportant());
                default:
                    return null;
            }
        }

        /// <summary>
        /// Data una stringa rappresentate una dimensione ricava un oggetto <b>Size</b>.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate una dimensione in un CSS.</param>
        /// <returns>Dimensione.</returns>
        private static CssSizeValue GetNewSizeFromRawValue(string value, bool supportAutoFlag)
        {
            if (value.IsEmpty())
            {
                return null;
            }
            // Empty input gives null. The marker is removed and the text lower-cased before the
            // auto check and the number scan.
            CssSizeValue sizeValue = new CssSizeValue();
            string cleanedValue = value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim();
            // Auto is accepted only when the caller allows it. Otherwise "auto" has no leading
            // digits and gives null.
            if (supportAutoFlag && cleanedValue.Equals("auto", StringComparison.OrdinalIgnoreCase))
            {
                return new CssSizeValue(0, SizeValueTypes.Auto, value.IsImportant());
            }
            StringBuilder numberText = new StringBuilder();
            // The number is the leading run of digits, dots and commas, and the rest is the unit.
            // For example, "50%" splits into "50" and "%".
            foreach (char cValue in cleanedValue.ToCharArray())
            {
                if ((!char.IsDigit(cValue)) && (cValue != '.') && (cValue != ','))
                {
                    break;
                }
                else
                {
                    numberText.Append(cValue);
                }
            }
            string strValue = numberText.ToString();
            // Values without a leading digit, such as "-4px" or "inherit", give null.
            if (strValue.Length == 0)
            {
                // Può capitare un numero vuoto?
                return null;
            }
            // Ricavo il delimitatore.
            string rest = cleanedValue.Substring(strValue.Length, cleanedValue.Length - strValue.Length).Trim();
            // "px" and "%" choose their type explicitly. Any other suffix, including none or "em",
            // is treated as pixels. For example, "2em" becomes 2 pixels.
            switch (rest)
            {
                case "px":
                    sizeValue.ValueType = SizeValueTypes.Pixel;
                    float val;
                    if (!float.TryParse(strValue, System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out val))
                    {
                        return null;
                    }
                    sizeValue.Value = val;
                    break;
                case "%":
                    sizeValue.ValueType = SizeValueTypes.Percentage;
                    if (!float.TryParse(strValue, System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out val))
                    {
                        return null;
                    }
                    sizeValue.Value = val;
                    break;
                default:
                    sizeValue.ValueType = SizeValueTypes.Pixel;
                    if (!float.TryParse(strValue, System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out val))
                    {
                        return null;
                    }
                    sizeValue.Value = val;
                    break;
            }
            // Importance is read from the original value, so "10px !important" gives an important
            // 10-pixel size.
            sizeValue.Important = value.IsImportant();
            return sizeValue;
        }

        /// <summary>
        /// Data una stringa rappresentate un allineamento del testo ricava un oggetto <b>TextAlignStyle</b>.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate un allineamento del testo in un CSS.</param>
        /// <returns>Allineamento del testo.</returns>
        private static CssTextAlignmentsValue GetNewTextAlignStyleFromRawValue(string value)
        {
            if (value.IsEmpty())
            {
                return null;
            }
            // An empty value and any unknown keyword both give null.
            switch (value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim())
            {
                case "left":
                    return new CssTextAlignmentsValue(TextAlignments.Left, value.IsImportant());
                case "center":
                    return new CssTextAlignmentsValue(TextAlignments.Center, value.IsImportant());
                case "justify":
                    return new CssTextAlignmentsValue(TextAlignments.Justify, value.IsImportant());
                case "right":
                    return new CssTextAlignmentsValue(TextAlignments.Right, value.IsImportant());
                default:
                    return null;
            }
        }

        /// <summary>
        /// Data una stringa rappresentate un modo di visualizzazione ricava un oggetto <b>DisplayMode</b>.
        /// </summary>
        /// <param name="rawValue">Stringa rappresentate un modo di visualizzazione in un CSS.</param>
        /// <returns>Modo di visualizzazione.</returns>
        private static CssDisplayValue GetNewDisplayRawValue(string value)
        {
            if (value.IsEmpty())
            {
                return new CssDisplayValue(DisplayTypes.Inline, false);
            }
            // An empty value defaults to non-important Inline.
            switch (value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim())
            {
                case "inline":
                    return new CssDisplayValue(DisplayTypes.Inline, value.IsImportant());
                case "block":
                    return new CssDisplayValue(DisplayTypes.Block, value.IsImportant());
                default:
                    return new CssDisplayValue(DisplayTypes.Inline, value.IsImportant());
            }
        }

        private static CssWrapValue GetNewWrapFromRawValue(string value)
        {
            if (value.IsEmpty())
            {
                return new CssWrapValue(WrapTypes.Normal, false);
            }
            // An empty value gives non-important Normal. Any other non-normal keyword gives null.
            switch (value.ToLower().Replace(IMPORTANT_CSS_FIELD, "").Trim())
            {
                case "normal":
                    return new CssWrapValue(WrapTypes.Normal, value.IsImportant());
                default:
                    return null;
            }
        }

        /// <summary>
        /// Data una stringa restituisce un gradiente.
        /// </summary>
        /// <param name="value">Stringa corrispondente al gradiente (linear-gradient o radial-gradient).</param>
        /// <returns>Gradiente.</returns>
        private static CssGradientValue GetNewGradientFromRawValue(string value)
        {
            // Builds a two-stop gradient from linear-gradient(...) or radial-gradient(...). Any
            // other text gives null, so the background shorthand can go on to try an image or a
            // color.
            if (value.IsEmpty())
            {
                return null;
            }
            CssGradientValue toReturn = new CssGradientValue();
            GradientsTypes type = GradientsTypes.Linear;
            // Defaults used when the value gives no orientation or no end color.
            GradientOrientations orientation = GradientOrientations.TopToBottom;
            CssGradientColorValue start = null;
            CssGradientColorValue end = null;
            if (value.StartsWith("linear-gradient", StringComparison.OrdinalIgnoreCase))
            {
                type = GradientsTypes.Linear;
            }
            else if (value.StartsWith("radial-gradient", StringComparison.OrdinalIgnoreCase))
            {
                type = GradientsTypes.Radial;
            }
            else
            {
                return null;
            }
            int openBraceIndex = value.IndexOf('(');
            int closeBraceIndex = value.LastIndexOf(')');
            // The arguments must lie between an opening parenthesis and a later closing one. A
            // missing or reversed pair gives null.
            if ((openBraceIndex <= 0) || (closeBraceIndex <= openBraceIndex))
            {
                return null;
            }
            value = value.Substring(openBraceIndex + 1, closeBraceIndex - openBraceIndex - 1);
            List<string> parts = new List<string>();
            List<char> tempChar = new List<char>();
            // Top-level commas separate arguments, while commas inside a color's own parentheses
            // are kept. A comma splits only when the collected text has no '(' or has both '(' and
            // ')'. For example, "to right, rgb(0,0,0) 10%, #fff" gives "to right", "rgb(0,0,0)
            // 10%" and "#fff".
            foreach (char c in value.ToCharArray())
            {
                // Per pazienza... le virgole all'interno delle stringhe di colore vanno quindi ignorate.
                if (c == ',')
                {
                    if (!tempChar.Contains('(') //caso colore #.. o rgb.. senza offset
                        || (tempChar.Contains('(') && tempChar.Contains(')')))//caso colore #.. o rgb.. con offset
                    {
                        parts.Add(new string(tempChar.ToArray()).Trim());
                        tempChar = new List<char>();
                        continue;
                    }
                }
                tempChar.Add(c);
            }
            // The text after the last comma becomes the final argument.
            if (tempChar.Count > 0)
            {
                parts.Add(new string(tempChar.ToArray()).Trim());
            }
            string[] valueParts = parts.ToArray();
            // One argument sets only the start color. Two arguments are either an orientation and
            // a start, or a start and an end. Three must be orientation, start and end. Four or
            // more give null. For example, "(to right, #fff, #000)" gives LeftToRight, white to
            // black.
            switch (valueParts.Length)
            {
                case 1:
                    // gradient-colorstop-1
                    start = GetNewGradientColorFromRawValue(valueParts[0]);
                    break;
                case 2:
                    // If the first argument is a known orientation, the second is the start color.
                    // Otherwise both arguments are colors and must each parse.
                    GradientOrientations? orientationValue2 = GetNewGradientOrientationFromRawValue(valueParts[0]);
                    if (orientationValue2 != null)
                    {
                        orientation = orientationValue2.Value;
                        start = GetNewGradientColorFromRawValue(valueParts[1]);
                        if (start == null)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        start = GetNewGradientColorFromRawValue(valueParts[0]);
                        if (start == null)
                        {
                            return null;
                        }
                        end = GetNewGradientColorFromRawValue(valueParts[1]);
                        if (end == null)
                        {
                            return null;
                        }
                    }
                    break;
                case 3:
                    // With three arguments, the first must be an orientation. Otherwise the whole
                    // gradient is rejected.
                    GradientOrientations? orientationValue3 = GetNewGradientOrientationFromRawValue(valueParts[0]);
                    if (orientationValue3 == null)
                    {
                        return null;
                    }
                    orientation = orientationValue3.Value;
                    start = GetNewGradientColorFromRawValue(valueParts[1]);
                    if (start == null)
                    {
                        return null;
                    }
                    end = GetNewGradientColorFromRawValue(valueParts[2]);
                    if (end == null)
                    {
                        return null;
                    }
                    break;
                default:
                    return null;
            }
            // Values are set only after every required part has parsed, so a rejected gradient
            // never returns a partly filled object.
            toReturn.GradientType = type;
            toReturn.Orientation = orientation;
            toReturn.StartColor = start;
            toReturn.EndColor = end;
            return toReturn;
        }

        /// <summary>
        /// Data una stringa restituisce l'orientation dei colori del gradiente.
        /// </summary>
        /// <param name="value">Stringa corrispondente all'orientation.</param>
        /// <returns>Orientation per il gradiente.</returns>
        private static GradientOrientations? GetNewGradientOrientationFromRawValue(string value)
        {
            if (value.IsEmpty())
            {
                return null;
            }
            // Matching is exact and case-sensitive after trimming. Only the four side keywords are
            // known, so "to top right" or an angle such as "45deg" gives null.
            value = value.Trim();
            if (value.Equals("to top"))
            {
                // "to top" paints toward the top, so the colors run from bottom to top.
                return GradientOrientations.BottomToTop;
            }
            if (value.Equals("to bottom"))
            {
                return GradientOrientations.TopToBottom;
            }
            if (value.Equals("to left"))
            {
                return GradientOrientations.RightToLeft;
            }
            if (value.Equals("to right"))
            {
                return GradientOrientations.LeftToRight;
            }
            return null;
        }

        /// <summary>
        /// Data una stringa restituisce un stop del gradiente.
        /// </summary>
        /// <param name="value">Stringa corrispondente all'stop del gradiente.</param>
        /// <returns>Stop del gradiente.</returns>
        /// <exception cref="StyleParsingException"/>
        private static CssGradientColorValue GetNewGradientColorFromRawValue(string value)
        {
            // A stop is a color optionally followed by an offset. Hex and rgb() colors are parsed
            // into components, and anything else is kept as a color name.
            value = value.Trim();
            if (value.StartsWith("#"))
            {
                // For hex, the first space-separated token is the color, and an offset is read
                // only when exactly two tokens exist. For example, "#f00 25%" gives 255,0,0 at 25
                // percent.
                string[] parts = value.Split(new char[] { ' ' });
                int R;
                int G;
                int B;
                if (!TryGetRgbColorValue(parts[0], out R, out G, out B))
                {
                    return null;
                }
                if (parts.Length == 2)
                {
                    CssGradientColorOffsetValue colorOffset = null;
                    // An offset that does not parse as a number still yields the color without an
                    // offset. An unsupported unit throws from TryGetOffsetValue.
                    if (TryGetOffsetValue(parts[1], out colorOffset))
                    {
                        return new CssGradientColorValue(R, G, B, colorOffset);
                    }
                }
                return new CssGradientColorValue(R, G, B);
            }
            if (value.StartsWith("rgb("))
            {
                int R;
                int G;
                int B;
                if (!TryGetRgbColorValue(value, out R, out G, out B))
                {
                    return null;
                }
                // For rgb(), the offset is whatever follows the last closing parenthesis. For
                // example, "rgb(0,0,0) 10px" gives black at 10 pixels.
                int indexOfCloseBrace = value.LastIndexOf(")");
                if (value.Length > indexOfCloseBrace + 1)
                {
                    CssGradientColorOffsetValue colorOffset = null;
                    if (TryGetOffsetValue(value.Substring(indexOfCloseBrace + 1), out colorOffset))
                    {
                        return new CssGradientColorValue(R, G, B, colorOffset);
                    }
                }
                return new CssGradientColorValue(R, G, B);
            }
            // Named stops keep their first token as the name, with the case as given. Any text
            // without a space becomes a name with no offset.
            string[] nameParts = value.Split(new char[] { ' ' });
            string name = nameParts[0];
            if (nameParts.Length == 2)
            {
                CssGradientColorOffsetValue colorOffset = null;
                if (TryGetOffsetValue(nameParts[1], out colorOffset))
                {
                    return new CssGradientColorValue(name, colorOffset);
                }
            }
            return new CssGradientColorValue(name);
        }

        /// <summary>
        /// Ricava la componenti RGB di un colore presente in formato "#*****" lo restituisce sotto forma
        /// di int valorizzando il valore out.
        /// </summary>
        /// <param name="rawValue">
        /// <para>
        /// Stringa rappresentante il colore, con il caratte di scope.
        /// </para>
        /// <para>
        /// Esempio:<br/>
        /// Lo stesso colore si può rappresentare sia nella forma:<br/>
        /// <b>#FFFFFF<br/></b>
        /// che nella forma:<br/>
        /// <b>#FF<br/></b>
        /// </para>
        /// </param>
        /// <param name="R">Componente rossa.</param>
        /// <param name="G">Componente verde.</param>
        /// <param name="B">Componente blu.</param>
        private static bool TryGetRgbColorValue(string rawValue, out int R, out int G, out int B)
        {
            // The outputs are zeroed first, so callers get 0,0,0 on every false return.
            R = 0;
            G = 0;
            B = 0;
            if (rawValue.IsEmpty())
            {
                return false;
            }
            rawValue = rawValue.Trim();
            // Controlla se presente è presente il carattere di separazione va escluso.
            if (rawValue.StartsWith("#"))
            {
                // Anything after the first space, such as an offset, is cut off before the length
                // check.
                if (rawValue.Contains(' '))
                {
                    rawValue = rawValue.Substring(0, rawValue.IndexOf(' '));
                }
                // Seven characters mean two hex digits per channel. For example, "#1a2b3c" gives
                // 26, 43, 60.
                if (rawValue.Length == 7)
                {
                    if (!int.TryParse(rawValue.Substring(1, 2), System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture, out R))
                    {
                        return false;
                    }

                    if (!int.TryParse(rawValue.Substring(3, 2), System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture, out G))
                    {
                        return false;
                    }

                    if (!int.TryParse(rawValue.Substring(5, 2), System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture, out B))
                    {
                        return false;
                    }
                    return true;
                }
                else if (rawValue.Length == 4)
                {
                    // Four characters mean the short form, with each digit doubled. For example,
                    // "#f80" is read as ff, 88, 00, giving 255, 136, 0. Other lengths, such as
                    // "#ff", return false.
                    if (!int.TryParse(rawValue.Substring(1, 1) + rawValue.Substring(1, 1), System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture, out R))
                    {
                        return false;
                    }
                    if (!int.TryParse(rawValue.Substring(2, 1) + rawValue.Substring(2, 1), System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture, out G))
                    {
                        return false;
                    }
                    if (!int.TryParse(rawValue.Substring(3, 1) + rawValue.Substring(3, 1), System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture, out B))
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (rawValue.StartsWith("rgb("))
            {
                // The text between the first '(' and the last ')' must hold exactly three
                // comma-separated integers. NumberStyles.Integer allows surrounding spaces, so
                // "rgb(10, 20, 30)" parses. Percent channels fail, and the numbers are not limited
                // to 0–255.
                int startIndex = rawValue.IndexOf("(");
                int endIndex = rawValue.LastIndexOf(")");
                rawValue = rawValue.Substring(startIndex + 1, endIndex - startIndex - 1);
                string[] parts = rawValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 3)
                {
                    if (!int.TryParse(parts[0], System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture, out R))
                    {
                        return false;
                    }

                    if (!int.TryParse(parts[1], System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture, out G))
                    {
                        return false;
                    }

                    if (!int.TryParse(parts[2], System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture, out B))
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // Text with neither prefix, including "rgba(" values and color names, is not parsed
            // here.
            return false;
        }

        /// <summary>
        /// Ricava un'oggetto offset a partire da una stringa.
        /// </summary>
        /// <param name="rawValue">
        /// <para>
        /// Stringa rappresentante l'offset (in pixel | in percentuale vs il padre).
        /// </para>
        /// <para>
        /// Esempio:<br/>
        /// 30%<boR/>
        /// 25px
        /// </para>
        /// </param>
        /// <param name="offset">Offset ricavato.</param>
        private static bool TryGetOffsetValue(string rawValue, out CssGradientColorOffsetValue offset)
        {
            // The output is null on every false return and on the exception path.
            offset = null;
            if (rawValue.IsEmpty())
            {
                return false;
            }
            rawValue = rawValue.Trim();
            int value = 0;
            // Only whole numbers are accepted. "30%" gives Percentage 30, while "12.5%" returns
            // false.
            if (rawValue.EndsWith("%"))
            {
                if (!int.TryParse(rawValue.Replace("%", ""),
                            System.Globalization.NumberStyles.Integer,
                            System.Globalization.CultureInfo.InvariantCulture, out value))
                {
                    return false;
                }
                offset = new CssGradientColorOffsetValue(GradientColorOffsetTypes.Percentage,
                    value);
                return true;
            }
            else if (rawValue.EndsWith("px"))
            {
                // Pixel offsets must also be whole numbers. For example, "25px" gives Pixel 25.
                if (!int.TryParse(rawValue.Replace("px", ""),
                                System.Globalization.NumberStyles.Integer,
                                System.Globalization.CultureInfo.InvariantCulture, out value))
                {
                    return false;
                }
                offset = new CssGradientColorOffsetValue(GradientColorOffsetTypes.Pixel,
                    value);
                return true;
            }
            else
            {
                // Any other unit, such as "em", throws instead of returning false. The exception
                // reaches GetSelector, which records it and skips the whole property.
                throw new StyleParsingException(
                    "Offset dichiarato per il gradiente non supportato, è gestito solo l'offset espresso in percentuale");
            }
        }

        #endregion

        #region Costruttori.

        /// <summary>
        /// No setup is needed beyond the field initializer, which gives each instance its own empty
        /// error list.
        /// </summary>
        public CssSerializationService()
        {
        }

        #endregion
    }
}
