using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps an icon on the battle turntable upright while the table turns under it: the world
/// rotation it had when the table was built is put back after each turn.
/// </summary>
public class IconOrientFix : MonoBehaviour
{
    /// <summary>
    /// How long ResetRot keeps the icon upright: the 0.6 s re-centre turn of TurnTableController.
    /// </summary>
    public float ReCenterTime = 0.6f;

    Quaternion _uprightRot;
    bool _hasRot;

    void Awake()
    {
        _uprightRot = transform.rotation;
        _hasRot = true;
    }

    /// <summary>
    /// Called after every drag step of the table.
    /// </summary>
    public void RotFix()
    {
        if (!_hasRot)
            Awake();
        transform.rotation = _uprightRot;
    }

    /// <summary>
    /// Called when the table starts its re-centre tween; the icon is held upright every frame
    /// until the tween has ended.
    /// </summary>
    public void ResetRot()
    {
        if (!gameObject.activeInHierarchy)
        {
            RotFix();
            return;
        }
        StopAllCoroutines();
        StartCoroutine(HoldUpright());
    }

    IEnumerator HoldUpright()
    {
        float end = Time.time + ReCenterTime;
        while (Time.time < end)
        {
            RotFix();
            yield return null;
        }
        RotFix();
    }
}
