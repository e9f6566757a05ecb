/// <summary>
/// One knockout tie: the two team numbers (0 for an empty side), their wins and the game scores
/// as space-separated "a:b" pairs.
/// </summary>
public class DivisionKOStats
{
    public int T1;
    public int T2;
    public int W1;
    public int W2;
    public string Scores = string.Empty;
}
