/// <summary>
/// Reply of pay/verify.
/// </summary>
public class PayResult {
    public bool success;
}
