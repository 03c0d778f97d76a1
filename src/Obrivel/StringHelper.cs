/*
 * Empties a StringBuilder by zeroing its length and then its capacity.
 */
using UnityEngine;
using System.Text;

namespace Obrivel
{
    public static class StringHelper
    {
        public static void Clear( this StringBuilder value )
        {
            value.Length = 0;
            value.Capacity = 0;
        }
    }
}
