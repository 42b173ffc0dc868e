/// <summary>
/// One server notice (notice/get answers a list of them).
/// </summary>
public class NoticeMsg {
    public string title;
    public string content;
}
