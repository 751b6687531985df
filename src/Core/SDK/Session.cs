/*
 * Keeps one process-wide Credentials object. It holds the consumer pair, set during Platform
 * initialization, and a user token pair that can be set and cleared independently.
 */
namespace Ixdalor.Core.SDK
{
    class Session
    {
        private static Session instance = null;

        public static Session Instance
        {
            get
            {
                // The instance is created lazily, without locking.
                if (instance == null)
                {
                    instance = new Session();
                }
                return instance;
            }
        }
        public void SetConsumer(string consumerKey, string consumerSecret)
        {
            credentials.ConsumerKey = consumerKey;
            credentials.ConsumerSecret = consumerSecret;
        }

        public void SetToken(string token, string tokenSecret)
        {
            credentials.Token = token;
            credentials.TokenSecret = tokenSecret;
        }

        /// <summary>
        /// The same object lives for the session's lifetime. The setters mutate it in place, so
        /// anyone holding Credentials sees later updates.
        /// </summary>
        private Credentials credentials = new Credentials();
        public Credentials Credentials
        {
            get
            {
                return credentials;
            }
        }

        public void DeleteUserSession()
        {
            // Clears only the token pair; the consumer credentials survive.
            credentials.Token = string.Empty;
            credentials.TokenSecret = string.Empty;
        }
    }
}
