using System;

namespace Braranex.SDK.Collections
{
    /// <summary>
    /// Chiave hash a 2 componenti, deve essere costruita utilizzando il metodo statico GenerateKey.
    /// </summary>
    /// <typeparam name="KEY_TYPE">Il tipo dela chiave relativo a entrambi i campi di HashDoubleKey</typeparam>
    public class HashDoubleKey<KEY_TYPE> : IEquatable<HashDoubleKey<KEY_TYPE>>
    {
        /**
         * Separatore da usare nella chiave di ricerca univoca
         * STRINGA DI SEPARAZIONE: "§#\\!/#§"
         *                         "§#\\!/#§"
         * EVENTUALI CASI DI ERRORE RELATIVI AlL'ESISTENZA DEL SEP NELLA STRINGA DA GESTIRE CONFRONTANDO LE STRINGHE.
         * Nessuna collisione: "" + Key_SEP + 1 != 1 + Key_SEP + ""
         */
        private const string KEY_SEP = "§#\\!/#§";

        // Contenitore della chiave hash
        private int hash;

        // Componente chiave n° 1
        private KEY_TYPE _KeyOne;

        /// <summary>
        /// Componente chiave n° 1
        /// </summary>
        public KEY_TYPE KeyOne
        {
            get { return  _KeyOne; }
        }

        // Componente chiave n° 2
        private KEY_TYPE _KeyTwo;

        /// <summary>
        /// Componente chiave n° 2
        /// </summary>
        public KEY_TYPE KeyTwo
        {
            get { return _KeyTwo; }
        }

        public HashDoubleKey(KEY_TYPE keyOne, KEY_TYPE keyTwo)
        {
            // Check null value on ctor
            if (keyOne == null || keyTwo == null)
                throw new ArgumentException("A key parameter cannot be null");

            _KeyOne = keyOne;
            _KeyTwo = keyTwo;

            // Generazione della chiave univoca per rendere effettivamente univoca la chiave.
            string key1 = keyOne.ToString().Replace(KEY_SEP, KEY_SEP + KEY_SEP);
            string key2 = keyTwo.ToString().Replace(KEY_SEP, KEY_SEP + KEY_SEP);

            hash = (key1 + KEY_SEP + key2).GetMurmur2IntHashCode();
        }

        /// <summary>
        /// Compare il valore da confrontare con il valore Hash attuale per verificarne l'uguaglianza.
        /// </summary>
        /// <param name="other">HashDoubleKey da confrontare.</param>
        /// <returns>vero se i valori hash e le componenti della chiave sono uguali.</returns>
        public bool Equals(HashDoubleKey<KEY_TYPE> other)
        {
            return GetHashCode() == other.GetHashCode()
                && _KeyOne.ToString() == other._KeyOne.ToString() && _KeyTwo.ToString() == other._KeyTwo.ToString();
        }

        /// <summary>
        /// Restituisce l'hash utilizzato.
        /// </summary>
        /// <returns>Hash compreso il tipo del valore intero (32 bit).</returns>
        public override int GetHashCode()
        {
            return hash;
        }
    }
}
