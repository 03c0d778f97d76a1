/*
 * Pairs a plain FPS record (display text and colour) with a behaviour that exposes a static hudFPS
 * reading and, on Start, seeds its countdown from updateInterval.
 */
using UnityEngine;

public class FPS
{
    public string fps = string.Empty;
    public Color color = Color.white;
}

public class HUDFPS : MonoBehaviour
{
    float accum = 0f;
    int frames = 0;
    float timeleft;
    private static float hudFPS = 0;
    public float updateInterval = 0.5f;

    public static FPS _FPS = new FPS();
    public bool ShowGUI;

    [SerializeField]
    private UILabel myUI;

    public static float HudFps
    {
        get { return hudFPS; }
    }

    // Use this for initialization
    void Start()
    {
        timeleft = updateInterval;
    }
}
