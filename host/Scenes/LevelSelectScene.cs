// The level-select scene ("level_select"), which the new-game cutscene and a loaded game go to.
// Empty until the level-select issue builds its globe.
public static partial class Scenes
{
    static void BuildLevelSelect()
    {
    }
}
