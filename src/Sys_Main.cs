using UnityEngine;

/// <summary>
/// The scene's main system object, which CameraController looks up when none is assigned.
/// </summary>
public class Sys_Main : MonoBehaviour
{
}
