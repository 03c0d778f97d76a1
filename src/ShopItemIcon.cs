/*
 * Attachable Unity component whose Start and Update callbacks contain no code.
 */
using Obrivel;
using UnityEngine;
using UnityEngine.UI;
using WizardAholic;
public class ShopItemIcon : MonoBehaviour
{
    void Start()
    {
	
    }
	
    void Update()
    {
	
    }
}
