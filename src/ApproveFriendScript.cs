/*
 * Empty Unity component; attaching it adds no fields or behaviour.
 */
using UnityEngine;

public class ApproveFriendScript : MonoBehaviour {
}
