/*
 * Shakes each transform in tranArray with DOShakePosition one second after start and again on each
 * Go press. Stop finishes and kills all DOTween tweens, then restores colour, scale and rotation.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class testEmojiTween : MonoBehaviour
{
    public Transform[] tranArray;
    public float duration = 1;
    public float offset = 20;
    public Ease myEase;
    public LoopType myLoopType;
    public bool bRelative = true;
    public int loopCount;
    public int vibrato = 5;
    public float elast = 1;
    public Vector3 punchVec;
    public float randomness = 90;
    public float rotateAngle = 1080;
    public PathType myPathType;
    public PathMode myPathMode;
    public int myResolution;

    private IEnumerator Start ()
	{
        yield return new WaitForSeconds(1);

        ThatsGO();
	}

    private void ThatsGO()
    {
        foreach (Transform tran in tranArray)
        {
            // punchVec is passed as the shake strength, along with vibrato and randomness.
            // Pressing Go while a shake is running starts another shake on the same transform.
            tran.DOShakePosition(duration, punchVec, vibrato, randomness);
        }
    }

    private void Reset()
    {
        foreach (Transform tran in tranArray)
        {
            // Each entry needs an Image component, or GetComponent returns null and setting the
            // colour throws.
            tran.GetComponent<Image>().color = Color.white;
            tran.localScale = new Vector3(1, 1, 1);
            tran.localRotation = Quaternion.identity;
        }
    }

    private void ThatsStop()
    {
        // Completing before killing jumps every tween to its end state instead of leaving it
        // mid-shake.
        DOTween.CompleteAll();
        DOTween.KillAll();
        Reset();
    }

    void OnGUI()
    {
        int Size_X = Screen.width / 10;
        int Size_Y = Screen.height / 12;

        if (GUI.Button(new Rect(Size_X * 2, 0, Size_X, Size_Y), "Go"))
        {
            ThatsGO();
        }

        if (GUI.Button(new Rect(Size_X * 3, 0, Size_X, Size_Y), "Stop"))
        {
            ThatsStop();
        }
    }
}
