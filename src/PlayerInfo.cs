/*
 * Holds the logged-in player's profile, bag, skills and two flags in static fields behind plain
 * get/set properties shared by the whole app. Nothing is loaded here: the values stay null or
 * false until assigned, and HttpHelper reads UserInfo.pin for most requests, so UserInfo must be
 * set before those calls.
 */
using System.Collections.Generic;

public static class PlayerInfo {

    private static UserInfo userInfo;
    private static List<UserBag> userBagList;
    private static UserSkillInfo userSkillInfo;
    private static bool gameReward = false;
    private static bool firstLogin = false;

    public static UserInfo UserInfo {
        get {
            return userInfo;
        }

        set {
            userInfo = value;
        }
    }

    public static List<UserBag> UserBagList {
        get {
            return userBagList;
        }

        set {
            userBagList = value;
        }
    }

    public static bool GameReward {
        get {
            return gameReward;
        }

        set {
            gameReward = value;
        }
    }

    public static bool FirstLogin {
        get {
            return firstLogin;
        }

        set {
            firstLogin = value;
        }
    }

    public static UserSkillInfo UserSkillInfo {
        get {
            return userSkillInfo;
        }

        set {
            userSkillInfo = value;
        }
    }
}
