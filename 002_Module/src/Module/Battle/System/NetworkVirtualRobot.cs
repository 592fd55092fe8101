using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// The simulator's robot of a battle player (prefab Simulitor/NetworkVirtualRobot), spawned by the
    /// server with the player's id and team.
    /// </summary>
    public class NetworkVirtualRobot : NetworkBehaviour
    {
        [SyncVar]
        private int mID = -1;

        [SyncVar]
        private int mTeamNum = -1;

        public int NetworkmID
        {
            get { return mID; }
            set { SetSyncVar(value, ref mID, 1u); }
        }

        public int NetworkmTeamNum
        {
            get { return mTeamNum; }
            set { SetSyncVar(value, ref mTeamNum, 2u); }
        }
    }
}
