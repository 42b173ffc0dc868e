/*
 * Declares an empty, non-static class with no members or state.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonExtensions

{
}
