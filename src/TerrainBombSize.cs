/// <summary>
/// Lists three bomb sizes whose ordinals do not rise with size: SMALL is 0, LARGE is 1 and TINY is
/// 2.
/// </summary>
public enum TerrainBombSize
{
    SMALL,
    LARGE,
    TINY,
}
