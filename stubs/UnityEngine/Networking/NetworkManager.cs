// Stand-in for Unity's UnityEngine.Networking.NetworkManager (starts and stops the game network; as host this program is server and client at once, a client reaches no other host).
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        private static NetworkManager sSingleton;

        public static NetworkManager singleton
        {
            get { return sSingleton; }
        }

        public string networkAddress { get; set; } = "localhost";

        public NetworkClient client { get; private set; }

        public bool isNetworkActive { get; private set; }

        // Players the server has: connections with a player object.
        public int numPlayers
        {
            get
            {
                int count = 0;
                foreach (NetworkConnection connection in NetworkServer.connections)
                {
                    if (connection != null && connection.mPlayer != null)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        private void Awake()
        {
            InitializeSingleton();
        }

        private void InitializeSingleton()
        {
            if (sSingleton == this)
            {
                return;
            }
            if (sSingleton != null)
            {
                Debug.Log("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will not be used.");
                Destroy(gameObject);
                return;
            }
            sSingleton = this;
            DontDestroyOnLoad(gameObject);
        }

        // Tears the network down and destroys the manager, without the stop callbacks.
        public static void Shutdown()
        {
            if (sSingleton == null)
            {
                return;
            }
            NetworkManager manager = sSingleton;
            sSingleton = null;
            NetworkServer.Shutdown();
            NetworkClient.ShutdownAll();
            manager.client = null;
            manager.isNetworkActive = false;
            Destroy(manager.gameObject);
        }

        public NetworkClient StartHost()
        {
            InitializeSingleton();
            OnStartHost();
            NetworkServer.Listen();
            isNetworkActive = true;
            OnStartServer();
            client = new NetworkClient();
            NetworkConnection connection = NetworkServer.ConnectLocalClient();
            OnServerConnect(connection);
            client.connection = connection;
            OnStartClient(client);
            OnClientConnect(connection);
            return client;
        }

        // Only a host of this program could answer, and a client joins another program's host, so the connection never opens.
        public NetworkClient StartClient()
        {
            InitializeSingleton();
            client = new NetworkClient();
            isNetworkActive = true;
            OnStartClient(client);
            return client;
        }

        public Transform GetStartPosition()
        {
            // Start positions come from NetworkStartPosition objects of a scene; scenes are not written, so there is none.
            return null;
        }

        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName))
            {
                Debug.LogError("ServerChangeScene empty scene name");
                return;
            }
            foreach (NetworkConnection connection in NetworkServer.connections)
            {
                connection.isReady = false;
            }
            AsyncOperation loading = SceneManager.LoadSceneAsync(newSceneName);
            loading.completed += operation => FinishLoadScene(newSceneName);
        }

        private void FinishLoadScene(string sceneName)
        {
            if (NetworkServer.active)
            {
                OnServerSceneChanged(sceneName);
            }
            if (client != null && client.isConnected)
            {
                OnClientSceneChanged(client.connection);
            }
        }

        // Server side.
        public virtual void OnServerConnect(NetworkConnection conn)
        {
        }

        public virtual void OnServerReady(NetworkConnection conn)
        {
            conn.isReady = true;
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
        }

        public virtual void OnServerSceneChanged(string sceneName)
        {
        }

        // Client side: a connected client that has the scene gets ready and asks for its player.
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            OnServerReady(conn);
            if (conn.mPlayer == null)
            {
                OnServerAddPlayer(conn, 0);
            }
        }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            OnServerReady(conn);
            if (conn.mPlayer == null)
            {
                OnServerAddPlayer(conn, 0);
            }
        }

        // Start and stop.
        public virtual void OnStartHost()
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient(NetworkClient client)
        {
        }

        public virtual void OnStopClient()
        {
        }
    }
}
