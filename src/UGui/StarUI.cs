using System.Collections.Generic;
using UnityEngine;

namespace UGui
{
    /// <summary>
    /// A row of star images showing a rank: the first n stars are shown, the rest hidden.
    /// </summary>
    public class StarUI : MonoBehaviour
    {
        public List<GameObject> Stars;

        public void SetStar(int inStar)
        {
            for (int i = 0; i < Stars.Count; i++)
            {
                UIHelper.SetActive(Stars[i], i < inStar);
            }
        }
    }
}
