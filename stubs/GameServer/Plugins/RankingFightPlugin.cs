// Stand-in for the ranked fight's Photon server plugin: seats two players, runs both boards (FightBoard) and sends the
// events GameFightScript handles; after the match it records the result in the Store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ExitGames.Client.Photon;

namespace GameServer
{
    public class RankingFightPlugin : IRoomPlugin
    {
        // The codes of ECommonEventCode (src/ECommonEventCode.cs).
        public const byte InitComplete = 0;
        public const byte PackFangKuai = 2;
        public const byte ClickShootFangKuai = 3;
        public const byte ShootFangKuai = 4;
        public const byte ShootFinish = 5;
        public const byte AttackFangKuai = 6;
        public const byte AttackFangKuaiFinish = 7;
        public const byte GameOver = 8;
        public const byte AutoShootFangKuai = 10;
        public const byte AutoShootNextFangKuai = 11;
        public const byte PauseGame = 12;
        public const byte RefreshFangKuaiInfo = 13;
        public const byte StartGame = 14;
        public const byte HintShow = 100;

        /// <summary>The shot's flight on the clients (FangKuaiShootScript: one second), and a little more.</summary>
        public const int FlightMs = 1200;
        /// <summary>How long an attack's clocks run before they turn into blocks (the clients replay 6600 ms).</summary>
        public const int ClockMs = 6600;
        /// <summary>The ranked shot countdown (FangKuaiCountDownScript's default); the server shoots when it runs out.</summary>
        public const int CountDownMs = 5000;

        protected class Seat
        {
            public string Index;
            public string Pin;
            public FightBoard Board;
            public bool Loaded;
            public IDisposable CountDown;
            public int Shots;
            /// <summary>The robot's shots (BotSeat) when this is its seat.</summary>
            public IDisposable Robot;
            /// <summary>The server's auto shot while it flies: its seat, its piece and its landing.</summary>
            public int AutoIndex;
            public FightPiece AutoPiece;
            public IDisposable AutoLanding;
        }

        protected readonly Random Random = new Random();
        protected readonly List<Seat> Seats = new List<Seat>();
        protected PhotonRoom Room;
        protected bool Over;

        public void OnCreate(PhotonRoom room)
        {
            Room = room;
            if (IsFriendRoom())
            {
                // Two invited friends: the invitee joins by name and random matching never finds the room; "modle" tells the
                // invitee's client which fight to build.
                room.IsVisible = false;
                room.SetProperties(new Hashtable { ["modle"] = "Ranking" });
            }
        }

        public void OnJoin(PhotonRoom room, PhotonActor actor, bool rejoin)
        {
            Room = room;
            // Practice and tutorial rooms seat the player as play1 and the robot (BotSeat) as play2.
            List<string> pins = BotSeat.Pins(room);
            if (rejoin || Seats.Count > 0 || pins.Count < 2)
            {
                return;
            }
            for (int n = 0; n < 2; n++)
            {
                Seats.Add(new Seat { Index = "play" + (n + 1), Pin = pins[n], Board = new FightBoard(Random), Loaded = pins[n] == BotSeat.Pin });
            }
            room.IsOpen = false;
            room.IsVisible = false;
            room.SetProperties(SeatProperties(pins));
        }

        /// <summary>The room properties that seat the two pins as play1 and play2, with what the clients show of each player.</summary>
        public static Hashtable SeatProperties(List<string> pins)
        {
            Hashtable properties = new Hashtable();
            for (int n = 0; n < 2; n++)
            {
                User user = Store.Get(pins[n]);
                string suffix = (n + 1).ToString();
                properties[pins[n]] = "play" + suffix;
                properties["play" + suffix] = pins[n];
                properties["headImage" + suffix] = user == null ? "1" : user.headImg.ToString();
                properties["nickName" + suffix] = user == null ? pins[n] : user.nickName;
                properties["integral" + suffix] = user == null ? 0 : user.integral;
                properties["skinId" + suffix] = 10000 + (user == null ? 1 : user.skinCode);
                properties["lianSheng" + suffix] = user == null ? 0 : user.liansheng;
            }
            return properties;
        }

