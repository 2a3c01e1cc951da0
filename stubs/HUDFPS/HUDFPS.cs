// Stand-in for HUDFPS (the Unity wiki's frames-per-second display): an empty component; it shows nothing.
using UnityEngine;

public class HUDFPS : MonoBehaviour {
}
