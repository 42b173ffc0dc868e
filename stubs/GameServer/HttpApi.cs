// Stand-in for the game's HTTP servers (app, notice, update and the fir.im download service): the endpoints that HttpHelper, CheckVersionState and PayReceiptPersisUtil call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;

namespace GameServer
{
    public static class HttpApi
    {
        private static readonly JsonSerializerOptions ReplyJson = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        // Logs each request (method, host, path, query, body) and keeps the body for the handlers.
        public static void UseRequestLog(WebApplication app)
        {
            app.Use(async (HttpContext ctx, Func<System.Threading.Tasks.Task> next) =>
            {
                string body;
                using (StreamReader reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
                {
                    body = await reader.ReadToEndAsync();
                }
                ctx.Items["body"] = body;
                string shown = body.TrimStart().StartsWith("{") ? body : System.Net.WebUtility.UrlDecode(body);
                Console.WriteLine("[HTTP] " + ctx.Request.Method + " " + ctx.Request.Host + ctx.Request.Path + ctx.Request.QueryString + (body.Length > 0 ? " " + shown : ""));
                await next();
            });
        }

        public static void Map(WebApplication app)
        {
            // Update server and fir.im (reached through the GAME_SERVER redirect).
            app.MapGet("/version.json", () => Json(new { version = GameVersion() }));
            app.MapGet("/apps/{id}/download_token", (string id) => Json(new { download_token = Guid.NewGuid().ToString("N") }));
            app.MapGet("/apps/{id}/install", (HttpContext ctx) => SendUpdate(ctx));

            Api(app, "/notice/get", f => Results.Text(Notices(), "application/json; charset=utf-8"));
            Api(app, "/tip/tips", f => new
            {
                result = true,
                common = "连续消除可以获得连击奖励-被攻击前尽快消除方块",
                jidou = "排位赛获胜可以获得积分-倒计时结束会自动发射",
                prop = "合理搭配主动技能和被动技能-技能有使用次数限制",
            });

            Api(app, "/user/login", Login);
            Api(app, "/user/register", Register);
            Api(app, "/user/getUserInfo", f => Info(Store.Get(f.Get("pin"))));
            Api(app, "/user/changeHead", ChangeHead);
            Api(app, "/user/buySkin", BuySkin);
            Api(app, "/user/takeSkin", TakeSkin);
            Api(app, "/user/checkinInfo", f => Checkin(f, false));
            Api(app, "/user/checkin", f => Checkin(f, true));
            Api(app, "/user/getIsReward", IsReward);
            Api(app, "/user/dayTaskMatchGames", f => Task(f, u => Store.DayTask(u)));
            Api(app, "/user/weekTask", f => Task(f, u => Store.WeekTask(u)));
            Api(app, "/user/growthTask", GrowthTask);
            Api(app, "/user/dayTaskMatchGamesReward", f => Reward(f, "day"));
            Api(app, "/user/weekTaskReward", f => Reward(f, "week"));
            Api(app, "/user/growthTaskReward", f => Reward(f, "growth"));

            Api(app, "/rank/allList", f => RankList(f, false));
            Api(app, "/rank/list", f => RankList(f, true));

            Api(app, "/friend/list", FriendList);
            Api(app, "/friend/find", f => Info(Store.ByUserId(f.Get("userId"))));
            Api(app, "/friend/apply", FriendApply);
            Api(app, "/friend/approve", FriendApprove);
            Api(app, "/friend/delete", FriendDelete);

            Api(app, "/skill/mySkillInfo", f => SkillInfo(Store.Get(f.Get("pin")), null));
            Api(app, "/skill/changeSkill", ChangeSkill);

            Api(app, "/tutorial/getProcessByPin", TutorialProcess);
            Api(app, "/tutorial/updateProcess", UpdateTutorial);

            Api(app, "/pay/verify", f => new { success = Store.PaidTransaction != null && f.Get("TransactionID") == Store.PaidTransaction });
            // For tests only (the game never calls them): records a match as a fight plugin does at game over; names the paid transaction.
            Api(app, "/test/recordMatch", f => { Store.RecordMatch(f.Get("winnerPin"), f.Get("loserPin")); return new { result = true }; });
            Api(app, "/test/payVerified", f => { Store.PaidTransaction = f.Get("transactionId"); return new { result = true }; });
        }

        // ---- plumbing ----

        public class Form
        {
            private readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public Form(HttpContext ctx)
            {
                foreach (var pair in ctx.Request.Query)
                {
                    values[pair.Key] = pair.Value.ToString();
                }
                // The body is read as a url-encoded form whatever its Content-Type says, or as a JSON object's fields (pay/verify).
                string body = ctx.Items["body"] as string ?? "";
                if (body.TrimStart().StartsWith("{"))
                {
                    foreach (JsonProperty field in JsonDocument.Parse(body).RootElement.EnumerateObject())
                    {
                        values[field.Name] = field.Value.ToString();
                    }
                }
                else
                {
                    foreach (var pair in QueryHelpers.ParseQuery(body))
                    {
                        values[pair.Key] = pair.Value.ToString();
                    }
                }
            }

            public string Get(string name)
            {
                string v;
                return values.TryGetValue(name, out v) ? v : null;
            }

            public int Int(string name, int fallback)
            {
                int v;
                return int.TryParse(Get(name), out v) ? v : fallback;
            }
        }

        private static void Api(WebApplication app, string path, Func<Form, object> handler)
        {
            app.MapMethods(path, new[] { "GET", "POST" }, (HttpContext ctx) => Json(handler(new Form(ctx))));
        }

        private static IResult Json(object value)
        {
            if (value is IResult result)
            {
                return result;
            }
            // A missing object is an empty body, which the game's JSON reader turns into null.
            string text = value == null ? "" : JsonSerializer.Serialize(value, ReplyJson);
            return Results.Text(text, "application/json; charset=utf-8");
        }

        private static object Info(User u)
        {
            if (u == null)
            {
                return null;
            }
            return new
            {
                u.pin,
                u.userId,
                u.nickName,
                u.headImg,
                u.integral,
                u.square,
                u.country,
                u.skinCode,
                u.liansheng,
                danGrading = Store.DanGrading(u),
            };
        }

        private static object Bag(User u)
        {
            return Store.Skins.Select(s => new
            {
                goodCode = s.code,
                has = u.skins.Contains(s.code),
                s.price,
                s.discountPrice,
                isTake = u.skinCode == s.code ? 1 : 0,
            }).ToList();
        }

        // ---- settings and files of the data folder ----

        private static string GameVersion()
        {
            string env = Environment.GetEnvironmentVariable("GAME_VERSION");
            if (!string.IsNullOrEmpty(env))
            {
                return env;
            }
            string file = Path.Combine(Store.DataDir, "version.txt");
            return File.Exists(file) ? File.ReadAllText(file).Trim() : "1.0.4";
        }

        private static string Notices()
        {
            string file = Path.Combine(Store.DataDir, "notices.json");
            if (!File.Exists(file))
            {
                return "[]";
            }
            string text = File.ReadAllText(file);
            try
            {
                return JsonDocument.Parse(text).RootElement.ValueKind == JsonValueKind.Array ? text : "[]";
            }
            catch (JsonException)
            {
                Console.WriteLine("[HTTP] notices.json is not valid JSON; no notices sent");
                return "[]";
            }
        }

        private static byte[] UpdateFile()
        {
            string file = Path.Combine(Store.DataDir, "update.apk");
            if (File.Exists(file))
            {
                return File.ReadAllBytes(file);
            }
            byte[] data = new byte[256 * 1024];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(i % 251);
            }
            return data;
        }

