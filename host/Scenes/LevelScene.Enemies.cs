// The level scene's part for the enemies: EnemyManager's night ghasts, and the enemies near the player
// on `screen`. The enemy prefabs, the seeds the terrain places for them and their pooled projectiles
// (host/Prefabs/EnemyPrefabs.cs, EnemyProjectiles.cs) are registered with the level's scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildLevelEnemies()
    {
        var enemies = GameObject.Find("/EnemyManager").GetComponent<EnemyManager>();
        enemies.ghastPrefab = EnemyPrefabs.Ghast();
        enemies.midnightClip = EngineHost.Clip("sounds/enemies/midnight", 3f); // art
    }

    static readonly System.Reflection.FieldInfo currentState = typeof(StateMachine).GetField("currentState",
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

    // The enemies within 40 units of the player, and the night's ghasts: their name, hit points and what they do.
    static partial void DescribeEnemies(List<string> lines)
    {
        LocalPlayerRegistry players = LocalPlayerRegistry.instance;
        if (players == null || players.player == null || AITargetManager.instance == null) return;
        Vector3 at = players.player.transform.position;
        var near = new List<AITarget>();
        AITargetManager.instance.GetTargetsNearPosition(AITargetsEnum.ENEMY, at, 40f, ref near);
        foreach (AITarget t in near.Where(t => t && t.targetActive))
            lines.Add("enemy: " + t.rootTransform.name.Replace("(Clone)", "") + " " + Mathf.CeilToInt(t.damageable.hitPoints) + " hp, "
                + Mathf.RoundToInt(Vector3.Distance(t.transform.position, at)) + " away" + StateOf(t));
        foreach (GhastAI g in Object.FindObjectsOfType<GhastAI>().Where(g => Vector3.Distance(g.transform.position, at) < 40f))
            lines.Add("enemy: ghast, " + Mathf.RoundToInt(Vector3.Distance(g.transform.position, at)) + " away" + StateOf(g));
    }

    static string StateOf(Component c)
    {
        string state = "";
        foreach (MonoBehaviour b in c.GetComponents<MonoBehaviour>())
            foreach (var f in b.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic).Where(f => f.FieldType == typeof(StateMachine)))
                if (f.GetValue(b) is StateMachine m && currentState.GetValue(m) is State s) state = " " + s.label.ToString().ToLowerInvariant();
        return state;
    }
}
