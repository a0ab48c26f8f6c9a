/*
 * The outcome of a request to a game server.
 */
namespace _ServerCom
{
    public enum ServerProviderStatus
    {
        OK
    }
}