        // The update goes out in pieces over about a second and a half, as a download takes time, so the game's progress text shows.
        private static async System.Threading.Tasks.Task SendUpdate(HttpContext ctx)
        {
            byte[] data = UpdateFile();
            int piece = Math.Max(1, data.Length / 16);
            ctx.Response.ContentType = "application/vnd.android.package-archive";
            ctx.Response.ContentLength = data.Length;
            for (int i = 0; i < data.Length; i += piece)
            {
                await ctx.Response.Body.WriteAsync(data, i, Math.Min(piece, data.Length - i));
                await ctx.Response.Body.FlushAsync();
                await System.Threading.Tasks.Task.Delay(100);
            }
        }

        // ---- users ----

        private static object Login(Form f)
        {
            string deviceId = f.Get("deviceId");
            if (string.IsNullOrEmpty(deviceId))
            {
                return new { success = false, msg = "设备号为空", firstLogin = false, exists = false, userInfo = (object)null, bagList = new object[0] };
            }
            User u = Store.ByDevice(deviceId);
            if (u == null)
            {
                return new { success = true, msg = "", firstLogin = true, exists = false, userInfo = (object)null, bagList = new object[0] };
            }
            return new { success = true, msg = "", firstLogin = false, exists = true, userInfo = Info(u), bagList = Bag(u) };
        }

