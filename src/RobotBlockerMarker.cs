/*
 * Empty component with no fields or behaviour, marking objects by type.
 */
using UnityEngine;

public class RobotBlockerMarker : MonoBehaviour
{
}
