/*
 * Enumerates four texture mapping options with explicit values from 0 (Character) to 3
 * (MatchAspect).
 */
namespace TMPro
{
    public enum TextureMappingOptions { Character = 0, Line = 1, Paragraph = 2, MatchAspect = 3 }
}
