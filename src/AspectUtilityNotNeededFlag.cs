/*
 * Empty MonoBehaviour with no members; attaching it only marks a GameObject.
 */
using UnityEngine;

public class AspectUtilityNotNeededFlag : MonoBehaviour {
}
