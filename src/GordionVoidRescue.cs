/*
 * Cancels a player's death on the server when the player is below a configured height and
 * teleports them to a configured ship position instead. Awake binds the settings and applies both
 * Harmony patches. The kill prefix checks the host role, the player's state, the location, the
 * height and a per-player cooldown in that order, then calls RescueToShip. A second patch runs
 * after every TeleportPlayer call, not just rescues, and pushes the owning client's controller
 * slightly downward.
 */
using BepInEx;
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.Netcode;

[BepInPlugin("BELVADOR.GordionVoidRescue", "Gordion Void Rescue", "1.3.2")]
public class GordionVoidRescue : BaseUnityPlugin
{
    internal static GordionVoidRescue Instance;

    /// <summary>
    /// The comparison is strict: with the default of -17, a death at y=-20 is rescued and one at
    /// exactly y=-17 proceeds normally.
    /// </summary>
    private static ConfigEntry<float> YThreshold;
    private static ConfigEntry<bool> OnlyOnGordion;
    private static ConfigEntry<float> CooldownSeconds;
    private static ConfigEntry<bool> DebugLog;

    private static ConfigEntry<float> ShipX;
    private static ConfigEntry<float> ShipY;
    private static ConfigEntry<float> ShipZ;

    private void Awake()
    {
        Instance = this;

        YThreshold = Config.Bind("General", "YThreshold", -17f, "If a player is about to die while below this Y, rescue them instead.");
        OnlyOnGordion = Config.Bind("General", "OnlyOnGordion", true, "If true, only rescue on Company/Gordion.");
        CooldownSeconds = Config.Bind("General", "CooldownSeconds", 2f, "Cooldown between rescues per player (seconds).");
        DebugLog = Config.Bind("General", "DebugLog", false, "If true, logs rescues to LogOutput.log.");

        ShipX = Config.Bind("Ship", "ShipX", -8f, "Ship teleport X (Gordion).");
        ShipY = Config.Bind("Ship", "ShipY", 0f,  "Ship teleport Y (Gordion).");
        ShipZ = Config.Bind("Ship", "ShipZ", -14f,"Ship teleport Z (Gordion).");

        new Harmony("BELVADOR.GordionVoidRescue").PatchAll();
        Logger.LogInfo($"GVR 1.3.2 loaded. YThreshold={YThreshold.Value}, OnlyOnGordion={OnlyOnGordion.Value}, ShipPos=({ShipX.Value},{ShipY.Value},{ShipZ.Value})");
    }

    // Server/Everywhere patch: prevents KillPlayer if player is below threshold.
    // Runs on host and clients; we guard it so only server performs the rescue (host authoritative).
    [HarmonyPatch(typeof(PlayerControllerB), "KillPlayer")]
    private static class KillPlayerPatch
    {
        /// <summary>
        /// Maps actualClientId to the Time.time before which that player can't be rescued again.
        /// Entries are overwritten on each rescue but never removed.
        /// </summary>
        private static readonly Dictionary<ulong, float> Cooldowns = new Dictionary<ulong, float>();

        private static bool Prefix(PlayerControllerB __instance)
        {
            // Server only (host)
            if (NetworkManager.Singleton == null || !NetworkManager.Singleton.IsServer) return true;

            if (__instance == null) return true;
            if (__instance.isPlayerDead) return true;
            if (!__instance.isPlayerControlled) return true;

            // With this setting off, every location qualifies.
            if (OnlyOnGordion.Value && !IsCompanyOrGordion()) return true;

            float y = __instance.transform.position.y;
            if (y >= YThreshold.Value) return true;

            ulong id = __instance.actualClientId;
            float now = Time.time;
            // Example: a rescue at time 10 with a 2-second cooldown stores 12, so a second kill at
            // 11.5 goes through as a normal death.
            if (Cooldowns.TryGetValue(id, out float until) && now < until) return true;

            RescueToShip(__instance);
            // The cooldown is stored even if the teleport threw an exception inside RescueToShip.
            Cooldowns[id] = now + CooldownSeconds.Value;

            if (DebugLog.Value && Instance != null)
                Instance.Logger.LogInfo($"[KillRescue] prevented death for {__instance.playerUsername} at y={y:F1}");

            // Returning false from a Harmony prefix skips the original method, so no death happens
            // at all.
            return false; // cancel KillPlayer execution
        }
    }

    private static bool IsCompanyOrGordion()
    {
        var scene = SceneManager.GetActiveScene().name;
        // Matching is case-insensitive substring matching, so any scene name containing "company"
        // passes.
        if (scene.ToLowerInvariant().Contains("company")) return true;

        var level = StartOfRound.Instance?.currentLevel;
        // When no level is known, the location counts as qualifying and the rescue is allowed.
        if (level == null) return true;

        string planet = (level.PlanetName ?? "").ToLowerInvariant();
        return planet.Contains("gordion") || planet.Contains("company");
    }

    private static Vector3 GetShipPos()
    {
        return new Vector3(ShipX.Value, ShipY.Value, ShipZ.Value);
    }

    // Teleport the affected player to the ship.
    private static void RescueToShip(PlayerControllerB player)
    {
        Vector3 shipPos = GetShipPos();

        // Cleared before the teleport so the player is treated as outside once moved.
        player.isInsideFactory = false;

        // Let the game's own teleport logic drive position + ground state.
        try
        {
            // Any exception is swallowed, and the caller still cancels the death.
            player.TeleportPlayer(shipPos, true, 0f, false, true);
        }
        catch
        {
        }
    }

    // After any teleport, nudge the owner's character controller downward.
    [HarmonyPatch(typeof(PlayerControllerB), "TeleportPlayer")]
    private static class TeleportWakePatch
    {
        private static void Postfix(PlayerControllerB __instance)
        {
            if (__instance == null) return;
            if (!__instance.IsOwner) return;        // only the player being teleported wakes their own controller
            if (__instance.thisController == null) return;

            // Moves the controller 0.2 units down after the teleport.
            __instance.thisController.Move(Vector3.down * 0.2f);
        }
    }
}
