/*
 * Empty component the panel toggles with the other interaction widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetChatUI : MonoBehaviour
{
}
