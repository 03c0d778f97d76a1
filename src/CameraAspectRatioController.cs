/*
 * Fits the target camera's viewport to a fixed aspect ratio inside the screen area left after the
 * four pixel paddings, centring it with pillarbox or letterbox bars. Start and UpdateAspectRatio
 * both apply the first entry of the ratio table, while ShiftAspectRatio steps through the table
 * with wrap-around. The private properties turn the padded pixel area into the 0 to 1 viewport
 * units that Camera.rect expects.
 */
using UnityEngine;

/// <summary>
/// 螢幕尺寸天際線置中.
/// </summary>
public class CameraAspectRatioController : MonoBehaviour
{
    /// <summary>
    /// TargetCamera.
    /// </summary>
    public Camera TargetCamera;

    /// <summary>
    /// PaddingTop.
    /// </summary>
    public float PaddingTop = 0f;

    /// <summary>
    /// PaddingLeft.
    /// </summary>
    public float PaddingLeft = 0f;

    /// <summary>
    /// PaddingBottom.
    /// </summary>
    public float PaddingBottom = 0f;

    /// <summary>
    /// PaddingRight.
    /// </summary>
    public float PaddingRight = 0f;

    /// <summary>
    /// Candidate ratios in order 16:9, 3:2, 4:3. Casting before dividing keeps float division,
    /// since 16 / 9 in ints would give 1.
    /// </summary>
    private float[] aspectRatio = { (float)16 / 9, (float)3 / 2, (float)4 / 3, };

    private int aspectRatioIndex = 0;

    private void Awake()
    {
        if (TargetCamera == null)
        {
            TargetCamera = GetComponent<Camera>();
        }
    }

    // Use this for initialization
    private void Start()
    {
        SetAspectRatio(aspectRatio[0]);
    }

	/// <summary>
    /// 重新定義尺寸.
    /// </summary>
    public void UpdateAspectRatio()
    {
        SetAspectRatio(aspectRatio[0]);
    }

    /// <summary>
    /// 偏移尺寸.
    /// </summary>
    /// <param name="diff">Diff.</param>
    private void ShiftAspectRatio(int diff = 0)
    {
        // From index 0 a diff of -1 gives index 2 (4:3), and +1 from index 2 gives 0 (16:9). An
        // out-of-range result is set to the opposite end, not taken modulo the length.
        aspectRatioIndex = aspectRatioIndex + diff;

        if (aspectRatioIndex < 0)
        {
            aspectRatioIndex = aspectRatio.Length - 1;
        }
        else if (aspectRatioIndex > aspectRatio.Length - 1)
        {
            aspectRatioIndex = 0;
        }

        float targetAspectRatio = aspectRatio[aspectRatioIndex];

        SetAspectRatio(targetAspectRatio);
    }

    /// <summary>
    /// 設定尺寸.
    /// </summary>
    /// <param name="targetAspect">Target aspect.</param>
    private void SetAspectRatio(float targetAspect)
    {
        // Compares the padded area's shape with the target. For example, with no padding,
        // 2400x1080 gives 2.22 against 16:9 = 1.78, which takes the pillarbox branch.
        float windowaspect = Width / Height;

        if (Mathf.Approximately(windowaspect, targetAspect))
        {
            // no scaling needed
            TargetCamera.rect = new Rect(UnitLeft, UnitBottom, UnitWidth, UnitHeight);
        }
        else if (windowaspect > targetAspect)
        {
            // Pillarbox
            float scalewidth = 1.0f - (targetAspect / windowaspect);
            // Continuing the example: scalewidth = 1 - 1.78/2.22 = 0.2, giving rect (0.1, 0, 0.8,
            // 1). 0.8 x 2400 = 1920 px wide over 1080 px high is 16:9.
            TargetCamera.rect = new Rect(UnitLeft + scalewidth / 2, UnitBottom, UnitWidth - scalewidth, UnitHeight);
        }
        else
        {
            // add letterbox
            float scaleheight2 = 1.0f - (windowaspect / targetAspect);
            // Example: 1024x768 is 1.33 against 1.78, so scaleheight2 = 0.25 and the rect is (0,
            // 0.125, 1, 0.75), which is 1024 px over 576 px.
            TargetCamera.rect = new Rect(UnitLeft, UnitBottom + (scaleheight2 / 2), UnitWidth, UnitHeight - scaleheight2);
        }
    }

    #region Prop

    /// <summary>
    /// 螢幕寬.
    /// </summary>
    private float Width
    {
        get
        {
            return Screen.width - PaddingLeft - PaddingRight;
        }
    }

    /// <summary>
    /// 螢幕高.
    /// </summary>
    private float Height
    {
        get
        {
            return Screen.height - PaddingTop - PaddingBottom;
        }
    }

    /// <summary>
    /// 寬度比.
    /// </summary>
    private float UnitWidth
    {
        get
        {
            // UnitWidth and UnitHeight give the padded area as fractions of the full screen.
            // UnitLeft and UnitBottom are the padding offsets in the same units, matching
            // Camera.rect's bottom-left origin.
            return Width / Screen.width;
        }
    }

    /// <summary>
    /// 高度比.
    /// </summary>
    private float UnitHeight
    {
        get
        {
            return Height / Screen.height;
        }
    }

    /// <summary>
    /// 反向比左邊.
    /// </summary>
    private float UnitLeft
    {
        get
        {
            return (PaddingLeft) / Screen.width;
        }
    }

    /// <summary>
    /// 反向比右邊.
    /// </summary>
    private float UnitRight
    {
        get
        {
            return (Screen.width - PaddingRight) / Screen.width;
        }
    }

    /// <summary>
    /// 反向比上面.
    /// </summary>
    private float UnitTop
    {
        get
        {
            return (Screen.height - PaddingTop) / Screen.height;
        }
    }

    /// <summary>
    /// 反向比下面.
    /// </summary>
    private float UnitBottom
    {
        get
        {
            return (PaddingBottom) / Screen.height;
        }
    }

    #endregion Prop
}
