/*
 * Relays each click message to the Pressed callback, if one is assigned.
 */
using UnityEngine;

public class Button_Fine : MonoBehaviour
{

    public System.Action Pressed;

    void OnClick()
    {
        if (Pressed != null)
            Pressed();
    }
}
