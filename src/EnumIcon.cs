/*
 * Swaps the sprite of the Image on this GameObject to one picked by index from Sprites. An index
 * past the end, or an empty list, leaves the sprite unchanged.
 */
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

public class EnumIcon : MonoBehaviour
{
    /// <summary>Sprite indexes of a stage entry's type icon.</summary>
    public const int Boss = 0, Quest = 1, Lock = 2;

    private Image _image;

    public List<Sprite> Sprites;

    public Image MyImage
    {
        // Looked up once with GetComponent, then cached.
        get { return _image ?? (_image = GetComponent<Image>()); }
    }

    public void SetImage(int inIndex)
    {
        if (Sprites == null || Sprites.Count == 0 || inIndex >= Sprites.Count) return;
        UIHelper.SetSprite(MyImage, Sprites[inIndex]);
    }
}
