/*
 * Works like EnumIcon, but the Image is set in the inspector, and it can report whether a sprite
 * slot is filled.
 */
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

public class EnumIconManual : MonoBehaviour
{
    public Image MyImage;
    public List<Sprite> Sprites;

    public void SetImage(int inIndex)
    {
        if (Sprites == null || Sprites.Count == 0 || inIndex >= Sprites.Count) return;
        UIHelper.SetSprite(MyImage, Sprites[inIndex]);
    }

    /// <summary>
    /// Returns false when the index is out of range or the slot has no sprite.
    /// </summary>
    public bool IsIconExist(int inIndex)
    {
        if (Sprites == null || Sprites.Count == 0 || inIndex >= Sprites.Count) return false;
        return Sprites[inIndex] != null;
    }
}
