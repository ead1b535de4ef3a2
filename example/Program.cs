// The start: does the host's part, as the game and BepInEx would.
// Arguments: a scene name, a planet name, then one or more Y values.
using System;
using System.Globalization;
using System.Reflection;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

SceneManager.LoadScene(args[0]);
StartOfRound.Instance = new StartOfRound { currentLevel = new SelectableLevel { PlanetName = args[1] } };
NetworkManager.Singleton = new NetworkManager { IsServer = true };

// BepInEx creates the plug-in and calls its Awake once.
typeof(GordionVoidRescue).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new GordionVoidRescue(), null);

var player = new PlayerControllerB { playerUsername = "Player", isPlayerControlled = true, IsOwner = true };
player.thisController = new CharacterController { transform = player.transform };

// One Y a second, as the game's clock runs.
for (int i = 2; i < args.Length; i++)
{
    Time.time = i - 1;
    player.transform.position = new Vector3(0f, float.Parse(args[i], CultureInfo.InvariantCulture), 0f);
    player.KillPlayer();
    Console.WriteLine($"t={Time.time} y={args[i]}: " + (player.isPlayerDead ? "died" : $"rescued to {player.transform.position}"));
}
