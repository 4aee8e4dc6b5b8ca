using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Definizione del colore 
    /// </summary>
    [Serializable]
    public class CssColorValue : CssBaseValue, ICloneable<CssColorValue>
    {
        /// <summary>
        /// Costruttore della classe di gestione del colore
        /// </summary>
        /// <param name="name">Nome del colore puro</param>
        /// <param name="important">Impostato come prioritario (IMPORTANT)</param>
        public CssColorValue(string name, bool important)
        {
            // A named colour leaves R, G and B null; Type tells readers which fields are filled.
            Important = important;
            _name = name;
            _type = ColorValueTypes.Name;
        }

        /// <summary>
        /// Costruttore della classe di gestione del colore
        /// </summary>
        /// <param name="R">Colore RED 0-255</param>
        /// <param name="G">Colore GREEN 0-255</param>
        /// <param name="B">Colore BLUE 0-255</param>
        /// <param name="important">Impostato come prioritario (IMPORTANT)</param>
        public CssColorValue(int R, int G, int B, bool important)
        {
            // The 0-255 range is not checked, and values are stored as given. Example: (255, 128,
            // 0, false) gives Type Rgb with a null Name.
            Important = important;
            _r = R;
            _g = G;
            _b = B;
            _type = ColorValueTypes.Rgb;
        }

        /// <summary>
        /// Nome del colore
        /// </summary>
        /// <remarks>
        /// http://www.w3.org/wiki/CSS/Properties/color/keywords
        /// </remarks>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Valore RED del colore
        /// </summary>
        public int? R
        {
            get { return _r; }
        }

        /// <summary>
        /// Valore GREEN del colore
        /// </summary>
        public int? G
        {
            get { return _g; }
        }

        /// <summary>
        /// Valore BLUE del colore
        /// </summary>
        public int? B
        {
            get { return _b; }
        }

        /// <summary>
        /// Stile del colore in relazione al metodo di lettura dei colori
        /// </summary>
        public ColorValueTypes Type
        {
            get { return _type; }
        }

        #region Implementazione ICloneable

        /// <summary>
        /// Clona il colore
        /// </summary>
        /// <remarks>Funzione di uso interno per la serializzazione dei deserializzatori css</remarks>
        public CssColorValue Clone()
        {
            // The copy is made by ObjectsUtils.CloneObject; the colour itself cannot change after
            // construction.
            return ObjectsUtils.CloneObject(this);
        }

        /// <summary>
        /// Mette a disposizione un oggetto clonato
        /// </summary>
        /// <returns>Un oggetto clonato</returns>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region Attributi privati

        /// <summary>
        /// These fields are readonly and set only by the two constructors. There is no
        /// parameterless constructor.
        /// </summary>
        private readonly int? _b;
        private readonly int? _g;
        private readonly int? _r;
        private readonly string _name;
        private readonly ColorValueTypes _type;

        #endregion
    }
}
