// Stand-in for the fight server's board rules (used by the fight plugins): a 6x8 board of seats A1..F8, the packed pieces,
// shots, same-colour clears, ball and bomb blasts and the attack clocks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>A piece: ObjectType 1 block, 2 ball, 3 bomb; ColorType 1 red, 2 yellow, 3 blue, 4 green.</summary>
    public class FightPiece
    {
        public int Id;
        public int ObjectType;
        public int ColorType;
    }

    /// <summary>A taken seat. A frozen one is an attack's clock that turns into its block when revealed.</summary>
    public class FightCell
    {
        public int ObjectType;
        public int ColorType;
        public bool Frozen;
        public int FrozenAt;
    }

    /// <summary>What a shot did: the cells it cleared, in order, with their colours.</summary>
    public class FightBlast
    {
        public List<int> Cleared = new List<int>();
        public List<int> Colors = new List<int>();
    }

    public class FightBoard
    {
        public const int Rows = 6;
        public const int Columns = 8;
        public const int Size = Rows * Columns;
        public const int Block = 1;
        public const int Ball = 2;
        public const int Bomb = 3;
        public const int GroupSize = 3;

        readonly FightCell[] cells = new FightCell[Size];
        readonly Random random;
        int lastId;

        public FightBoard(Random random)
        {
            this.random = random;
            Current = NewPiece();
            Next = NewPiece();
        }

        /// <summary>The packed piece, shot next.</summary>
        public FightPiece Current { get; private set; }
        /// <summary>The piece after it.</summary>
        public FightPiece Next { get; private set; }

        public bool IsFull
        {
            get { return cells.All(c => c != null); }
        }

        /// <summary>"A1" for 0, "A8" for 7, "B1" for 8 ... "F8" for 47.</summary>
        public static string Key(int index)
        {
            return (char)('A' + index / Columns) + (index % Columns + 1).ToString();
        }

        /// <summary>The index of a seat name, or -1.</summary>
        public static int IndexOf(string key)
        {
            for (int i = 0; i < Size; i++)
            {
                if (Key(i) == key)
                {
                    return i;
                }
            }
            return -1;
        }

        public FightCell Cell(int index)
        {
            return cells[index];
        }

        public bool IsEmpty(int index)
        {
            return index >= 0 && index < Size && cells[index] == null;
        }

        /// <summary>A random empty seat, or -1 on a full board.</summary>
        public int RandomEmpty()
        {
            List<int> empty = Enumerable.Range(0, Size).Where(i => cells[i] == null).ToList();
            return empty.Count == 0 ? -1 : empty[random.Next(empty.Count)];
        }

        /// <summary>Shoots the packed piece into an empty seat: the seat is taken and the next piece is packed.</summary>
        public FightPiece Shoot(int index)
        {
            FightPiece piece = Current;
            cells[index] = new FightCell { ObjectType = piece.ObjectType, ColorType = piece.ColorType };
            Current = Next;
            Next = NewPiece();
            return piece;
        }

        /// <summary>Takes back a shot that has not landed: its seat is freed and its piece is packed again.</summary>
        public void TakeBack(int index, FightPiece piece)
        {
            cells[index] = null;
            Next = Current;
            Current = piece;
        }

        /// <summary>
        /// What the piece shot at index does once it lands. A block clears its same-colour group when the group has 3 or more
        /// blocks; a ball sets off the same-colour group that touches it (its own seat is freed); a bomb clears the blocks of
        /// the 3x3 square around it. Frozen seats take no part.
        /// </summary>
        public FightBlast Land(int index)
        {
            FightBlast blast = new FightBlast();
            FightCell shot = cells[index];
            if (shot == null)
            {
                return blast;
            }
            if (shot.ObjectType == Block)
            {
                List<int> group = Group(new List<int> { index }, shot.ColorType);
                if (group.Count >= GroupSize)
                {
                    Clear(group, blast);
                }
                return blast;
            }
            cells[index] = null;
            if (shot.ObjectType == Ball)
            {
                Clear(Group(Neighbours(index).ToList(), shot.ColorType), blast);
            }
            else
            {
                Clear(Square(index), blast);
            }
            return blast;
        }

        /// <summary>
        /// The blocks the packed piece would reach from that empty seat: the same-colour blocks its group would join or
        /// set off (a block, a ball), or the blocks of the square around it (a bomb). The robot seat shoots where this is
        /// least, the tutorial's hint points where it is most.
        /// </summary>
        public int Reach(int index)
        {
            return Current.ObjectType == Bomb ? Square(index).Count : Group(Neighbours(index).ToList(), Current.ColorType).Count;
        }

        /// <summary>The clocks an attack of that many cleared seats puts on the other board: one for 3, one more for each further seat.</summary>
        public static int AttackSize(int cleared)
        {
            return cleared < GroupSize ? 0 : cleared - GroupSize + 1;
        }

        /// <summary>Puts up to count clocks, random blocks, on random empty seats; they stay frozen until Reveal.</summary>
        public List<int> Freeze(int count, int now)
        {
            List<int> frozen = new List<int>();
            for (int n = 0; n < count; n++)
            {
                int index = RandomEmpty();
                if (index < 0)
                {
                    break;
                }
                cells[index] = new FightCell { ObjectType = Block, ColorType = random.Next(1, 5), Frozen = true, FrozenAt = now };
                frozen.Add(index);
            }
            return frozen;
        }

        /// <summary>Empties a seat (the props skills take pieces off the board).</summary>
        public void Remove(int index)
        {
            cells[index] = null;
        }

        public void Reveal(IEnumerable<int> frozen)
        {
            foreach (int index in frozen)
            {
                if (cells[index] != null)
                {
                    cells[index].Frozen = false;
                }
            }
        }

        FightPiece NewPiece()
        {
            int roll = random.Next(12);
            int type = roll == 0 ? Bomb : roll == 1 ? Ball : Block;
            return new FightPiece { Id = ++lastId, ObjectType = type, ColorType = random.Next(1, 5) };
        }

        bool IsBlock(int index)
        {
            return cells[index] != null && !cells[index].Frozen && cells[index].ObjectType == Block;
        }

        /// <summary>The blocks of that colour reached from the start seats through touching blocks of that colour.</summary>
        List<int> Group(List<int> start, int color)
        {
            List<int> group = new List<int>();
            Queue<int> open = new Queue<int>(start);
            while (open.Count > 0)
            {
                int index = open.Dequeue();
                if (group.Contains(index) || !IsBlock(index) || cells[index].ColorType != color)
                {
                    continue;
                }
                group.Add(index);
                foreach (int next in Neighbours(index))
                {
                    open.Enqueue(next);
                }
            }
            return group;
        }

        /// <summary>The blocks of the 3x3 square around the seat.</summary>
        List<int> Square(int index)
        {
            return Around(index).Where(IsBlock).ToList();
        }

        /// <summary>The seats of the 3x3 square around the seat (the seat itself among them) that lie on the board.</summary>
        public static IEnumerable<int> Around(int index)
        {
            int row = index / Columns;
            int column = index % Columns;
            for (int r = row - 1; r <= row + 1; r++)
            {
                for (int c = column - 1; c <= column + 1; c++)
                {
                    if (r >= 0 && r < Rows && c >= 0 && c < Columns)
                    {
                        yield return r * Columns + c;
                    }
                }
            }
        }

        static IEnumerable<int> Neighbours(int index)
        {
            int row = index / Columns;
            int column = index % Columns;
            if (row > 0) yield return index - Columns;
            if (row < Rows - 1) yield return index + Columns;
            if (column > 0) yield return index - 1;
            if (column < Columns - 1) yield return index + 1;
        }

        void Clear(List<int> seats, FightBlast blast)
        {
            foreach (int index in seats)
            {
                blast.Cleared.Add(index);
                blast.Colors.Add(cells[index].ColorType);
                cells[index] = null;
            }
        }
    }
}
