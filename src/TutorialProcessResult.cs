/// <summary>
/// Reply of tutorial/getProcessByPin.
/// </summary>
public class TutorialProcessResult {
    public string tutorialsStep;
    public string tutorialsStatus;
}
