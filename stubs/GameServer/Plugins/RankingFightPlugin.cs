// Stand-in for the ranked fight's Photon server plugin: seats two players, runs both boards (FightBoard) and sends the
// events GameFightScript handles; after the match it records the result in the Store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public class RankingFightPlugin : FightPlugin<RankingFightPlugin.Seat>
    {
        // The ranked fight's own codes of ECommonEventCode (src/ECommonEventCode.cs).
        public const byte AutoShootFangKuai = 10;
        public const byte AutoShootNextFangKuai = 11;
        public const byte HintShow = 100;

        /// <summary>The shot's flight on the clients (FangKuaiShootScript: one second), and a little more.</summary>
        public const int FlightMs = 1200;
        /// <summary>The ranked shot countdown (FangKuaiCountDownScript's default); the server shoots when it runs out.</summary>
        public const int CountDownMs = 5000;

        public class Seat : FightSeat
        {
            public IDisposable CountDown;
            public int Shots;
            /// <summary>The server's auto shot while it flies: its seat, its piece and its landing.</summary>
            public int AutoIndex;
            public FightPiece AutoPiece;
            public IDisposable AutoLanding;
        }

        protected override string Modle
        {
            get { return "Ranking"; }
        }

        protected override void OnEvent(Seat seat, byte code, object data)
        {
            switch (code)
            {
                case StartGame:
                    Load(seat, Seats.All(s => s.Shots == 0));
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
            FightBlast blast = Land(seat, index, piece.ObjectType, piece.ColorType);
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
            List<int> frozen = Attack(target, count, false, false, false);
            if (frozen.Count == 0)
            {
                return;
            }
            PhotonServer.Log("attack on " + target.Index + " with " + frozen.Count + " clocks in room " + Room.Name);
            Room.SetTimer(() =>
            {
                if (Over)
                {
                    return;
                }
                target.Board.Reveal(frozen);
                Send(AttackFangKuaiFinish, target, frozen.Select(i => Cell(target, i)).ToList());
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

        protected override void End(Seat winner, Seat loser)
        {
            foreach (Seat s in Seats.Where(s => s.CountDown != null))
            {
                s.CountDown.Dispose();
                s.CountDown = null;
            }
            base.End(winner, loser);
        }
    }
}
