using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Implementazione di base di una proprietà CSS per convezioni di chiamata 
    /// </summary>
    [Serializable]
    public abstract class CssBaseValue : ICssValue
    {
        /// <summary>
        /// definisce se la proprietà che si sta leggendo è IMPORTANT O MENO
        /// </summary>
        public bool Important { get; set; }
    }
}
