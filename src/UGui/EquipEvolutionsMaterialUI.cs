/*
 * Declares a MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace UGui
{
    public class EquipEvolutionsMaterialUI : MonoBehaviour
    {
        
    }
}
