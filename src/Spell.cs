// The enum sits inside SpellType, as its callers name it (SpellType.Spell.X); the source had it cut out
// of the struct (the indentation remained), so it is wrapped back here.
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
