/// <summary>
/// Reply of user/buySkin; leftSquare is the currency left.
/// </summary>
public class BuySkinResult {
    public bool result;
    public int leftSquare;
}
