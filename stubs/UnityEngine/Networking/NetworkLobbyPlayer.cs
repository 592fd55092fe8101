// Stand-in for Unity's UnityEngine.Networking.NetworkLobbyPlayer (a player's object in the lobby: its slot and whether it is ready to begin).
namespace UnityEngine.Networking
{
    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        public byte slot { get; set; }

        public bool readyToBegin { get; set; }

        public void SendReadyToBeginMessage()
        {
            SetReady(true);
        }

        // The message reaches the server half of this program at once; it answers every client, this one included.
        private void SetReady(bool ready)
        {
            if (!NetworkServer.active)
            {
                return;
            }
            readyToBegin = ready;
            OnClientReady(ready);
            NetworkLobbyManager lobby = NetworkManager.singleton as NetworkLobbyManager;
            if (ready && lobby != null)
            {
                lobby.CheckReadyToBegin();
            }
        }

        public override void OnStartClient()
        {
            NetworkLobbyManager lobby = NetworkManager.singleton as NetworkLobbyManager;
            if (lobby == null)
            {
                Debug.LogError("LobbyPlayer could not find a NetworkLobbyManager. The LobbyPlayer requires a NetworkLobbyManager object to function. Make sure that there is one in the scene.");
                return;
            }
            if (slot < lobby.lobbySlots.Length)
            {
                lobby.lobbySlots[slot] = this;
            }
            readyToBegin = false;
            OnClientEnterLobby();
        }

        public virtual void OnClientEnterLobby()
        {
        }

        public virtual void OnClientExitLobby()
        {
        }

        public virtual void OnClientReady(bool readyState)
        {
        }
    }
}
