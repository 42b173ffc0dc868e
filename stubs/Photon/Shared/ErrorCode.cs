// Stand-in for Photon's ErrorCode: the operation return codes that the server stand-in sends and the game compares.
public static class ErrorCode
{
    public const int OperationNotAllowedInCurrentState = -3;
    public const int GameIdAlreadyExists = 32766;
    public const int GameFull = 32765;
    public const int GameClosed = 32764;
    public const int NoRandomMatchFound = 32760;
    public const int GameDoesNotExist = 32758;
    public const int JoinFailedFoundInactiveJoiner = 32749;
    public const int JoinFailedWithRejoinerNotFound = 32748;
    public const int JoinFailedFoundActiveJoiner = 32746;
}
