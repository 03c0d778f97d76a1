/*
 * Wraps a tip record and loads its icon sprite asynchronously into IconSprite, picking the asset
 * bundle from the first letter of the icon name.
 */
using UnityEngine;

public class unitTips
{
    public baseTips Info = new baseTips();

    public Sprite IconSprite;

    public unitTips()
    {

    }

    public void LoadIcon()
    {
        // Returning on an empty name also keeps Substring(0, 1) from throwing
        // ArgumentOutOfRangeException on an empty string.
        if (string.IsNullOrEmpty(Info.TipIcon))
        {
            return;
        }

        // The first letter picks the bundle: "C" for characters, "W" for equips, "I" for items and
        // "M" for materials; any other letter loads nothing.
        switch (Info.TipIcon.Substring(0, 1))
        {
            case "C":
                ManagerBundle.GameBundle.GetSpriteAsync(Info.TipIcon, E_BundleKind.Icon_Characters, (inSprite) =>
                {
                    // IconSprite is set only when the callback delivers a sprite; until then, or
                    // if none is found, it keeps its earlier value.
                    if (inSprite != null)
                    {
                        IconSprite = inSprite;
                    }
                });
                break;
            case "W":
                ManagerBundle.GameBundle.GetSpriteAsync(Info.TipIcon, E_BundleKind.Icon_Equips, (inSprite) =>
                {
                    if (inSprite != null)
                    {
                        IconSprite = inSprite;
                    }
                });
                break;
            case "I":
                ManagerBundle.GameBundle.GetSpriteAsync(Info.TipIcon, E_BundleKind.Icon_Items, (inSprite) =>
                {
                    if (inSprite != null)
                    {
                        IconSprite = inSprite;
                    }
                });
                break;
            case "M":
                ManagerBundle.GameBundle.GetSpriteAsync(Info.TipIcon, E_BundleKind.Icon_Materials, (inSprite) =>
                {
                    if (inSprite != null)
                    {
                        IconSprite = inSprite;
                    }
                });
                break;
            default: break;
        }
    }
}