        private static object Register(Form f)
        {
            string deviceId = f.Get("deviceId");
            string nickName = (f.Get("nickName") ?? "").Trim();
            string error = null;
            if (string.IsNullOrEmpty(deviceId))
            {
                error = "设备号为空";
            }
            else if (nickName.Length < 2 || nickName.Length > 10)
            {
                error = "输入的昵称长度请在2-10位";
            }
            else if (Store.ByDevice(deviceId) != null)
            {
                error = "该设备已注册";
            }
            if (error != null)
            {
                return new { success = false, msg = error, userInfo = (object)null, bagList = new object[0] };
            }
            User u = Store.Register(deviceId, f.Get("deviceMode"), nickName, f.Int("headImg", 1), f.Int("country", 1));
            return new { success = true, msg = "注册成功", userInfo = Info(u), bagList = Bag(u) };
        }

        private static object ChangeHead(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            int head = f.Int("headNum", -1);
            if (u == null || head < 0)
            {
                return Results.Text("0");
            }
            lock (Store.Gate)
            {
                u.headImg = head;
                Store.Save();
            }
            return Results.Text("1");
        }

        private static object BuySkin(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            if (u == null)
            {
                return new { result = false, leftSquare = 0 };
            }
            lock (Store.Gate)
            {
                Skin skin = Store.Skins.FirstOrDefault(s => s.code == f.Int("code", -1));
                int cost = skin == null ? 0 : (skin.discountPrice > 0 ? skin.discountPrice : skin.price);
                if (skin == null || u.skins.Contains(skin.code) || u.square < cost)
                {
                    return new { result = false, leftSquare = u.square };
                }
                u.square -= cost;
                u.skins.Add(skin.code);
                Store.Save();
                return new { result = true, leftSquare = u.square };
            }
        }

        private static object TakeSkin(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            int code = f.Int("code", -1);
            if (u == null || !u.skins.Contains(code))
            {
                return new { result = false };
            }
            lock (Store.Gate)
            {
                u.skinCode = code;
                Store.Save();
            }
            return new { result = true };
        }

        // Cumulative check-in, once a day, up to 15 days; days 7, 10 and 15 give more square.
        private static object Checkin(Form f, bool doCheckin)
        {
            User u = Store.Get(f.Get("pin"));
            if (u == null)
            {
                return new { result = false, checkinDays = 0, checkined = false };
            }
            lock (Store.Gate)
            {
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                bool checkined = u.lastCheckin == today;
                if (!doCheckin)
                {
                    return new { result = true, u.checkinDays, checkined };
                }
                if (checkined || u.checkinDays >= 15)
                {
                    return new { result = false, u.checkinDays, checkined };
                }
                u.checkinDays++;
                u.lastCheckin = today;
                u.square += u.checkinDays == 15 ? 100 : u.checkinDays == 10 ? 75 : u.checkinDays == 7 ? 50 : 25;
                Store.Save();
                return new { result = true, u.checkinDays, checkined = true };
            }
        }

        // ---- tasks ----

