using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Classe dedicata alla gestione dle font di una tabella
    /// </summary>
    [Serializable]
    public class CssFont : ICloneable<CssFont>
    {
        /// <summary>
        /// Famiglia delle font cha vengono ricevuti come array di stringhe da CSS
        /// </summary>
        public CssStringArrayValue Family { get; set; }

        /// <summary>
        /// Dimensione della font in Points CSS
        /// </summary>
        public CssFloatValue SizeInPoints { get; set; }

        /// <summary>
        /// Peso del font in relazione al difetto normal
        /// </summary>
        public CssFontWheightValue Weight { get; set; }

        /// <summary>
        /// Tipo di settaggio del font della tabella
        /// </summary>
        /// <remarks>
        /// Usato in genere italic per specificare il corsivo in modo specifico.
        /// </remarks>
        public CssFontStyleValue Style { get; set; }

        #region Implementazione di ICloneabl

        /// <summary>
        /// Clona la "font" utile per la serializzazione
        /// </summary>
        public CssFont Clone()
        {
            // Family, SizeInPoints, Weight and Style all start null, and the copy is made by
            // ObjectsUtils.CloneObject.
            return ObjectsUtils.CloneObject(this);
        }

        /// <summary>
        /// Clona la funzione
        /// </summary>
        object ICloneable.Clone()
        {
            // The untyped clone returns the same result as the typed Clone.
            return Clone();
        }

        #endregion
    }
}
