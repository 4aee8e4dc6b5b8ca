using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresenta lo stile del bordo di una cella, riga o tabella
    /// </summary>
    [Serializable]
    public class CssBorder : ICloneable<CssBorder>
    {
        /// <summary>
        /// The four sides are created once and exposed without setters, so they are never null.
        /// Callers change Style, Color and Width on these instances rather than replacing them.
        /// Each side starts with all three null.
        /// </summary>
        private readonly CssBorderSection _top = new CssBorderSection();
        private readonly CssBorderSection _left = new CssBorderSection();
        private readonly CssBorderSection _right = new CssBorderSection();
        private readonly CssBorderSection _bottom = new CssBorderSection();

        /// <summary>
        /// Proprietà del bordo su superiore
        /// </summary>
        public CssBorderSection Top
        {
            get { return _top; }
        }

        /// <summary>
        /// Proprietà del bordo sinistro
        /// </summary>
        public CssBorderSection Left
        {
            get { return _left; }
        }

        /// <summary>
        /// Proprietà del bordo destro
        /// </summary>
        public CssBorderSection Right
        {
            get { return _right; }
        }

        /// <summary>
        /// Proprietà del bordo inferiore
        /// </summary>
        public CssBorderSection Bottom
        {
            get { return _bottom; }
        }

        /// <summary>
        /// Raggio del bordo arrotondato
        /// </summary>
        public CssSizeValue Radius { get; set; }

        #region Implementazione ICloneable

        /// <summary>
        /// Clona il bordo delle celle
        /// </summary>
        /// <remarks>Funzione di uso interno per la serializzazione dei deserializzatori css</remarks>
        public CssBorder Clone()
        {
            // Radius has no default and stays null unless it is set.
            return ObjectsUtils.CloneObject(this);
        }

        /// <summary>
        /// Mette a disposizione un oggetto clonato
        /// </summary>
        /// <returns>Un oggetto clonato</returns>
        object ICloneable.Clone()
        {
            // The untyped clone returns the same result as the typed Clone.
            return Clone();
        }

        #endregion
    }
}
