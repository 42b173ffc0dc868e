/// <summary>
/// The update server's version.json.
/// </summary>
public class VersionMsg {
    public string version;
}
