/// <summary>
/// Names the two players, Player1 and Player2.
/// </summary>
public enum PlayerType
{
    Player1,
    Player2
}
