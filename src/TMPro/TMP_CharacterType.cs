/*
 * Tells characters (0) apart from sprites (1) as a two-value enum.
 */
namespace TMPro
{
    public enum TMP_CharacterType { Character, Sprite }
}
