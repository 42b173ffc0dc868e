// Stand-in for the props fight's Photon server plugin: seats two players, runs both boards (FightBoard), the skills and
// passive skills, the 150-second clock's time-up ("doom") phase, and sends the events GamePropsScript handles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ExitGames.Client.Photon;

namespace GameServer
{
    public class PropsFightPlugin : FightPlugin<PropsFightPlugin.Seat>
    {
        // The props fight's own codes of GamePropsScript's event constants.
        public const byte Landed = 15;
        public const byte TimeUp = 17;
        public const byte SkillUse = 101;
        public const byte Skill = 102;
        public const byte ShieldDone = 103;

        // The skill codes (EPropsType).
        const int Smoke = 1, ShieldSkill = 2, ClockReset = 3, ClockInvalid = 4, CriticalStrike = 5, Aggregation = 6,
            ChaosIndex = 7, ChaosSelf = 8, ChaosOther = 9,
            PassiveAttack = 51, PassiveShield = 52, PassiveDisturb = 53, PassiveRemove = 54, PassiveResurgence = 55;

        /// <summary>A doom attack's blocks show this long after its effect.</summary>
        public const int DoomRevealMs = 1000;
        /// <summary>During the doom phase each board takes DoomCells blocks every DoomMs.</summary>
        public const int DoomMs = 2000;
        public const int DoomCells = 4;
        /// <summary>Passive remove fires when a board has this few free seats left.</summary>
        public const int RemoveBelowFree = 12;

        /// <summary>Clocks put on a board by one attack, revealed when their timer ends.</summary>
        public class Clocks
        {
            public List<int> Cells;
            public IDisposable Timer;
        }

        public class Seat : FightSeat
        {
            public bool Started;
            /// <summary>Uses left of each equipped skill.</summary>
            public Dictionary<int, int> Uses = new Dictionary<int, int>();
            /// <summary>Passive skills the client has armed, waiting for their condition.</summary>
            public HashSet<int> Armed = new HashSet<int>();
            public bool ShieldUp;
            public bool Critical;
            public List<Clocks> Clocks = new List<Clocks>();
            public Dictionary<int, int> Counts = new Dictionary<int, int>();
            /// <summary>How many of the robot's shots chaos orientation still bends.</summary>
            public int Chaos;
        }

        IDisposable doom;

        protected override string Modle
        {
            get { return "Props"; }
        }

        /// <summary>Each equipped skill of the seat's user gets its uses.</summary>
        protected override void Seated(Seat seat)
        {
            User user = Store.Get(seat.Pin);
            if (user != null)
            {
                foreach (int id in new[] { user.firstSkill, user.secondSkill, user.thirdSkill })
                {
                    seat.Uses[id] = Store.Skills.First(s => s.id == id).expend;
                }
            }
        }

        protected override void OnEvent(Seat seat, byte code, object data)
        {
            switch (code)
            {
                case StartGame:
                    Load(seat, Seats.All(s => !s.Started));
                    break;
                case InitComplete:
                    // The content tells whether the player carries resurgence (55); it fires when the board fills.
                    seat.Started = true;
                    if (true.Equals(data))
                    {
                        seat.Armed.Add(PassiveResurgence);
                    }
                    Seat robot = Other(seat);
                    if (robot.Pin == BotSeat.Pin && !robot.Started)
                    {
                        robot.Started = true;
                        robot.Robot = BotSeat.Play(Room, robot.Board, index =>
                        {
                            if (!Over)
                            {
                                RobotShot(robot, index);
                            }
                        });
                    }
                    if (Seats.All(s => s.Started))
                    {
                        ShortenClock();
                    }
                    break;
                case ClickShootFangKuai:
                {
                    JsonElement move = JsonDocument.Parse((string)data).RootElement;
                    string clicked = move[0].GetString();
                    string chaos = move.GetArrayLength() > 2 ? move[2].GetString() : "";
                    int index = FightBoard.IndexOf(string.IsNullOrEmpty(chaos) ? clicked : chaos);
                    if (!Over && seat.Board.IsEmpty(index))
                    {
                        ShootAt(seat, clicked, chaos ?? "", index);
                    }
                    break;
                }
                case Landed:
                {
                    JsonElement landed = JsonDocument.Parse((string)data).RootElement;
                    Seat shooter = Seats.FirstOrDefault(s => s.Pin == landed[0].GetString());
                    int index = FightBoard.IndexOf(landed[2].GetString());
                    if (!Over && shooter != null && index >= 0)
                    {
                        Land(shooter, index);
                    }
                    break;
                }
                case PauseGame:
                    Refresh(seat);
                    break;
                case TimeUp:
                    if (doom == null && !Over)
                    {
                        PhotonServer.Log("props room " + Room.Name + ": time is up, doom phase");
                        doom = Room.SetTimer(DoomStep, 0, DoomMs);
                    }
                    break;
                case SkillUse:
                    if (!Over)
                    {
                        UseSkill(seat, JsonDocument.Parse((string)data).RootElement);
                    }
                    break;
            }
        }

