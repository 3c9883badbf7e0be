/*
 * Holds one process-wide RemoteControlProtocol, built once in the static constructor with its
 * server Url set, and exposed read-only through Instance.
 */
using QX.Client.Shared;
 
namespace VirtualRemote
{
    class Connection
    {
        private static readonly RemoteControlProtocol _instance;
        static Connection()
        {
            _instance = new RemoteControlProtocol()
            {
                Url = "https://quizserver.example"
            };
        }

        public static RemoteControlProtocol Instance
        {
            get { return _instance; }
        }
    }
}
