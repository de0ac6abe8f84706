// The spells, nested in SpellType as its callers name them (SpellType.Spell.X).
public partial struct SpellType
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order. Inserting one shifts every later
    /// value wherever spells are stored or indexed as ints.
    /// </summary>
    public enum Spell
    {
        SPARK_SHOT,
        ZAP,
        BOLT,
        SEEKERS,
        SWARM,
        BLOCK_SHOT,
        SCORCH,
        INFERNO,
        FLAME_BURST,
    }
}
