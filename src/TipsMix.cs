using UnityEngine;

/// <summary>
/// The NGUI board of the old mixing screen, found by ManagerUI among the tip boards.
/// </summary>
public class TipsMix : MonoBehaviour
{
}
