/*
 * Makes a skeleton-animated character follow the main camera along the x axis. Init waits until
 * the SourceLoader reports ready and only then caches the SkeletonAnimation, so FixedUpdate does
 * nothing until loading is done. After that, each physics step measures the horizontal gap to the
 * camera. Within MaxDistance the character idles. Otherwise it walks or runs toward the camera and
 * flips its x scale to face the way it moves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EventCharacter : MonoBehaviour {

    [AdvancedInspector.ReadOnly] public Transform Trans;
    [AdvancedInspector.ReadOnly] public SourceLoader SLoader;
    [AdvancedInspector.ReadOnly] public SkeletonAnimation SKAnim;

    Transform _Cam;

    /// <summary>
    /// 因為短反skeloton動畫有bug，完全暫停後就無法在啟動，故彆扭改成慢速動畫。
    /// </summary>
    [AdvancedInspector.ReadOnly] public bool IsFast;
    public bool bResetScaleOnFinished;

    public float Speed = 20f;
    public float MaxDistance = 4.5f;

    public Vector3 _tranScale = new Vector3(1,1,1);

    void Awake() {
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        Trans = transform;
        // The position is captured before waiting on the loader and written back at the end of
        // Init, so the character ends Init where it began.
        Vector3 postion = Trans.position;

        SLoader = GetComponent<SourceLoader>();
        _Cam = Camera.main.transform;


        while (!SLoader.IsReady) {
            yield return new WaitForEndOfFrame();
        }

        SKAnim = GetComponent<SkeletonAnimation>();

        // This scale reset runs at most once, because the flag is cleared right after _tranScale
        // is applied.
        if (bResetScaleOnFinished && (bool)SLoader && SLoader.IsReady) {
            transform.localScale = _tranScale;
            bResetScaleOnFinished = false;
        }

        transform.position = postion;
    }

    void FixedUpdate() {
        if (SKAnim == null){
            return;
        }

        UpdateCharacter();
    }

    void UpdateCharacter()
    {
        float _dis = CalDistance();

        // With the default MaxDistance of 4.5, a gap above 6.5 runs and a gap between 4.5 and 6.5
        // walks.
        RunFast( _dis > MaxDistance + 2 ? true : false);

        if ( _dis <= MaxDistance )
        {
            var _idle = ManagerInfo.Animation(E_Anim.Idle);
            if ( !SKAnim.AnimationName.Equals(_idle) )
            {
                SKAnim.PlayAnim(_idle, 1, true);
            }

            return;
        }

        var _move = IsFast ? ManagerInfo.Animation(E_Anim.Run) : ManagerInfo.Animation(E_Anim.Walk);
        if ( !SKAnim.AnimationName.Equals(_move) )
        {
            // Walking plays at 1.5 speed and running at 1. The animation is only restarted when
            // its name changes.
            SKAnim.PlayAnim(_move, IsFast ? 1 : 1.5f, true);
        }

        // This is true when the character's x is greater than the camera's. In that case the
        // offset below is negated, so the character always heads toward the camera.
        bool _isOnLeft = Trans.position.x > _Cam.position.x;

        // The magnitude comes from _tranScale.x. The sign depends on the side and on
        // SLoader.IsReverse.
        float _scale = Mathf.Abs(_tranScale.x);
        Trans.localScale = _isOnLeft ? new Vector3(SLoader.IsReverse ? -1 * _scale : _scale, _scale, _scale) : 
        new Vector3(SLoader.IsReverse ? _scale : _scale * -1, _scale, _scale);

        Vector3 _offset = new Vector3(Speed * Time.deltaTime, 0, 0);
        _offset = _isOnLeft ? _offset * -1 : _offset;

        // In FixedUpdate, Time.deltaTime is the fixed step. With Speed 20 and a 0.02 s step, the
        // character moves 0.4 units walking and 0.8 running.
        Trans.position += IsFast? _offset * 2 : _offset;
    }

    float CalDistance(){
        return Mathf.Abs(Trans.position.x - _Cam.position.x);
    }

    public void RunFast(bool _isFast){
        IsFast = _isFast;
    }
}
