/// <summary>
/// Enumerates four stat identifiers, numbered 0 through 3 in declaration order.
/// </summary>
public enum SteamStatID
{
    NUM_WINS, 
    NUM_DEATHS, 
    FOOD_EATEN, 
    SECONDS_IN_GAME, 
}
