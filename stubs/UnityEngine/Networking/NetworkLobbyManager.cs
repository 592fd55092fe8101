// Stand-in for Unity's UnityEngine.Networking.NetworkLobbyManager (a NetworkManager with a lobby: lobby players per connection, then game players in the play scene).
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkLobbyManager : NetworkManager
    {
        public NetworkLobbyPlayer lobbyPlayerPrefab { get; set; }

        public GameObject gamePlayerPrefab { get; set; }

        public int maxPlayers { get; set; } = 4;

        public int minPlayers { get; set; }

        public string lobbyScene { get; set; } = string.Empty;

        public string playScene { get; set; } = string.Empty;

        public NetworkLobbyPlayer[] lobbySlots { get; private set; } = new NetworkLobbyPlayer[0];

        // The scene set up as the play scene is what separates the match from the lobby.
        private bool InPlayScene
        {
            // Unity tests for the lobby scene where this stub tests for the play scene.
            // CheckReadyToBegin and OnServerAddPlayer therefore treat every scene but playScene as
            // the lobby, while Unity acts in them only when lobbyScene is active.
            // OnClientSceneChanged enters the lobby in any scene but playScene here, whereas Unity
            // enters it only in lobbyScene and exits it in every other scene.
            get { return !string.IsNullOrEmpty(playScene) && SceneManager.GetActiveScene().name == playScene; }
        }

        public void ServerReturnToLobby()
        {
            if (!NetworkServer.active)
            {
                Debug.Log("ServerReturnToLobby called on client");
                return;
            }
            ServerChangeScene(lobbyScene);
        }

        // Going back to the lobby scene, each connection's game player is destroyed and its lobby player, not ready, takes its place.
        public override void ServerChangeScene(string sceneName)
        {
            if (sceneName == lobbyScene && NetworkServer.active)
            {
                foreach (NetworkLobbyPlayer lobbyPlayer in lobbySlots)
                {
                    if (lobbyPlayer == null)
                    {
                        continue;
                    }
                    NetworkConnection connection = lobbyPlayer.connectionToClient;
                    if (connection == null)
                    {
                        continue;
                    }
                    if (connection.mPlayer != null && connection.mPlayer != lobbyPlayer.gameObject)
                    {
                        Destroy(connection.mPlayer);
                    }
                    lobbyPlayer.readyToBegin = false;
                    NetworkServer.ReplacePlayerForConnection(connection, lobbyPlayer.gameObject);
                }
            }
            base.ServerChangeScene(sceneName);
        }

        internal void CheckReadyToBegin()
        {
            if (InPlayScene)
            {
                return;
            }
            int readyCount = 0;
            int playerCount = 0;
            foreach (NetworkLobbyPlayer lobbyPlayer in lobbySlots)
            {
                if (lobbyPlayer == null)
                {
                    continue;
                }
                playerCount++;
                if (lobbyPlayer.readyToBegin)
                {
                    readyCount++;
                }
            }
            if ((minPlayers > 0 && readyCount < minPlayers) || readyCount < playerCount)
            {
                return;
            }
            OnLobbyServerPlayersReady();
        }

        public override void OnStartServer()
        {
            if (lobbySlots.Length == 0)
            {
                lobbySlots = new NetworkLobbyPlayer[maxPlayers];
            }
        }

        public override void OnStartClient(NetworkClient lobbyClient)
        {
            if (lobbySlots.Length == 0)
            {
                lobbySlots = new NetworkLobbyPlayer[maxPlayers];
            }
            if (lobbyPlayerPrefab == null || lobbyPlayerPrefab.gameObject == null)
            {
                Debug.LogError("NetworkLobbyManager no LobbyPlayer prefab is registered. Please add a LobbyPlayer prefab.");
            }
        }

        public override void OnStopClient()
        {
            CallOnClientExitLobby();
        }

        // A connection in the lobby gets a lobby player in the first free slot, while the room has space.
        public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (InPlayScene)
            {
                return;
            }
            int slot = System.Array.FindIndex(lobbySlots, player => player == null);
            if (slot < 0 || numPlayers >= maxPlayers)
            {
                OnLobbyClientAddPlayerFailed();
                return;
            }
            if (lobbyPlayerPrefab == null)
            {
                return;
            }
            // Unity first asks the virtual OnLobbyServerCreateLobbyPlayer for the object and falls
            // back to the prefab. This stub always instantiates lobbyPlayerPrefab.
            GameObject lobbyObject = Instantiate(lobbyPlayerPrefab.gameObject, Vector3.zero, Quaternion.identity);
            NetworkLobbyPlayer lobbyPlayer = lobbyObject.GetComponent<NetworkLobbyPlayer>();
            if (lobbyPlayer == null)
            {
                Debug.LogError("NetworkLobbyManager lobby player object has no NetworkLobbyPlayer component");
                return;
            }
            DontDestroyOnLoad(lobbyObject);
            lobbyPlayer.slot = (byte)slot;
            lobbySlots[slot] = lobbyPlayer;
            NetworkServer.ReplacePlayerForConnection(conn, lobbyObject);
        }

        // In the play scene a ready connection still on its lobby player gets its game player.
        public override void OnServerReady(NetworkConnection conn)
        {
            base.OnServerReady(conn);
            if (!InPlayScene || conn.mPlayer == null)
            {
                return;
            }
            NetworkLobbyPlayer lobbyPlayer = conn.mPlayer.GetComponent<NetworkLobbyPlayer>();
            if (lobbyPlayer == null)
            {
                return;
            }
            if (gamePlayerPrefab == null)
            {
                return;
            }
            // Here the game player is always made from gamePlayerPrefab. Unity first asks the
            // virtual OnLobbyServerCreateGamePlayer and lets OnLobbyServerSceneLoadedForPlayer
            // refuse the swap.
            Transform startPosition = GetStartPosition();
            GameObject gamePlayer = startPosition != null
                ? Instantiate(gamePlayerPrefab, startPosition.position, startPosition.rotation)
                : Instantiate(gamePlayerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.ReplacePlayerForConnection(conn, gamePlayer);
        }

        public override void OnServerSceneChanged(string sceneName)
        {
            OnLobbyServerSceneChanged(sceneName);
        }

        public override void OnClientConnect(NetworkConnection conn)
        {
            CallOnClientEnterLobby();
            base.OnClientConnect(conn);
        }

        public override void OnClientSceneChanged(NetworkConnection conn)
        {
            if (InPlayScene)
            {
                CallOnClientExitLobby();
            }
            else
            {
                CallOnClientEnterLobby();
            }
            base.OnClientSceneChanged(conn);
        }

        private void CallOnClientEnterLobby()
        {
            foreach (NetworkLobbyPlayer lobbyPlayer in lobbySlots)
            {
                if (lobbyPlayer != null)
                {
                    lobbyPlayer.readyToBegin = false;
                    lobbyPlayer.OnClientEnterLobby();
                }
            }
        }

        private void CallOnClientExitLobby()
        {
            OnLobbyClientExit();
            foreach (NetworkLobbyPlayer lobbyPlayer in lobbySlots)
            {
                if (lobbyPlayer != null)
                {
                    lobbyPlayer.OnClientExitLobby();
                }
            }
        }

        public virtual void OnLobbyServerDisconnect(NetworkConnection conn)
        {
        }

        public virtual void OnLobbyServerSceneChanged(string sceneName)
        {
        }

        public virtual void OnLobbyServerPlayersReady()
        {
            ServerChangeScene(playScene);
        }

        public virtual void OnLobbyClientExit()
        {
        }

        public virtual void OnLobbyClientDisconnect(NetworkConnection conn)
        {
        }

        public virtual void OnLobbyClientAddPlayerFailed()
        {
        }
    }
}
