/*
 * Tests TokenAuthenticationService through a subclass that supplies the credential lookup and
 * reaches into its protected members, so expiry can be run on demand and a token aged. The test
 * covers issue, validity checks, removal on expiry and by disposal, and the TokenRemoved event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Braranex.SDK.Security.Authentication;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class AuthenticationTests
    {
        sealed class Credentials : IAuthenticationCredentials { public string Username { get; set; } public string Password { get; set; } }

        sealed class Service : TokenAuthenticationService
        {
            /// <summary>
            /// The lookup throws for "boom", gives password "pw" for "anna" and returns null for
            /// anyone else, so the failed attempts cover a wrong password, an unknown user, a
            /// lookup that throws and an empty name.
            /// </summary>
            public Service() : base(user => user == "boom" ? throw new InvalidOperationException() : user == "anna" ? new Credentials { Username = user, Password = "pw" } : null) { }
            /// <summary>
            /// Sets the expiry in hours, then calls the timer handler directly with null sender and
            /// arguments, so cleaning runs at once.
            /// </summary>
            public void CleanWithExpiration(int hours) { _tokenExpiration = hours; tokenCleaner_Elapsed(null, null); }
            /// <summary>
            /// Moves the token's LastReleaseDate back the given hours, in UTC.
            /// </summary>
            public void LastCheckedHoursAgo(string token, int hours) { _TokenList[token].LastReleaseDate = DateTime.UtcNow.AddHours(-hours); }
        }

        [Fact]
        public void TokenIsIssuedForRightCredentialsCheckedAndRemovedOnExpiry()
        {
            using (var service = new Service())
            {
                var removed = new List<string>();
                service.TokenRemoved += (s, e) => removed.Add(e.TokenID);
                string token;
                Assert.False(service.Authenticate("anna", "wrong", out token));
                Assert.False(service.Authenticate("nobody", "pw", out token));
                Assert.False(service.Authenticate("boom", "pw", out token));
                Assert.False(service.Authenticate("", "pw", out token));
                // Only the last failed attempt's token is checked for null.
                Assert.Null(token);

                Assert.True(service.Authenticate("anna", "pw", out token));
                // The token is 32 uppercase hex digits.
                Assert.Matches("^[0-9A-F]{32}$", token);
                Assert.True(service.CheckTokenValidity(token));
                Assert.False(service.CheckTokenValidity("unknown"));

                service.CleanWithExpiration(12);
                Assert.True(service.CheckTokenValidity(token));
                // Age is measured against UTC: east of UTC a token stamped with local time outlived its expiry
                Thread.Sleep(20);
                // After a 20 ms sleep, an expiry of 0 removes the token and raises TokenRemoved
                // once.
                service.CleanWithExpiration(0);
                Assert.False(service.CheckTokenValidity(token));
                Assert.Equal(new[] { token }, removed);

                string second;
                service.Authenticate("anna", "pw", out second);
                Assert.True(service.TryToDisposeToken(second));
                Assert.False(service.CheckTokenValidity(second));
                // Disposal raises TokenRemoved too, giving a second entry.
                Assert.Equal(2, removed.Count);

                // Expiry counts from the last check, not from the issue
                string third;
                service.Authenticate("anna", "pw", out third);
                // 13 hours is past the 12-hour expiry, so this cleaning removes the token.
                service.LastCheckedHoursAgo(third, 13);
                service.CleanWithExpiration(12);
                Assert.False(service.CheckTokenValidity(third));
            }
        }
    }
}
