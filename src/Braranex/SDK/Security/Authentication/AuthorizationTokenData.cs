/*
 * Holds an authorization token string with its creation time and a last-release time, both in UTC.
 * The token and the creation time are fixed at construction, while callers can update
 * LastReleaseDate.
 */
using System;

namespace Braranex.SDK.Security.Authentication
{
    /// <summary>
    /// Modello dati concernente il Token di autorizzazione
    /// </summary>
    public class AuthorizationTokenData
    {
        private DateTime _creationDate;
        private DateTime _lastReleaseDate;
        private string _token;


        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="token">Token</param>
        public AuthorizationTokenData(String token)
        {
            // A single UtcNow read feeds both dates, so a new instance has CreationDate equal to
            // LastReleaseDate.
            DateTime now = DateTime.UtcNow;
            _creationDate = now;
            _lastReleaseDate = now;
            _token = token;
        }


        /// <exclude />
        public DateTime CreationDate
        {
            get
            {
                return _creationDate;
            }
        }

        /// <exclude />
        public DateTime LastReleaseDate
        {
            get
            {
                return _lastReleaseDate;
            }
            set
            {
                _lastReleaseDate = value;
            }
        }

        /// <exclude />
        public string Token
        {
            get
            {
                return _token;
            }
        }
    }
}