        public void OnLeave(PhotonRoom room, PhotonActor actor, bool inactive)
        {
            if (Seats.Count == 0)
            {
                // Left while waiting for a rival (a cancelled match): nobody may be matched into this room any more.
                room.IsOpen = false;
                room.IsVisible = false;
                return;
            }
            Seat seat = Seats.FirstOrDefault(s => s.Pin == actor.UserId);
            if (!inactive && seat != null && !Over)
            {
                // Left the match for good: the rival wins.
                End(Other(seat), seat);
            }
        }

        public bool OnEvent(PhotonRoom room, PhotonActor sender, byte code, object data)
        {
            Seat seat = Seats.FirstOrDefault(s => s.Pin == sender.UserId);
            if (seat == null)
            {
                return false;
            }
            switch (code)
            {
                case StartGame:
                    seat.Loaded = true;
                    if (Seats.All(s => s.Loaded) && Seats.All(s => s.Shots == 0))
                    {
                        foreach (Seat s in Seats)
                        {
                            Send(PackFangKuai, s, Piece(s.Board.Current, s.Board.Next));
                        }
                    }
                    break;
                case InitComplete:
                    StartCountDown(seat);
                    Seat robot = Other(seat);
                    if (robot.Pin == BotSeat.Pin && robot.Robot == null)
                    {
                        robot.Robot = BotSeat.Play(Room, robot.Board, index =>
                        {
                            if (!Over)
                            {
                                Shoot(robot, index, ShootFangKuai);
                            }
                        });
                    }
                    break;
                case ClickShootFangKuai:
                {
                    JsonElement move = JsonDocument.Parse((string)data).RootElement;
                    int index = FightBoard.IndexOf(move[0].GetString());
                    if (!Over && seat.AutoPiece != null && seat.AutoPiece.Id == move[1].GetInt32())
                    {
                        TakeBackAutoShot(seat);
                    }
                    if (!Over && seat.Board.IsEmpty(index))
                    {
                        Shoot(seat, index, ShootFangKuai);
                    }
                    break;
                }
                case AutoShootNextFangKuai:
                    // The client was still throwing its own shot, whose click took the auto shot back: the countdown restarts.
                    StartCountDown(seat);
                    break;
                case PauseGame:
                    Refresh(seat);
                    break;
            }
            return false;
        }

        /// <summary>A match between two friends from the friend list's invite: it does not count for the rank.</summary>
        protected virtual bool IsFriendRoom()
        {
            return true.Equals(Room.Properties["isFriend"]);
        }

        protected bool IsOnePlayerRoom()
        {
            return BotSeat.IsOnePlayerRoom(Room);
        }

        protected Seat Other(Seat seat)
        {
            return Seats.First(s => s != seat);
        }

        /// <summary>Shoots the seat's packed piece at index, tells both players, and lands it when the flight is over.</summary>
        protected void Shoot(Seat seat, int index, byte code)
        {
            if (seat.CountDown != null)
            {
                seat.CountDown.Dispose();
                seat.CountDown = null;
            }
            seat.Shots++;
            FightPiece piece = seat.Board.Shoot(index);
            PhotonServer.Log((code == AutoShootFangKuai ? "auto shot " : "shot ") + seat.Index + " " + FightBoard.Key(index) + " in room " + Room.Name);
            Dictionary<string, object> info = Piece(piece, seat.Board.Current);
            info["fangKuaiIndex"] = FightBoard.Key(index);
            info["packFangKuaiId"] = seat.Board.Current.Id;
            info["nextPackObjectType"] = seat.Board.Next.ObjectType;
            info["nextPackColorType"] = seat.Board.Next.ColorType;
            info["countDownTime"] = CountDownMs / 1000.0;
            info["countDownStage"] = 1;
            Send(code, seat, info);
            IDisposable landing = Room.SetTimer(() => Land(seat, index, piece), FlightMs);
            if (code == AutoShootFangKuai)
            {
                seat.AutoIndex = index;
                seat.AutoPiece = piece;
                seat.AutoLanding = landing;
            }
        }

