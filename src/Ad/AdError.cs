/*
 * Describes an ad failure with a type, a numeric code and a description. CreateAdError maps HTTP
 * failures onto these types, and CreateInternalSDKError builds SDK-side failures with code 0.
 */
using System;
using Ixdalor.Core.Base.Net;


namespace Ixdalor.Ad
{
    public class AdError : EventArgs
    {
        public AdError()
        {
        }

        public int Code { get; set; }

        public ErrorType ErrorType { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            return "Type=" + ErrorType + ",Code=" + Code + ",Description=" + Description;
        }

        internal static AdError CreateAdError(HttpError error) {
            AdError rv = new AdError (){ Code = error.Code, ErrorType = ErrorType.NETWORK_ERROR, Description = error.Description };
            // Code 0 becomes INTERNAL_ERROR. Code -9000 stays NETWORK_ERROR with the code reset to
            // 0. Any positive code, such as 404, becomes SERVER_ERROR. Other negative codes keep
            // NETWORK_ERROR and their value.
            if (error.Code == 0) {
                rv.ErrorType = ErrorType.INTERNAL_ERROR;
            } else if (rv.Code == -9000) {
                rv.ErrorType = ErrorType.NETWORK_ERROR;
                rv.Code = 0;
            } else if (rv.Code > 0) {
                rv.ErrorType = ErrorType.SERVER_ERROR;
            }
            return rv;
        }

		internal static AdError CreateInternalSDKError(string description) {
			return new AdError (){ Code = 0, ErrorType = ErrorType.INTERNAL_ERROR, Description = description };
		}
    }
}
