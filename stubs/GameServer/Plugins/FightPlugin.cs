// Stand-in for what the fight server's plugins share (RankingFightPlugin, PropsFightPlugin): the two seats and their boards,
// a player's leave, the events about a seat's board, a shot's landing, an attack's clocks, the board refresh and the game over.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ExitGames.Client.Photon;

namespace GameServer
{
    /// <summary>A player's seat: play1 or play2, the user's pin and board.</summary>
    public class FightSeat
    {
        public string Index;
        public string Pin;
        public FightBoard Board;
        public bool Loaded;
        /// <summary>The robot's shots (BotSeat) when this is its seat.</summary>
        public IDisposable Robot;
    }

    public abstract class FightPlugin<TSeat> : IRoomPlugin where TSeat : FightSeat, new()
    {
        // The event codes that the ranked (ECommonEventCode) and the props fight (GamePropsScript) share.
        public const byte InitComplete = 0;
        public const byte PackFangKuai = 2;
        public const byte ClickShootFangKuai = 3;
        public const byte ShootFangKuai = 4;
        public const byte ShootFinish = 5;
        public const byte AttackFangKuai = 6;
        public const byte AttackFangKuaiFinish = 7;
        public const byte GameOver = 8;
        public const byte PauseGame = 12;
        public const byte RefreshFangKuaiInfo = 13;
        public const byte StartGame = 14;

        /// <summary>How long an attack's clocks run before they turn into blocks (the clients replay 6600 ms).</summary>
        public const int ClockMs = 6600;

        protected readonly Random Random = new Random();
        protected readonly List<TSeat> Seats = new List<TSeat>();
        protected PhotonRoom Room;
        protected bool Over;

        /// <summary>The "modle" property that tells the invited friend's client which fight to build.</summary>
        protected abstract string Modle { get; }

        public void OnCreate(PhotonRoom room)
        {
            Room = room;
            if (IsFriendRoom())
            {
                // Two invited friends: the invitee joins by name and random matching never finds the room.
                room.IsVisible = false;
                room.SetProperties(new Hashtable { ["modle"] = Modle });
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
                TSeat seat = new TSeat { Index = "play" + (n + 1), Pin = pins[n], Board = new FightBoard(Random), Loaded = pins[n] == BotSeat.Pin };
                Seats.Add(seat);
                Seated(seat);
            }
            room.IsOpen = false;
            room.IsVisible = false;
            room.SetProperties(SeatProperties(pins));
        }

        /// <summary>A seat was just made for its player.</summary>
        protected virtual void Seated(TSeat seat)
        {
        }

        /// <summary>The room properties that seat the two pins as play1 and play2, with what the clients show of each player.</summary>
        static Hashtable SeatProperties(List<string> pins)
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
            TSeat seat = Seats.FirstOrDefault(s => s.Pin == actor.UserId);
            if (!inactive && seat != null && !Over)
            {
                // Left the match for good: the rival wins.
                End(Other(seat), seat);
            }
        }

        public bool OnEvent(PhotonRoom room, PhotonActor sender, byte code, object data)
        {
            TSeat seat = Seats.FirstOrDefault(s => s.Pin == sender.UserId);
            if (seat != null)
            {
                OnEvent(seat, code, data);
            }
            return false;
        }

        /// <summary>A seated player's event.</summary>
        protected abstract void OnEvent(TSeat seat, byte code, object data);

        /// <summary>The seat's player has loaded the fight; once both have, before any shot, each gets its first pieces.</summary>
        protected void Load(TSeat seat, bool firstShotToCome)
        {
            seat.Loaded = true;
            if (Seats.All(s => s.Loaded) && firstShotToCome)
            {
                foreach (TSeat s in Seats)
                {
                    Send(PackFangKuai, s, Piece(s.Board.Current, s.Board.Next));
                }
            }
        }

        /// <summary>A match between two friends from the friend list's invite: it does not count for the rank.</summary>
        protected virtual bool IsFriendRoom()
        {
            return true.Equals(Room.Properties["isFriend"]);
        }

        protected TSeat Other(TSeat seat)
        {
            return Seats.First(s => s != seat);
        }