        /// <summary>
        /// The clients count 150 s down from the room's turn start. A server started with PROPS_CLOCK_SECONDS (for tests)
        /// moves that start back so that only so many seconds are left.
        /// </summary>
        void ShortenClock()
        {
            int seconds;
            if (!int.TryParse(Environment.GetEnvironmentVariable("PROPS_CLOCK_SECONDS"), out seconds))
            {
                return;
            }
            // After the clients' own SetTurn, which follows their start event.
            Room.SetTimer(() => Room.SetProperties(new Hashtable
            {
                ["TStart"] = PhotonServer.ServerTimestamp - (150 - seconds) * 1000,
            }), 500);
        }

        void ShootAt(Seat seat, string clicked, string chaos, int index)
        {
            FightPiece piece = seat.Board.Shoot(index);
            seat.Counts.Remove(index);
            Dictionary<string, object> info = Piece(piece, seat.Board.Current);
            info["fangKuaiIndex"] = clicked;
            info["chaosOrientationIndex"] = chaos;
            // The robot has no client: the player's client reports where its shot landed.
            info["isNoticeFinish"] = seat.Pin == BotSeat.Pin;
            info["packFangKuaiId"] = seat.Board.Current.Id;
            info["nextPackObjectType"] = seat.Board.Next.ObjectType;
            info["nextPackColorType"] = seat.Board.Next.ColorType;
            Send(ShootFangKuai, seat, info);
        }

        /// <summary>The robot shoots at index; under chaos orientation the piece goes to a random empty neighbour, as on the clients.</summary>
        void RobotShot(Seat robot, int index)
        {
            if (robot.Chaos <= 0)
            {
                ShootAt(robot, FightBoard.Key(index), "", index);
                return;
            }
            robot.Chaos--;
            List<int> free = FightBoard.Around(index).Where(i => i != index && robot.Board.IsEmpty(i)).DefaultIfEmpty(index).ToList();
            int landing = free[Random.Next(free.Count)];
            ShootAt(robot, FightBoard.Key(index), FightBoard.Key(landing), landing);
        }

        /// <summary>The shooter's client saw the piece land: clear what it clears and attack the rival with the rest.</summary>
        void Land(Seat seat, int index)
        {
            FightCell shot = seat.Board.Cell(index);
            if (shot == null)
            {
                return;
            }
            FightBlast blast = Land(seat, index, shot.ObjectType, shot.ColorType);
            foreach (int i in blast.Cleared)
            {
                seat.Counts.Remove(i);
            }
            int count = FightBoard.AttackSize(blast.Cleared.Count);
            if (count > 0)
            {
                Seat target = Other(seat);
                bool critical = seat.Critical;
                seat.Critical = false;
                if (target.ShieldUp)
                {
                    // The shield takes the whole attack (a critical one too).
                    target.ShieldUp = false;
                    Send(ShieldDone, target, "");
                }
                else
                {
                    Attacked(target, AttackBoard(target, critical ? count * 2 : count, critical, false, false));
                }
            }
            CheckFull();
        }

        /// <summary>Puts clocks on the target's board; they turn into blocks when they run out.</summary>
        List<int> AttackBoard(Seat target, int count, bool critical, bool passive, bool doomAttack)
        {
            List<int> frozen = Attack(target, count, critical, passive, doomAttack);
            if (frozen.Count == 0)
            {
                return frozen;
            }
            Clocks clocks = new Clocks { Cells = frozen };
            target.Clocks.Add(clocks);
            clocks.Timer = Room.SetTimer(() => Reveal(target, clocks, false), doomAttack ? DoomRevealMs : ClockMs);
            return frozen;
        }

        void Reveal(Seat target, Clocks clocks, bool invalid)
        {
            clocks.Timer.Dispose();
            target.Clocks.Remove(clocks);
            List<int> cells = clocks.Cells.Where(i => target.Board.Cell(i) != null && target.Board.Cell(i).Frozen).ToList();
            if (Over || cells.Count == 0)
            {
                return;
            }
            target.Board.Reveal(cells);
            Send(AttackFangKuaiFinish, target, new Dictionary<string, object>
            {
                ["isClockInvalid"] = invalid,
                ["attackInfoList"] = cells.Select(i => Cell(target, i)).ToList(),
            });
            CheckFull();
        }

