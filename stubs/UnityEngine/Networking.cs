// Stand-in of the Unity engine: the network behaviour base; no game server is rebuilt, the host sets isLocalPlayer.
namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; set; }
    }
}