        private static object Task(Form f, Func<User, TaskState> task)
        {
            User u = Store.Get(f.Get("pin"));
            if (u == null)
            {
                return new TaskState { taskContent = "", totalTimes = 1 };
            }
            lock (Store.Gate)
            {
                return task(u);
            }
        }

        private static object GrowthTask(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            if (u == null)
            {
                return null;
            }
            lock (Store.Gate)
            {
                return new { taskFirst = Store.GrowthTask(u, 1), taskSecond = Store.GrowthTask(u, 2), taskThird = Store.GrowthTask(u, 3) };
            }
        }

        private static object IsReward(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            if (u == null)
            {
                return new { result = false };
            }
            lock (Store.Gate)
            {
                bool any = Store.Claimable(Store.DayTask(u)) || Store.Claimable(Store.WeekTask(u))
                    || Enumerable.Range(1, 3).Any(t => Store.Claimable(Store.GrowthTask(u, t)));
                return new { result = any };
            }
        }

        private static object Reward(Form f, string kind)
        {
            User u = Store.Get(f.Get("pin"));
            if (u == null)
            {
                return new { result = false };
            }
            lock (Store.Gate)
            {
                int type = f.Int("growthTaskType", 0);
                TaskState task = kind == "day" ? Store.DayTask(u) : kind == "week" ? Store.WeekTask(u) : (type >= 1 && type <= 3 ? Store.GrowthTask(u, type) : null);
                if (task == null || !Store.Claimable(task))
                {
                    return new { result = false };
                }
                if (kind == "day")
                {
                    u.dayRewarded = true;
                }
                else if (kind == "week")
                {
                    u.weekRewarded = true;
                }
                else
                {
                    u.growthRewarded.Add(type);
                }
                u.square += task.reward;
                Store.Save();
                return new { result = true };
            }
        }

        // ---- rank ----

        // All players, or (rank/list) the player and their friends.
        private static object RankList(Form f, bool friendsOnly)
        {
            string pin = f.Get("pin");
            User me = Store.Get(pin);
            List<User> all = Store.Ranked().Where(u => !friendsOnly || u == me || (me != null && me.friends.Contains(u.pin))).ToList();
            int page = Math.Max(1, f.Int("pageNum", 1));
            int sumPage = Math.Max(1, (all.Count + Store.RankPageSize - 1) / Store.RankPageSize);
            int rank = all.FindIndex(u => u.pin == pin) + 1;
            List<object> users = all.Skip((page - 1) * Store.RankPageSize).Take(Store.RankPageSize).Select(Info).ToList();
            return new { result = true, currentPage = page, sumPage, rank, users };
        }

        // ---- friends ----

        private static object FriendList(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            if (u == null)
            {
                return new { applyList = new object[0], friendList = new object[0] };
            }
            lock (Store.Gate)
            {
                // The player's own entry comes first in the friend list, as the friend panel expects.
                List<object> friends = new List<object> { Info(u) };
                friends.AddRange(u.friends.Select(Store.Get).Where(x => x != null).Select(Info));
                List<object> applies = u.applies.Select(Store.Get).Where(x => x != null).Select(Info).ToList();
                return new { applyList = applies, friendList = friends };
            }
        }

        private static object FriendApply(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            User other = Store.Get(f.Get("applyFriendPin"));
            lock (Store.Gate)
            {
                if (u == null || other == null)
                {
                    return new { success = false, msg = "玩家不存在" };
                }
                if (u == other)
                {
                    return new { success = false, msg = "不能添加自己为好友" };
                }
                if (u.friends.Contains(other.pin))
                {
                    return new { success = false, msg = "你们已经是好友了" };
                }
                if (!other.applies.Contains(u.pin))
                {
                    other.applies.Add(u.pin);
                    Store.Save();
                }
                return new { success = true, msg = "好友申请已发送" };
            }
        }

