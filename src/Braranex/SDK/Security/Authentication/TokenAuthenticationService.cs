using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Timers;

namespace Braranex.SDK.Security.Authentication
{
    /// <summary>
    /// Fornisce servizi di autenticazione tramite token
    /// </summary>
    public class TokenAuthenticationService : IDisposable
    {
        /// <summary>
        /// Intervallo di tempo in ore scaduto il quale, in caso di inutilizzo del token, viene invalidato automaticamente
        /// </summary>
        public int TokenExpiration { get { return _tokenExpiration; } }

        /// <summary>
        /// Intervallo di tempo in ore scaduto il quale, in caso di inutilizzo del token, viene invalidato automaticamente
        /// </summary>
        protected int _tokenExpiration = 12;

        /// <summary>
        /// Evento scatenato quando un token viene rimosso
        /// </summary>
        public event EventHandler<TokenRemovedEventArgs> TokenRemoved;

        /// <summary>
        /// Temporizzatore per la gestione dei token scaduti, avviato al rilascio di un nuovo token
        /// </summary>
        protected System.Timers.Timer tokenCleaner;

        /// <summary>
        /// Elenco dei token rilasciati attualmente validi
        /// </summary>
        protected ConcurrentDictionary<string, AuthorizationTokenData> _TokenList;

        /// <summary>
        /// Funzione delegata per il recupero delle informazioni di autenticazione per l'utente
        /// </summary>
        protected Func<string, IAuthenticationCredentials> _getCredentials;

        /// <summary>
        /// Inizializza una nuova istanza del servizio
        /// </summary>
        /// <param name="getCredentials">funzione delegata per il recupero delle informazioni di autenticazione per l'utente</param>
        public TokenAuthenticationService(Func<string, IAuthenticationCredentials> getCredentials)
        {
            // Concurrent because the cleaner timer reads and removes entries on a thread-pool
            // thread while callers sign in, check and remove tokens.
            _TokenList = new ConcurrentDictionary<string, AuthorizationTokenData>();
            _getCredentials = getCredentials;

            // Ticks every 60000 ms (one minute). A new System.Timers.Timer starts disabled, so no
            // cleaning runs until Authenticate issues the first token.
            tokenCleaner = new Timer(60000);
            tokenCleaner.Elapsed += tokenCleaner_Elapsed;
        }

        /// <summary>
        /// Tenta di autenticare un utente
        /// </summary>
        /// <param name="userName">nome utente</param>
        /// <param name="password">password</param>
        /// <param name="releasedToken">[out]parametro che conterrà il token rilasciato</param>
        /// <returns>vero se l'utente viene autenticato, falso altrimenti</returns>
        public bool Authenticate(string userName, string password, out string releasedToken)
        {
            releasedToken = null;

            // An empty user name is refused before the credential delegate is ever called.
            if (userName.IsEmpty())
                return false;

            IAuthenticationCredentials userCredentials = null;

            // Exceptions from the supplied delegate are swallowed, so a failing lookup counts as a
            // failed sign-in instead of reaching the caller.
            try { userCredentials = _getCredentials(userName); }
            catch (Exception) { /* USER CODE EXCEPTION: MAKE SURE AUTHENTICATING CONSUMER ARE NEVER ABORTED FOR THIS REASON */}

            if (userCredentials == null)
                return false;

            if (!userCredentials.Password.Equals(password))
                return false;
            
            // The token comes only from 16 random bytes, so the user name has no effect on its
            // value. On a collision with an issued token, a new one is drawn.
            var nuovoToken = new AuthorizationTokenData(GenerateToken(userName));

            while (_TokenList.ContainsKey(nuovoToken.Token))
                nuovoToken = new AuthorizationTokenData(GenerateToken(userName));

            // TryAdd can still fail if another thread added the same key after the loop's check.
            // The sign-in then fails and is not retried.
            if (!_TokenList.TryAdd(nuovoToken.Token, nuovoToken))
                return false;

            // Setting Enabled again is harmless. The timer keeps ticking afterwards, even once the
            // list is empty.
            tokenCleaner.Enabled = true;

            releasedToken = nuovoToken.Token;

            return true;
        }

