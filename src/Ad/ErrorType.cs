/*
 * Lists the kinds of ad failure: no fill, network, server and internal errors.
 */
namespace Ixdalor.Ad
{
    public enum ErrorType
    {
        NO_FILL,
        NETWORK_ERROR,
        SERVER_ERROR,
        INTERNAL_ERROR,
    }
}
