/*
 * Sends each transform in tranArray along a path made from the world positions of ToiletPath's
 * children, shrinking and spinning it on the way. This runs two seconds after start and on each Go
 * press. Stop finishes and kills all DOTween tweens and puts the transforms back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class testToiletTween : MonoBehaviour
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
        yield return new WaitForSeconds(2);

        ThatsGO();
	}

    private void ThatsGO()
    {
        GameObject emojiPath = GameObject.Find("ToiletPath");

        // Child order sets waypoint order; if no ToiletPath object exists, emojiPath is null and
        // this line throws.
        int childNum = emojiPath.transform.childCount;
        Vector3[] pathVectors = new Vector3[childNum];
        for (int i = 0; i < childNum; ++i)
        {
            pathVectors[i] = emojiPath.transform.GetChild(i).transform.position;
        }

        GetComponent<AudioSource>().PlayDelayed(0.5f);

        float animDelay = 0;
        for (int i = 0; i < tranArray.Length; ++i)
        {
            // Path starts are staggered by a running random sum, so each next transform starts
            // 0.05 to 0.2 seconds after the one before.
            tranArray[i].DOPath(pathVectors, duration, myPathType, myPathMode, myResolution).SetEase(myEase).SetDelay(animDelay);
            // Scaling starts at duration/3 for every transform and is not staggered: with duration
            // 1, each shrinks from 0.33 s to 1.33 s, ending with the rotation.
            tranArray[i].DOScale(0, duration).SetEase(myEase).SetDelay(duration / 3.0f);
            // FastBeyond360 keeps angles past 360, so a rotateAngle of 1080 gives three full turns
            // over duration plus a third.
            tranArray[i].DOBlendableRotateBy(new Vector3(0, 0, rotateAngle), duration + duration / 3.0f, RotateMode.FastBeyond360).SetEase(myEase);
            animDelay += UnityEngine.Random.Range(0.05f, 0.2f);
        }
    }

    private void Reset()
    {
        foreach (Transform tran in tranArray)
        {
            tran.GetComponent<UI2DSprite>().color = Color.white;
            tran.localPosition = Vector3.zero;
            tran.localScale = Vector3.one;
            tran.localRotation = Quaternion.identity;
        }
    }

    private void ThatsStop()
    {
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
