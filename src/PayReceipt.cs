/// <summary>
/// A store purchase kept on disk until pay/verify accepts it; Pin is filled in when it is sent.
/// </summary>
public class PayReceipt {
    public string TransactionID;
    public string Pin;
}