        /// <summary>
        /// The player shot the piece that the auto shot took before the auto shot reached them (GameFightScript.shootFangKuaiAuto
        /// does not play it): their own shot stands, so the auto shot is taken off the board and its piece is packed again. The
        /// rival, whose screen played the auto shot, gets both boards again once it has landed there.
        /// </summary>
        void TakeBackAutoShot(Seat seat)
        {
            PhotonServer.Log("auto shot " + seat.Index + " " + FightBoard.Key(seat.AutoIndex) + " taken back in room " + Room.Name);
            seat.AutoLanding.Dispose();
            seat.Board.TakeBack(seat.AutoIndex, seat.AutoPiece);
            seat.AutoPiece = null;
            Seat rival = Other(seat);
            Room.SetTimer(() =>
            {
                if (!Over && rival.Pin != BotSeat.Pin)
                {
                    Refresh(rival);
                }
            }, FlightMs);
        }

        void Land(Seat seat, int index, FightPiece piece)
        {
            if (seat.AutoPiece == piece)
            {
                seat.AutoPiece = null;
            }
            if (Over)
            {
                return;
            }
            FightBlast blast = seat.Board.Land(index);
            // A block that cleared its group is sent as a chain (yinBao) so that the clients blow up the group.
            int objectType = piece.ObjectType == FightBoard.Block && blast.Cleared.Count > 0 ? FightBoard.Ball : piece.ObjectType;
            Dictionary<string, object> info = new Dictionary<string, object>
            {
                ["objectType"] = objectType,
                ["colorType"] = piece.ColorType,
                ["fangKuaiIndex"] = FightBoard.Key(index),
            };
            string[] keys = blast.Cleared.Select(FightBoard.Key).ToArray();
            info[objectType == FightBoard.Bomb ? "baoZhaIndexArray" : "yinBaoIndexArray"] = keys;
            info[objectType == FightBoard.Bomb ? "baoZhaColorIndexArray" : "yinBaoColorIndexArray"] = blast.Colors.ToArray();
            Send(ShootFinish, seat, info);
            Attack(Other(seat), FightBoard.AttackSize(blast.Cleared.Count));
            if (!CheckFull())
            {
                StartCountDown(seat);
            }
        }

        /// <summary>Puts clocks on the target's board and turns them into blocks when they run out.</summary>
        protected void Attack(Seat target, int count)
        {
            if (count <= 0)
            {
                return;
            }
            List<int> frozen = target.Board.Freeze(count, PhotonServer.ServerTimestamp);
            if (frozen.Count == 0)
            {
                return;
            }
            PhotonServer.Log("attack on " + target.Index + " with " + frozen.Count + " clocks in room " + Room.Name);
            List<Dictionary<string, object>> list = frozen.Select(i => Cell(target.Board, i)).ToList();
            Send(AttackFangKuai, target, new Dictionary<string, object>
            {
                ["isCriticalStrike"] = false,
                ["isPlaySuperSkill"] = frozen.Count >= 4,
                ["attackInfoList"] = list,
                ["isPassiveAttack"] = false,
                ["isDoomAttack"] = false,
            });
            Room.SetTimer(() =>
            {
                if (Over)
                {
                    return;
                }
                target.Board.Reveal(frozen);
                Send(AttackFangKuaiFinish, target, frozen.Select(i => Cell(target.Board, i)).ToList());
                CheckFull();
            }, ClockMs);
        }