        /// <summary>A regular attack hit the seat: its armed passive shield takes the clocks off, passive attack and disturb answer it.</summary>
        void Attacked(Seat seat, List<int> clocks)
        {
            Seat rival = Other(seat);
            if (clocks.Count > 0 && seat.Armed.Contains(PassiveShield))
            {
                Room.SetTimer(() => Shield(seat, clocks), 1000);
            }
            if (seat.Armed.Remove(PassiveAttack))
            {
                AttackBoard(rival, 2, false, true, false);
            }
            if (seat.Armed.Remove(PassiveDisturb))
            {
                // Up to three of the rival's blocks change colour.
                List<int> blocks = Blocks(rival).OrderBy(i => Random.Next()).Take(3).ToList();
                foreach (int i in blocks)
                {
                    FightCell cell = rival.Board.Cell(i);
                    cell.ColorType = cell.ColorType % 4 + 1;
                }
                SendSkill(seat, PassiveDisturb, new { indexList = blocks.Select(i => Cell(rival, i)).ToList() });
            }
        }

        void UseSkill(Seat seat, JsonElement request)
        {
            int code = request[0].GetInt32();
            string data = request.GetArrayLength() > 1 ? request[1].GetString() : "";
            int uses;
            PhotonServer.Log("props room " + Room.Name + ": " + seat.Index + " uses skill " + code + " " + data);
            if (!seat.Uses.TryGetValue(code, out uses) || uses <= 0)
            {
                return;
            }
            if (code >= PassiveAttack)
            {
                // Passive skills are armed by the client and fire when their condition comes.
                seat.Uses[code] = uses - 1;
                seat.Armed.Add(code);
                CheckPassives(seat, data);
                return;
            }
            Seat rival = Other(seat);
            int index = FightBoard.IndexOf(data ?? "");
            switch (code)
            {
                case Smoke:
                    SendSkill(seat, code, "");
                    break;
                case ShieldSkill:
                    seat.ShieldUp = true;
                    SendSkill(seat, code, "");
                    break;
                case CriticalStrike:
                    seat.Critical = true;
                    SendSkill(seat, code, "");
                    break;
                case ChaosIndex:
                    // The rival's client sends its next 3 shots to a random empty neighbour (the robot's: RobotShot).
                    rival.Chaos = 3;
                    SendSkill(seat, code, "");
                    break;
                case ClockReset:
                {
                    // The rival's clocks start again, at half speed on the clients.
                    List<int> cells = new List<int>();
                    foreach (Clocks clocks in rival.Clocks.ToList())
                    {
                        clocks.Timer.Dispose();
                        clocks.Timer = Room.SetTimer(() => Reveal(rival, clocks, false), ClockMs * 2);
                        cells.AddRange(clocks.Cells.Where(i => rival.Board.Cell(i) != null && rival.Board.Cell(i).Frozen));
                    }
                    SendSkill(seat, code, new { isClockInvalid = false, attackInfoList = cells.Select(i => Cell(rival, i)).ToList() });
                    break;
                }
                case ClockInvalid:
                    // The clocks on the user's own board turn into their blocks at once.
                    foreach (Clocks clocks in seat.Clocks.ToList())
                    {
                        Reveal(seat, clocks, true);
                    }
                    SendSkill(seat, code, "");
                    break;
                case Aggregation:
                    if (index < 0 || !IsBlock(seat, index))
                    {
                        return;
                    }
                    Aggregate(seat, index);
                    break;
                case ChaosSelf:
                case ChaosOther:
                {
                    Seat board = code == ChaosSelf ? seat : rival;
                    if (index < 0)
                    {
                        return;
                    }
                    // The blocks around the seat take the colour of the block on it (the rival's: random colours).
                    int color = IsBlock(board, index) ? board.Board.Cell(index).ColorType : Random.Next(1, 5);
                    List<int> changed = FightBoard.Around(index).Where(i => i != index && IsBlock(board, i)).ToList();
                    foreach (int i in changed)
                    {
                        board.Board.Cell(i).ColorType = code == ChaosSelf ? color : Random.Next(1, 5);
                    }
                    SendSkill(seat, code, new
                    {
                        usePeople = seat.Pin,
                        positionIndex = data,
                        color,
                        newList = changed.Select(i => Cell(board, i)).ToList(),
                    });
                    break;
                }
                default:
                    return;
            }
            seat.Uses[code] = uses - 1;
        }

        /// <summary>The same-colour blocks around the seat merge into it; its count grows by theirs.</summary>
        void Aggregate(Seat seat, int index)
        {
            FightCell target = seat.Board.Cell(index);
            List<int> merged = FightBoard.Around(index).Where(i => i != index && IsBlock(seat, i) && seat.Board.Cell(i).ColorType == target.ColorType).ToList();
            int count = 0;
            if (merged.Count > 0)
            {
                count = CountOf(seat, index) + merged.Sum(i => CountOf(seat, i));
                foreach (int i in merged)
                {
                    seat.Board.Remove(i);
                    seat.Counts.Remove(i);
                }
                seat.Counts[index] = count;
            }
            SendSkill(seat, Aggregation, new
            {
                fangKuaiIndex = FightBoard.Key(index),
                color = target.ColorType,
                count,
                removeArray = merged.Select(FightBoard.Key).ToArray(),
            });
        }

