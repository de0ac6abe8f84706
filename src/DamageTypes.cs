/// <summary>
/// Who damage hits, plus the kinds of damage and magic.
/// </summary>
public enum DamageReciever
{
    CUSTOM,
    PLAYERS,
    ENEMIES,
    ALL,
}

public enum DamageType
{
    BLUDGEON,
    ENERGY,
    FIRE,
    ACID,
}

public enum MagicType
{
    ENERGY,
    EARTH,
    FIRE,
}
