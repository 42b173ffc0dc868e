// Stand-in for the game servers' user data: users, friends, skins, skills, check-in and tasks, in memory and saved to users.json in the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public class User
    {
        public string pin;
        public string userId;
        public string nickName;
        public int headImg;
        public int integral;
        public int square;
        public int country;
        public int skinCode;
        public int liansheng;
        public string deviceId;
        public string deviceMode;
        public List<int> skins = new List<int>();
        public int firstSkill;
        public int secondSkill;
        public int thirdSkill;
        public List<int> skills = new List<int>();
        public List<string> friends = new List<string>();
        public List<string> applies = new List<string>();
        public int checkinDays;
        public string lastCheckin = "";
        public int totalMatches;
        public int totalWins;
        public string dayKey = "";
        public int dayMatches;
        public bool dayRewarded;
        public string weekKey = "";
        public int weekMatches;
        public bool weekRewarded;
        public List<int> growthRewarded = new List<int>();
        public int beginIntegral;
        public string tutorialsStep = "1";
        public string tutorialsStatus = "";
    }

    public class Skin
    {
        public int code;
        public int price;
        public int discountPrice;
    }

    public class Skill
    {
        public int id;
        public string name;
        public string desc;
        public bool active;
        public int coolDown;
        public int expend;
    }

    public class TaskState
    {
        public string taskContent;
        public int finishTimes;
        public int totalTimes;
        public bool finished;
        public int reward;
        public int beginIntegral;
    }

    public static class Store
    {
        public const int InitialSquare = 300;
        public const int InitialIntegral = 0;
        public const int WinIntegral = 10;
        public const int RankPageSize = 10;

        // The one transaction that pay/verify answers paid; only a test's own call (/test/payVerified) sets it.
        public static string PaidTransaction;

        public static readonly object Gate = new object();

        public static readonly List<Skin> Skins = new List<Skin>
        {
            new Skin { code = 1, price = 0, discountPrice = 0 },
            new Skin { code = 2, price = 200, discountPrice = 0 },
            new Skin { code = 3, price = 500, discountPrice = 300 },
            new Skin { code = 4, price = 1000, discountPrice = 0 },
        };

        // Ids as in EPropsCode: 1-9 are used by hand, 51-55 are passive.
        public static readonly List<Skill> Skills = new List<Skill>
        {
            new Skill { id = 1, name = "烟雾", desc = "用烟雾遮住对手的棋盘", active = true, coolDown = 15, expend = 3 },
            new Skill { id = 2, name = "顺风耳", desc = "护盾挡下对手的一次攻击", active = true, coolDown = 20, expend = 2 },
            new Skill { id = 3, name = "懵逼闹钟", desc = "重置对手的闹钟", active = true, coolDown = 20, expend = 2 },
            new Skill { id = 4, name = "闹钟失效", desc = "让对手的闹钟失效", active = true, coolDown = 20, expend = 2 },
            new Skill { id = 5, name = "致命一击", desc = "下一次攻击造成暴击", active = true, coolDown = 25, expend = 2 },
            new Skill { id = 6, name = "夺命屠都", desc = "聚集同色方块", active = true, coolDown = 25, expend = 2 },
            new Skill { id = 7, name = "元分频率", desc = "打乱对手的发射方向", active = true, coolDown = 20, expend = 2 },
            new Skill { id = 8, name = "移步换影（自己）", desc = "打乱自己的方块", active = true, coolDown = 15, expend = 3 },
            new Skill { id = 9, name = "移步换影（对方）", desc = "打乱对手的方块", active = true, coolDown = 20, expend = 2 },
            new Skill { id = 51, name = "以牙还牙", desc = "被攻击时自动反击", active = false, coolDown = 0, expend = 1 },
            new Skill { id = 52, name = "被动护盾", desc = "被攻击时自动护盾，挡下这次攻击的闹钟", active = false, coolDown = 0, expend = 1 },
            new Skill { id = 53, name = "幻影干扰", desc = "被攻击时干扰对手", active = false, coolDown = 0, expend = 1 },
            new Skill { id = 54, name = "幻影消除", desc = "棋盘只剩12格或更少时消除最满的一行", active = false, coolDown = 0, expend = 1 },
            new Skill { id = 55, name = "神秘复苏", desc = "失败前复苏一次", active = false, coolDown = 0, expend = 1 },
        };

        private static readonly int[] InitialSkills = { 1, 2, 3, 4, 51, 52 };
        private static readonly JsonSerializerOptions FileJson = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        private static Dictionary<string, User> users = new Dictionary<string, User>();
        private static string dataDir;

        public static string DataDir
        {
            get { return dataDir; }
        }

        public static void Load(string dir)
        {
            lock (Gate)
            {
                dataDir = dir;
                Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, "users.json");
                users = new Dictionary<string, User>();
                if (File.Exists(file))
                {
                    foreach (User u in JsonSerializer.Deserialize<List<User>>(File.ReadAllText(file), FileJson))
                    {
                        users[u.pin] = u;
                    }
                }
            }
        }

        public static void Save()
        {
            lock (Gate)
            {
                if (dataDir == null)
                {
                    return;
                }
                string file = Path.Combine(dataDir, "users.json");
                File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(users.Values.ToList(), FileJson));
                File.Move(file + ".tmp", file, true);
            }
        }

        public static User Get(string pin)
        {
            lock (Gate)
            {
                User u;
                return pin != null && users.TryGetValue(pin, out u) ? u : null;
            }
        }

        public static User ByDevice(string deviceId)
        {
            lock (Gate)
            {
                return users.Values.FirstOrDefault(u => u.deviceId == deviceId);
            }
        }

        public static User ByUserId(string userId)
        {
            lock (Gate)
            {
                return users.Values.FirstOrDefault(u => u.userId == userId);
            }
        }

        public static User Register(string deviceId, string deviceMode, string nickName, int headImg, int country)
        {
            lock (Gate)
            {
                int next = 100001 + users.Count;
                while (users.Values.Any(x => x.userId == next.ToString()))
                {
                    next++;
                }
                User u = new User
                {
                    pin = Guid.NewGuid().ToString("N").Substring(0, 12),
                    userId = next.ToString(),
                    nickName = nickName,
                    headImg = headImg,
                    country = country,
                    integral = InitialIntegral,
                    square = InitialSquare,
                    skinCode = 1,
                    deviceId = deviceId,
                    deviceMode = deviceMode,
                    firstSkill = 1,
                    secondSkill = 2,
                    thirdSkill = 51,
                    beginIntegral = InitialIntegral,
                };
                u.skins.Add(1);
                u.skills.AddRange(InitialSkills);
                users[u.pin] = u;
                Save();
                return u;
            }
        }

        public static int DanGrading(User u)
        {
            return 1 + u.integral / 500;
        }

        // All users, best first: integral, then the longer win streak, then the older account.
        public static List<User> Ranked()
        {
            lock (Gate)
            {
                return users.Values.OrderByDescending(u => u.integral).ThenByDescending(u => u.liansheng).ThenBy(u => u.userId, StringComparer.Ordinal).ToList();
            }
        }

        // Called by the Photon part after a match. Either pin may be null or unknown (a practice room); that side is skipped.
        public static void RecordMatch(string winnerPin, string loserPin)
        {
            lock (Gate)
            {
                User winner = Get(winnerPin);
                User loser = Get(loserPin);
                if (winner != null)
                {
                    CountMatch(winner);
                    winner.integral += WinIntegral;
                    winner.liansheng++;
                    winner.totalWins++;
                }
                if (loser != null && loser != winner)
                {
                    CountMatch(loser);
                    loser.liansheng = 0;
                }
                Save();
            }
        }

        private static void CountMatch(User u)
        {
            RollPeriods(u);
            u.totalMatches++;
            u.dayMatches++;
            u.weekMatches++;
        }

        public static void RollPeriods(User u)
        {
            DateTime now = DateTime.Now;
            string day = now.ToString("yyyy-MM-dd");
            string week = ISOWeek.GetYear(now) + "-W" + ISOWeek.GetWeekOfYear(now);
            if (u.dayKey != day)
            {
                u.dayKey = day;
                u.dayMatches = 0;
                u.dayRewarded = false;
            }
            if (u.weekKey != week)
            {
                u.weekKey = week;
                u.weekMatches = 0;
                u.weekRewarded = false;
            }
        }

        public static TaskState DayTask(User u)
        {
            RollPeriods(u);
            return new TaskState { taskContent = "每日完成3场对战", totalTimes = 3, reward = 50, finishTimes = Math.Min(u.dayMatches, 3), finished = u.dayRewarded };
        }

        public static TaskState WeekTask(User u)
        {
            RollPeriods(u);
            return new TaskState { taskContent = "每周完成20场对战", totalTimes = 20, reward = 200, finishTimes = Math.Min(u.weekMatches, 20), finished = u.weekRewarded };
        }

        // type 1: matches played, 2: matches won, 3: integral reached (counted from beginIntegral).
        public static TaskState GrowthTask(User u, int type)
        {
            TaskState t;
            if (type == 1)
            {
                t = new TaskState { taskContent = "累计完成10场对战", totalTimes = 10, reward = 100, finishTimes = Math.Min(u.totalMatches, 10) };
            }
            else if (type == 2)
            {
                t = new TaskState { taskContent = "累计获胜5场", totalTimes = 5, reward = 150, finishTimes = Math.Min(u.totalWins, 5) };
            }
            else
            {
                int target = u.beginIntegral + 100;
                t = new TaskState { taskContent = "积分达到" + target, totalTimes = target, reward = 300, finishTimes = Math.Min(u.integral, target), beginIntegral = u.beginIntegral };
            }
            t.finished = u.growthRewarded.Contains(type);
            return t;
        }

        public static bool Claimable(TaskState t)
        {
            return !t.finished && t.finishTimes >= t.totalTimes;
        }
    }
}
