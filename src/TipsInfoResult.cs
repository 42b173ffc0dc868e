/// <summary>
/// Reply of tip/tips: the match tips, each list joined with '-'.
/// </summary>
public class TipsInfoResult {
    public bool result;
    public string common;
    public string jidou;
    public string prop;
}
