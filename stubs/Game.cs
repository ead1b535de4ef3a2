// Stand-in for the game's own classes: only what the plug-in and the start call.
using System.Runtime.CompilerServices;
using Unity.Netcode;
using UnityEngine;

namespace GameNetcodeStuff
{
    public class PlayerControllerB : NetworkBehaviour
    {
        public bool isPlayerDead;
        public bool isPlayerControlled;
        public ulong actualClientId;
        public string playerUsername;
        public bool isInsideFactory;
        public CharacterController thisController;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void KillPlayer()
        {
            // Only the flag is set, where the game's KillPlayer also ends the player's control and
            // spawns a body.
            isPlayerDead = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TeleportPlayer(Vector3 position, bool withRotation, float rotation, bool allowTriggers, bool enableController)
        {
            transform.position = position;
        }
    }
}

public class StartOfRound
{
    public static StartOfRound Instance;
    public SelectableLevel currentLevel;
}

public class SelectableLevel
{
    public string PlanetName;
}
