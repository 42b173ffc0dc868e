/// <summary>
/// A plain yes/no reply (user/takeSkin).
/// </summary>
public class Result {
    public bool result;
}
