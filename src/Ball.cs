/*
 * Empty marker that Ground looks for to count balls touching it.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
}
