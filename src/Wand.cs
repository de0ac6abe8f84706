/// <summary>
/// Lists three wand kinds, EARTH, FIRE and ENERGY, valued 0 to 2.
/// </summary>
public enum Wand
{
    EARTH,
    FIRE,
    ENERGY,
}
