// Stand-in for NGUI's widgets and panel (UIRect, UIWidget, UILabel, UISprite, UI2DSprite, UITexture, UIPanel): hold their state, draw nothing.
using UnityEngine;

/// <summary>What TweenAlpha fades: a widget or a panel.</summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color { get; set; } = Color.white;
    public override float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
}

public class UILabel : UIWidget
{
    string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
    public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 1f);
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
    public float fillAmount { get; set; } = 1f;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D { get; set; }
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get; set; }
    public Vector2 clipOffset { get; set; }
}