        /// <summary>
        /// Lands the piece shot at index and tells both players what it cleared: a block that cleared its group is sent as a
        /// chain (yinBao) so that the clients blow up the group.
        /// </summary>
        protected FightBlast Land(TSeat seat, int index, int objectType, int colorType)
        {
            FightBlast blast = seat.Board.Land(index);
            if (objectType == FightBoard.Block && blast.Cleared.Count > 0)
            {
                objectType = FightBoard.Ball;
            }
            Dictionary<string, object> info = new Dictionary<string, object>
            {
                ["objectType"] = objectType,
                ["colorType"] = colorType,
                ["fangKuaiIndex"] = FightBoard.Key(index),
            };
            string[] keys = blast.Cleared.Select(FightBoard.Key).ToArray();
            info[objectType == FightBoard.Bomb ? "baoZhaIndexArray" : "yinBaoIndexArray"] = keys;
            info[objectType == FightBoard.Bomb ? "baoZhaColorIndexArray" : "yinBaoColorIndexArray"] = blast.Colors.ToArray();
            Send(ShootFinish, seat, info);
            return blast;
        }

        /// <summary>Puts count clocks on the target's board and tells both players; returns their seats (none on a full board).</summary>
        protected List<int> Attack(TSeat target, int count, bool critical, bool passive, bool doomAttack)
        {
            List<int> frozen = target.Board.Freeze(count, PhotonServer.ServerTimestamp);
            if (frozen.Count > 0)
            {
                Send(AttackFangKuai, target, new Dictionary<string, object>
                {
                    ["isCriticalStrike"] = critical,
                    ["isPlaySuperSkill"] = !passive && !doomAttack && frozen.Count >= 4,
                    ["attackInfoList"] = frozen.Select(i => Cell(target, i)).ToList(),
                    ["isPassiveAttack"] = passive,
                    ["isDoomAttack"] = doomAttack,
                });
            }
            return frozen;
        }

        /// <summary>Sends the seat's player both boards and both packed pieces.</summary>
        protected void Refresh(TSeat seat)
        {
            TSeat other = Other(seat);
            PhotonServer.Log("refresh for " + seat.Pin + " in room " + Room.Name);
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                ["myIndexFangKuaiInfo"] = Json(Board(seat)),
                ["otherIndexFangKuaiInfo"] = Json(Board(other)),
                ["myPackFangKuaiInfo"] = Json(Piece(seat.Board.Current, seat.Board.Next)),
                ["otherPackFangKuaiInfo"] = Json(Piece(other.Board.Current, other.Board.Next)),
            };
            Room.SendEvent(Room.Actors.First(a => a.UserId == seat.Pin), RefreshFangKuaiInfo,
                new Dictionary<string, object> { ["userId"] = seat.Pin, ["data"] = Json(data) });
        }

        /// <summary>Ends the match (winner null: a draw) and records a ranked one in the Store.</summary>
        protected virtual void End(TSeat winner, TSeat loser)
        {
            Over = true;
            foreach (TSeat s in Seats.Where(s => s.Robot != null))
            {
                s.Robot.Dispose();
            }
            object[] result = winner == null ? new object[] { 0, "" } : new object[] { 1, winner.Pin };
            Room.SendEventToAll(GameOver, new Dictionary<string, object> { ["userId"] = winner == null ? "" : winner.Pin, ["data"] = Json(result) });
            PhotonServer.Log((Modle == "Props" ? "props " : "") + "match in room " + Room.Name + (winner == null ? " drawn" : " won by " + winner.Pin));
            if (winner != null && !IsFriendRoom() && !BotSeat.IsOnePlayerRoom(Room))
            {
                Store.RecordMatch(winner.Pin, loser.Pin);
            }
        }

        /// <summary>Sends an event about the seat's board to both players.</summary>
        protected void Send(byte code, TSeat seat, object data)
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

        /// <summary>A taken seat of the board as the clients read it.</summary>
        protected virtual Dictionary<string, object> Cell(TSeat seat, int index)
        {
            FightCell cell = seat.Board.Cell(index);
            return new Dictionary<string, object>
            {
                ["fangKuaiIndex"] = FightBoard.Key(index),
                ["objectType"] = cell.ObjectType,
                ["colorType"] = cell.ColorType,
                ["isFreeze"] = cell.Frozen,
                ["fsTime"] = cell.FrozenAt,
            };
        }

        List<Dictionary<string, object>> Board(TSeat seat)
        {
            return Enumerable.Range(0, FightBoard.Size).Select(i => seat.Board.Cell(i) == null ? null : Cell(seat, i)).ToList();
        }

        protected static string Json(object value)
        {
            return JsonSerializer.Serialize(value);
        }
    }
}
