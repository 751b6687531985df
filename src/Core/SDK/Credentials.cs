namespace Ixdalor.Core.SDK
{
	/// <summary>
	/// Credentials.
	/// </summary>
    class Credentials
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="Ixdalor.Core.SDK.Credentials"/> class.
		/// </summary>
		public Credentials() {
			// Token, TokenSecret and UserID start out empty rather than null. ConsumerKey and
			// ConsumerSecret stay null until they are set.
			Token = string.Empty;
			TokenSecret = string.Empty;
			UserID = string.Empty;
		}

		/// <summary>
		/// Gets or sets the consumer key.
		/// </summary>
		/// <value>The consumer key.</value>
        public string ConsumerKey {get; set;}

		/// <summary>
		/// Gets or sets the consumer secret.
		/// </summary>
		/// <value>The consumer secret.</value>
        public string ConsumerSecret {get; set;}

		/// <summary>
		/// Gets or sets the token.
		/// </summary>
		/// <value>The token.</value>
        public string Token {get; set;}

		/// <summary>
		/// Gets or sets the token secret.
		/// </summary>
		/// <value>The token secret.</value>
        public string TokenSecret {get; set;}

		/// <summary>
		/// Gets or sets the user ID.
		/// </summary>
		/// <value>The user ID.</value>
        public string UserID {get; set;}
    }
}
