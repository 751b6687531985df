/*
 * Maps the server-type string from the app config to a ServerType, accepting two aliases and
 * otherwise only exact enum names.
 */
using System;
using Ixdalor.Core.Base.Util;

namespace Ixdalor.Core.SDK
{
    public class ServerConfig
    {
        public enum ServerType
        {
            production,
            sandbox,
            test_service,
            test_sandbox,
            dev_service,
            dev_sandbox,
            invalid
        }

        public static string[] GetNames()
        {
            // Returns just sandbox and production, not every ServerType name.
            return new string[] { "sandbox", "production" };
        }

        public static ServerType getEnvironmentFromString(string serverType)
        {
            // serverType must be non-null, since Equals is called on it. "prod_service" and
            // "prod_sandbox" are aliases. Any other string must match an enum name exactly and
            // case-sensitively: "Sandbox" throws, while "invalid" is accepted.
            if (serverType.Equals("production") || serverType.Equals("prod_service"))
            {
                return ServerType.production;
            }
            else if (serverType.Equals("sandbox") || serverType.Equals("prod_sandbox"))
            {
                return ServerType.sandbox;
            }
            else
            {
                foreach (ServerType tp in Enum.GetValues(typeof(ServerType)))
                {
                    string sType = Enum.GetName(typeof(ServerType), tp);
                    if (serverType == sType)
                    {
                        return tp;
                    }
                }
            }
            throw new Exception(serverType + "is not implemented yet.");
        }
    }
}
