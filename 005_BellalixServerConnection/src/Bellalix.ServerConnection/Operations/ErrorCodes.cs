/*
 * Error categories passed to IObserver.ProcessError; with no explicit values, ServerError is 0 and
 * ChannelDataCannotBeRetrieved is 3.
 */
namespace Bellalix.ServerConnection.Operations
{
    public enum ErrorCodes
    {
        ServerError,
        ValidationAccountError,
        NoDataError,
        ChannelDataCannotBeRetrieved
    }
}