        protected void StartCountDown(Seat seat)
        {
            if (Over)
            {
                return;
            }
            if (seat.CountDown != null)
            {
                seat.CountDown.Dispose();
            }
            if (true.Equals(Room.Properties["isTutorial"]) && seat.Pin != BotSeat.Pin)
            {
                // The tutorial's hand points at the seat where the player's packed piece reaches the most blocks; the
                // client reads the data as the seat's name itself.
                int hint = BotSeat.Aim(seat.Board, true);
                if (hint >= 0)
                {
                    Room.SendEventToAll(HintShow, new Dictionary<string, object> { ["userId"] = seat.Pin, ["data"] = FightBoard.Key(hint) });
                }
            }
            seat.CountDown = Room.SetTimer(() =>
            {
                seat.CountDown = null;
                int index = seat.Board.RandomEmpty();
                if (!Over && index >= 0)
                {
                    Shoot(seat, index, AutoShootFangKuai);
                }
            }, CountDownMs);
        }

        void Refresh(Seat seat)
        {
            Seat other = Other(seat);
            PhotonServer.Log("refresh for " + seat.Pin + " in room " + Room.Name);
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                ["myIndexFangKuaiInfo"] = Json(Board(seat.Board)),
                ["otherIndexFangKuaiInfo"] = Json(Board(other.Board)),
                ["myPackFangKuaiInfo"] = Json(Piece(seat.Board.Current, seat.Board.Next)),
                ["otherPackFangKuaiInfo"] = Json(Piece(other.Board.Current, other.Board.Next)),
            };
            Room.SendEvent(Room.Actors.First(a => a.UserId == seat.Pin), RefreshFangKuaiInfo,
                new Dictionary<string, object> { ["userId"] = seat.Pin, ["data"] = Json(data) });
        }

        /// <summary>A full board loses; true when the match ended.</summary>
        bool CheckFull()
        {
            Seat full = Seats.FirstOrDefault(s => s.Board.IsFull);
            if (full != null && !Over)
            {
                End(Other(full), full);
            }
            return Over;
        }

        protected void End(Seat winner, Seat loser)
        {
            Over = true;
            foreach (Seat s in Seats.Where(s => s.CountDown != null))
            {
                s.CountDown.Dispose();
                s.CountDown = null;
            }
            foreach (Seat s in Seats.Where(s => s.Robot != null))
            {
                s.Robot.Dispose();
            }
            Room.SendEventToAll(GameOver, new Dictionary<string, object> { ["userId"] = winner.Pin, ["data"] = Json(new object[] { 1, winner.Pin }) });
            PhotonServer.Log("match in room " + Room.Name + " won by " + winner.Pin);
            if (!IsFriendRoom() && !IsOnePlayerRoom())
            {
                Store.RecordMatch(winner.Pin, loser.Pin);
            }
        }

        /// <summary>Sends an event about the seat's board to both players.</summary>
        protected void Send(byte code, Seat seat, object data)
        {
            Room.SendEventToAll(code, new Dictionary<string, object> { ["userId"] = seat.Pin, ["data"] = Json(data) });
        }

        protected static Dictionary<string, object> Piece(FightPiece piece, FightPiece pack)
        {
            return new Dictionary<string, object>
            {
                ["id"] = piece.Id,
                ["objectType"] = piece.ObjectType,
                ["colorType"] = piece.ColorType,
                ["packObjectType"] = pack.ObjectType,
                ["packColorType"] = pack.ColorType,
            };
        }

        static Dictionary<string, object> Cell(FightBoard board, int index)
        {
            FightCell cell = board.Cell(index);
            return new Dictionary<string, object>
            {
                ["fangKuaiIndex"] = FightBoard.Key(index),
                ["objectType"] = cell.ObjectType,
                ["colorType"] = cell.ColorType,
                ["isFreeze"] = cell.Frozen,
                ["fsTime"] = cell.FrozenAt,
            };
        }

        static List<Dictionary<string, object>> Board(FightBoard board)
        {
            return Enumerable.Range(0, FightBoard.Size).Select(i => board.Cell(i) == null ? null : Cell(board, i)).ToList();
        }

        protected static string Json(object value)
        {
            return JsonSerializer.Serialize(value);
        }
    }
}
