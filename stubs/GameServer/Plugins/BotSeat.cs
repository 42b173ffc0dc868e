// Stand-in for the fight server's robot player: in a one-player room (practice, tutorial) the fight plugins seat it as
// play2 and shoot for it at a steady pace.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class BotSeat
    {
        /// <summary>The robot's user id in the seat properties; no user has it, so the seat shows the default head and name.</summary>
        public const string Pin = "robot";
        /// <summary>The robot shoots once every so long (a shot flies about a second on the clients).</summary>
        public const int ShotMs = 1500;

        /// <summary>Practice and tutorial rooms: the player alone, the plugin playing the other seat.</summary>
        public static bool IsOnePlayerRoom(PhotonRoom room)
        {
            return room.MaxPlayers == 1 || true.Equals(room.Properties["isPractice"]) || true.Equals(room.Properties["isTutorial"]);
        }

        /// <summary>The pins of the seats: the players in the order they came, then the robot in a one-player room.</summary>
        public static List<string> Pins(PhotonRoom room)
        {
            List<string> pins = room.Actors.Select(a => a.UserId).ToList();
            if (IsOnePlayerRoom(room))
            {
                pins.Add(Pin);
            }
            return pins;
        }

        /// <summary>Every ShotMs, calls shoot with the empty seat the robot picks on its board, until disposed.</summary>
        public static IDisposable Play(PhotonRoom room, FightBoard board, Action<int> shoot)
        {
            return room.SetTimer(() =>
            {
                int index = Aim(board, false);
                if (index >= 0)
                {
                    shoot(index);
                }
            }, ShotMs, ShotMs);
        }

        /// <summary>
        /// The empty seat where the packed piece reaches the fewest blocks (the robot, a partner that leaves its board to
        /// fill), or the most (the tutorial's hint); the first such seat, or -1 on a full board.
        /// </summary>
        public static int Aim(FightBoard board, bool most)
        {
            List<int> empty = Enumerable.Range(0, FightBoard.Size).Where(board.IsEmpty).ToList();
            if (empty.Count == 0)
            {
                return -1;
            }
            return most ? empty.OrderByDescending(board.Reach).First() : empty.OrderBy(board.Reach).First();
        }
    }
}
