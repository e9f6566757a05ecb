/// <summary>
/// Statistics of the last match. The team arrays are indexed by team (1 and 2); playerResult
/// holds the left team's players at 0-10 and the right team's at 11-21.
/// </summary>
public class MatchResults
{
    public int[] score = new int[3];
    public int[] shotsOnGoal = new int[3];
    public int[] passes = new int[3];
    public int[] passesCompleted = new int[3];
    public int[] corners = new int[3];
    public int[] penalties = new int[3];
    public int[] ballPossession = new int[3];
    public PlayerResult[] playerResult;
    public bool didAccount;
    public bool didGiveUp;

    public MatchResults()
    {
        playerResult = new PlayerResult[22];
        for (int i = 0; i < playerResult.Length; i++)
        {
            playerResult[i] = new PlayerResult();
        }
    }
}