        private static object FriendApprove(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            User applicant = Store.Get(f.Get("applyFriendPin"));
            int approve = f.Int("approve", 0);
            lock (Store.Gate)
            {
                if (u == null || applicant == null || !u.applies.Contains(applicant.pin) || (approve != 1 && approve != 2))
                {
                    return new { success = false, msg = "好友申请不存在", userInfo = (object)null };
                }
                u.applies.Remove(applicant.pin);
                applicant.applies.Remove(u.pin);
                if (approve == 2)
                {
                    Store.Save();
                    return new { success = true, msg = "已拒绝好友申请", userInfo = Info(applicant) };
                }
                if (!u.friends.Contains(applicant.pin))
                {
                    u.friends.Add(applicant.pin);
                }
                if (!applicant.friends.Contains(u.pin))
                {
                    applicant.friends.Add(u.pin);
                }
                Store.Save();
                return new { success = true, msg = "添加好友成功", userInfo = Info(applicant) };
            }
        }

        private static object FriendDelete(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            User other = Store.Get(f.Get("deletePin"));
            lock (Store.Gate)
            {
                if (u == null || other == null || !u.friends.Contains(other.pin))
                {
                    return new { success = false, msg = "对方不是你的好友" };
                }
                u.friends.Remove(other.pin);
                other.friends.Remove(u.pin);
                Store.Save();
                return new { success = true, msg = "删除好友成功" };
            }
        }

        // ---- skills ----

        private static object SkillItem(int id)
        {
            Skill s = Store.Skills.First(x => x.id == id);
            return new { skillId = s.id, skillName = s.name, skillDesc = s.desc, s.active, s.coolDown, s.expend };
        }

        private static object SkillInfo(User u, string tip)
        {
            if (u == null)
            {
                return null;
            }
            int[] equipped = { u.firstSkill, u.secondSkill, u.thirdSkill };
            return new
            {
                firstSkill = SkillItem(u.firstSkill),
                secondSkill = SkillItem(u.secondSkill),
                thirdSkill = SkillItem(u.thirdSkill),
                haveList = u.skills.Where(id => !equipped.Contains(id)).OrderBy(id => id).Select(SkillItem).ToList(),
                noneList = Store.Skills.Where(s => !u.skills.Contains(s.id)).Select(s => SkillItem(s.id)).ToList(),
                tip,
            };
        }

        // Puts an owned skill into slot skillPos (1-3); a skill already in another slot swaps places with the old one.
        private static object ChangeSkill(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            if (u == null)
            {
                return null;
            }
            int pos = f.Int("skillPos", 0);
            int id = f.Int("skillId", 0);
            lock (Store.Gate)
            {
                if (pos < 1 || pos > 3)
                {
                    return SkillInfo(u, "技能位置错误");
                }
                if (!u.skills.Contains(id))
                {
                    return SkillInfo(u, "未拥有该技能");
                }
                int[] slots = { u.firstSkill, u.secondSkill, u.thirdSkill };
                int old = slots[pos - 1];
                int other = Array.IndexOf(slots, id);
                slots[pos - 1] = id;
                if (other >= 0)
                {
                    slots[other] = old;
                }
                if (!slots.Any(s => Store.Skills.First(x => x.id == s).active))
                {
                    return SkillInfo(u, "至少需要装备一个主动技能");
                }
                u.firstSkill = slots[0];
                u.secondSkill = slots[1];
                u.thirdSkill = slots[2];
                Store.Save();
                return SkillInfo(u, null);
            }
        }

        // ---- tutorial ----

        private static object TutorialProcess(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            if (u == null)
            {
                return new { tutorialsStep = "", tutorialsStatus = "" };
            }
            return new { u.tutorialsStep, u.tutorialsStatus };
        }

        private static object UpdateTutorial(Form f)
        {
            User u = Store.Get(f.Get("pin"));
            if (u == null)
            {
                return new { result = false };
            }
            lock (Store.Gate)
            {
                if (f.Get("tutorialsStep") != null)
                {
                    u.tutorialsStep = f.Get("tutorialsStep");
                }
                if (f.Get("tutorialsStatus") != null)
                {
                    u.tutorialsStatus = f.Get("tutorialsStatus");
                }
                Store.Save();
            }
            return new { result = true };
        }
    }
}