        /// <summary>Fires the seat's armed passive skills whose condition holds now.</summary>
        void CheckPassives(Seat seat, string data)
        {
            // The shield names the clocks of the attack that just hit; if they are not on this board it waits for the next one.
            Shield(seat, (data ?? "").Split('-').Select(FightBoard.IndexOf).Where(i => i >= 0).ToList());
            if (seat.Armed.Contains(PassiveRemove) && Free(seat) <= RemoveBelowFree)
            {
                // The fullest row is cleared.
                seat.Armed.Remove(PassiveRemove);
                int row = Enumerable.Range(0, FightBoard.Rows).OrderByDescending(r => Row(r).Count(i => seat.Board.Cell(i) != null)).First();
                ClearCells(seat, PassiveRemove, Row(row).Where(i => seat.Board.Cell(i) != null).ToList());
            }
        }

        void Shield(Seat seat, List<int> clocks)
        {
            List<int> cells = clocks.Where(i => seat.Board.Cell(i) != null && seat.Board.Cell(i).Frozen).ToList();
            if (Over || cells.Count == 0 || !seat.Armed.Remove(PassiveShield))
            {
                return;
            }
            foreach (int i in cells)
            {
                seat.Board.Remove(i);
            }
            SendSkill(seat, PassiveShield, new { indexList = cells.Select(FightBoard.Key).ToList() });
        }

        /// <summary>Doom phase: every board takes a few blocks until one is full.</summary>
        void DoomStep()
        {
            if (Over)
            {
                return;
            }
            foreach (Seat seat in Seats)
            {
                AttackBoard(seat, DoomCells, false, false, true);
            }
            CheckFull();
        }

        /// <summary>
        /// A full board loses, unless its armed resurgence clears half of it first (once). Both full: a draw. Also fires
        /// the board-state passives.
        /// </summary>
        void CheckFull()
        {
            if (Over)
            {
                return;
            }
            foreach (Seat seat in Seats)
            {
                if (seat.Board.IsFull && seat.Armed.Remove(PassiveResurgence))
                {
                    List<int> cells = Enumerable.Range(0, FightBoard.Size).Where(i => !seat.Board.Cell(i).Frozen)
                        .OrderBy(i => Random.Next()).Take(FightBoard.Size / 2).ToList();
                    ClearCells(seat, PassiveResurgence, cells);
                }
                CheckPassives(seat, "");
            }
            List<Seat> full = Seats.Where(s => s.Board.IsFull).ToList();
            if (full.Count == 2)
            {
                End(null, null);
            }
            else if (full.Count == 1)
            {
                End(Other(full[0]), full[0]);
            }
        }

        void ClearCells(Seat seat, int code, List<int> cells)
        {
            foreach (int i in cells)
            {
                seat.Board.Remove(i);
                seat.Counts.Remove(i);
            }
            SendSkill(seat, code, new { indexList = cells.Select(FightBoard.Key).ToList() });
        }

        protected override void End(Seat winner, Seat loser)
        {
            if (doom != null)
            {
                doom.Dispose();
            }
            base.End(winner, loser);
        }

        /// <summary>Tells both players a skill's result: data [code, result JSON], sent as the seat that used it.</summary>
        void SendSkill(Seat seat, int code, object result)
        {
            PhotonServer.Log("props room " + Room.Name + ": skill " + code + " of " + seat.Index + " done");
            Send(Skill, seat, new object[] { code, result is string s ? s : Json(result) });
        }

        bool IsBlock(Seat seat, int index)
        {
            FightCell cell = seat.Board.Cell(index);
            return cell != null && !cell.Frozen && cell.ObjectType == FightBoard.Block;
        }

        IEnumerable<int> Blocks(Seat seat)
        {
            return Enumerable.Range(0, FightBoard.Size).Where(i => IsBlock(seat, i));
        }

        int Free(Seat seat)
        {
            return Enumerable.Range(0, FightBoard.Size).Count(i => seat.Board.Cell(i) == null);
        }

        int CountOf(Seat seat, int index)
        {
            int count;
            return seat.Counts.TryGetValue(index, out count) ? count : 1;
        }

        static IEnumerable<int> Row(int row)
        {
            return Enumerable.Range(row * FightBoard.Columns, FightBoard.Columns);
        }

        /// <summary>A taken seat with its block count (aggregation).</summary>
        protected override Dictionary<string, object> Cell(Seat seat, int index)
        {
            Dictionary<string, object> cell = base.Cell(seat, index);
            cell["count"] = CountOf(seat, index);
            return cell;
        }
    }
}
