using System;
using System.Collections.Generic;
using System.Linq;

namespace Braranex.SDK
{
    /// <summary>
    /// Estensioni all'array senza schiantarsi nel CE
    /// </summary>
    public static class ArrayExtensions
    {
        /// <summary>
        /// Toglie dall'array i valori  non compilati.
        /// </summary>
        /// <returns>l'array che chiama il metodo, senza le stringhe non compilate</returns>
        /// <remarks></remarks>
        public static string[] RemoveNullOrWhitespaces(this string[] v)
        {
            var newStrings = new List<String>();
            // Null input comes back as null, not as an empty array. Kept strings stay in their
            // original order.
            if (v == null) return v;
            for (var i = 0; i <= v.GetUpperBound(0); i++)
                if (!v[i].IsEmpty()) newStrings.Add(v[i]);
            return newStrings.ToArray();
        }
    }
}
