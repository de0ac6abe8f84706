/// <summary>
/// Options for handling a gem, ways to interact with an item, and loot bundle tiers.
/// </summary>
public enum GemOption
{
    CRUSH,
    MERGE,
    IMBUE,
    APPLY,
    CANCEL,
}

public enum InteractionType
{
    COLLECT_OR_USE,
    USE,
    COLLECT,
}

public enum LootBundle
{
    EASY_ENEMY,
    MED_ENEMY,
    HARD_ENEMY,
    EASY_BOSS,
    MED_BOSS,
    HARD_BOSS,
    SUPER_EASY,
    CUSTOM,
}
