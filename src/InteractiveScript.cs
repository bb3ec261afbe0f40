/*
 * Declares an empty component that holds no fields or methods.
 */
using UnityEngine;

public class InteractiveScript : MonoBehaviour {
}
