/// <summary>
/// One team's row of a division's table: points, games, wins, draws, losses, its rank and the
/// rank it had before the latest match.
/// </summary>
public class DivisionTeamStats
{
    public int P;
    public int G;
    public int W;
    public int D;
    public int L;
    public int R;
    public int RP;
}
