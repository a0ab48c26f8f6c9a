/*
 * What a server request handed back: its status and, on success, the content read from the answer.
 */
namespace _ServerCom
{
    public class ServerProviderResult<T>
    {
        public ServerProviderStatus Status;
        public T Content;

        public static ServerProviderResult<T> Success(T content)
        {
            return new ServerProviderResult<T>()
            {
                Status = ServerProviderStatus.OK,
                Content = content
            };
        }
    }
}
