// The level scene's part for the bosses, which BuildLevel adds between the enemies' and the quests':
// the boss prefabs that the summoning circle loads, the demon portal's wild skull and the pooled
// poppers and eggs (host/Prefabs/BossPrefabs.cs). The enemies' screen lines list them.
public static partial class Scenes
{
    static partial void BuildLevelBosses()
    {
        BossPrefabs.Register();
    }
}