        /// <summary>
        /// Verifica se il token specificato è valido
        /// </summary>
        /// <param name="token">token da valutare</param>
        /// <returns>vero se il token specificato è valido, falso altrimenti</returns>
        public bool CheckTokenValidity(string token)
        {
            if (token.IsEmpty())
                return false;

            var retVal = _TokenList.ContainsKey(token);

            // Every successful check stamps LastReleaseDate with the current UTC time.
            if (retVal)
                _TokenList[token].LastReleaseDate = DateTime.UtcNow;

            return retVal;
        }

        /// <summary>
        /// Tenta di rimuovere il token specificato
        /// </summary>
        /// <param name="token">token da rimuovere</param>
        /// <returns>vero se il token specificato viene eliminato, falso altrimenti</returns>
        public bool TryToDisposeToken(string token)
        {
            if (token.IsEmpty())
                return false;

            if (_TokenList.ContainsKey(token))
            {
                AuthorizationTokenData dummy;
                // Only the caller whose TryRemove succeeds raises TokenRemoved, so the event fires
                // at most once per token.
                var result = _TokenList.TryRemove(token, out dummy);
                if (result)
                    OnTokenRemoved(token);
            }

            // True is returned whether or not the token was present.
            return true;
        }

        protected void tokenCleaner_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Expired tokens are gathered first and then removed through TryToDisposeToken, so
            // each removal also raises TokenRemoved.
            var expiringTokens = new List<string>();

            foreach (var tokenInfo in _TokenList.Values)
            {
                // Inactivity is counted in hours from LastReleaseDate. With the default of 12, a
                // token last checked at 08:00 UTC goes at the first tick after 20:00 UTC, up to
                // about a minute later.
                if (DateTime.UtcNow.Subtract(tokenInfo.LastReleaseDate).TotalHours > _tokenExpiration)
                    expiringTokens.Add(tokenInfo.Token);
            }

            foreach (var token in expiringTokens)
                TryToDisposeToken(token);
        }

        /// <summary>
        /// Genera un token per l'utente specificato
        /// </summary>
        /// <param name="userName">nome utente per il quale generare il token</param>
        /// <returns>token generato</returns>
        protected string GenerateToken(string userName)
        {
            var randomBytes = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(randomBytes);

            // BitConverter.ToString gives dash-separated byte pairs. Removing the dashes leaves 32
            // hex characters for the 16 bytes.
            return BitConverter.ToString(randomBytes).Replace("-", string.Empty).ToUpper();
        }

        /// <summary>
        /// Scatena l'evento di rimozione di un token
        /// </summary>
        /// <param name="tokenId">id del token rimosso</param>
        protected void OnTokenRemoved(string tokenId)
        {
            // Without subscribers the event field is null and must not be invoked.
            if (TokenRemoved!= null)
                TokenRemoved(this, new TokenRemovedEventArgs(tokenId));
        }

        /// <summary>
        /// Implementa il dispose dell'implementazione corrente
        /// </summary>
        public void Dispose() 
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        } 

        private bool disposed;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (tokenCleaner != null)
                        tokenCleaner.Dispose();

                    // Once disposed, these fields are null, so any later call that uses them
                    // throws NullReferenceException.
                    tokenCleaner = null;
                    // Clearing the event drops references to the subscribers.
                    TokenRemoved = null;
                    _getCredentials = null;
                    _TokenList = null;
                }
                disposed = true;
            }
        }

    }

    /// <summary>
    /// Rappresenta le informazioni relative all'evento di rimozione di un token
    /// </summary>
    public class TokenRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe
        /// </summary>
        /// <param name="tokenId">id del token rimosso</param>
        public TokenRemovedEventArgs(string tokenId) { TokenID = tokenId; }

        /// <summary>
        /// id del token rimosso o cancellato
        /// </summary>
        public string TokenID { get;  set; }
    }
}
