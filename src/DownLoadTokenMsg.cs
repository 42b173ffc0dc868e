/// <summary>
/// Reply of the update host's download_token request.
/// </summary>
public class DownLoadTokenMsg {
    public string download_token;
}
