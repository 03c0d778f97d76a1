/*
 * Scrolls the camera horizontally inside a set range. Dragging moves it with inertia after
 * release, and when IsClickMove is set it eases toward a clicked point instead. Drags move the
 * camera against the finger. On release, a coroutine keeps rolling it with a decaying velocity if
 * the last step was large enough, and a new press stops that roll. The statics Controller, IsDrag
 * and DragDelta are readable by other scripts.
 */
using UnityEngine;
using System.Collections;
using AdvancedInspector;

public class EventScrollController : MonoBehaviour
{
    public static EventScrollController Controller = null;

    /// <summary> 鏡頭位置 </summary>
    [SerializeField]
    private Transform _Cam;

    public Transform CamTrans { get { return _Cam; } }

    [AdvancedInspector.Inspect]
    [RangeValue(-50, 50)]
    public RangeFloat _camRange = new RangeFloat(-31, 31);
    public float LeftLimit { get { return _camRange.min; } }
    public float RightLimit { get { return _camRange.max; } }

    public static bool IsDrag { get; private set; }

    public static Vector3 DragDelta { get; private set; }

    public bool CanDrag = true;
    [Range(0, 2)]
    public float Damp = 1;

    private float _deltaX = 0;
    private float _vel;
    private bool _rolling;

    private Vector3 _targetPos;
    private Vector3 _originPos;
    private float starttime;
    private float speed=3f;
    public bool IsClickMove = false;
    private bool _isIF = false;
    void Awake()
    {
        Controller = this;//initialize
        if (_Cam == null)
        {
            _Cam = Camera.main.transform;
        }
        _targetPos = _originPos = _Cam.position;
        starttime = Time.time;
    }

    public void DoPress(bool _isDown)
    {
        // Only presses routed through here set _isIF, which halves the drag steps in OnDrag.
        _isIF = _isDown;
        OnPress(_isDown);
    }

    void OnPress(bool _isDown)
    {
        if (!CanDrag) return;

        if (_isDown)
            OnTablePress();
        else
        {
            // Inertia starts only when the last drag step exceeded 15 in x.
            _rolling = Mathf.Abs(_deltaX) > 15 ? true : false;
            // Started by name so OnTablePress can stop it with StopCoroutine(string).
            StartCoroutine("ProcessRelease");
        }
    }

    IEnumerator ProcessRelease()//放開後執行滑動效果
    {
        if (_rolling)
        {
            bool _isPositive = _vel > 0 ? true : false;//catch vel直= positive

            // Speed is capped at 20 and drops by 0.7 each frame, so a capped roll lasts about 29
            // frames, each moving the camera by 0.8 of the current speed through RollCam.
            if (_vel > 20){ _vel = 20;}
            else if (_vel<-20) { _vel = -20; }

            switch (_isPositive)
            {
                    case (true):
                        while (_vel > 0)
                        {
                        _vel -= 0.7f; 
                            Vector3 _velocity = new Vector3(_vel * .8f, 0f, 0f);
                            RollCam(_velocity);
                            yield return new WaitForSeconds(0f);
                            if (_vel < .2f){ _rolling = false; }
                        }
                    break;
                     case (false):  
                                while (_vel  < 0)
                                    {
                                    _vel += 0.7f; 
                                        Vector3 _velocity = new Vector3(_vel * .8f, 0f, 0f);
                                        RollCam(_velocity);
                                        yield return new WaitForSeconds(0f);
                                        if (_vel > -.2f){ _rolling = false; }
                                    }
                    break;
            }
        }

        ResetStatus();
    }

    public void OnClick()
    {
        if (!IsClickMove) return;
        // The touch point is projected at the depth of the camera's distance from z = 0, then its
        // x is clamped to the range.
        Vector3 CamPos = Camera.main.ScreenToWorldPoint(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, Mathf.Abs(Camera.main.transform.position.z) ) );
      
        CamPos.x = Mathf.Clamp(CamPos.x, _camRange.min, _camRange.max);
        _targetPos = new Vector3(CamPos.x,_Cam.position.y, _Cam.position.z);
        starttime = Time.time;
        _originPos = _Cam.position;
    }

    void Update()
    {
        if (!IsClickMove) return;
        // SmoothStep clamps t, so with speed 3 the camera reaches the target after a third of a
        // second and stays there; while IsClickMove is true this sets x every frame, replacing any
        // drag or roll movement.
        float t = (Time.time - starttime)*speed;
        _Cam.position = new Vector3(Mathf.SmoothStep(_originPos.x, _targetPos.x, t), _Cam.position.y, _Cam.position.z);
    }
    public void DoDrag(Vector2 _delta)
    {
        OnDrag(_delta);
    }

    void OnDrag(Vector2 _delta)
    {
        if (!CanDrag) return;

        Vector2 myDelta = _delta;

        if (_delta != Vector2.zero)
        {
            if (!IsDrag)
            {
                // The first step of a drag becomes a tiny ±0.001 step in its direction, avoiding a
                // jump at the start.
                if (_delta.x > 0) { myDelta = Vector2.one * 0.001f; }
                else { myDelta = Vector2.one * -0.001f; }
            }
            IsDrag = true;
        }
        _deltaX = myDelta.x;
        // The last raw step is kept as the release velocity for ProcessRelease.
        _vel = _deltaX;

        Vector3 _velocity = new Vector3(myDelta.x, 0f, 0f);
        _velocity = _isIF ? _velocity * 0.5f : _velocity;
        RollCam(_velocity);
    }

    void RollCam(Vector3 _velocity)
    {
        // Example: a step of 10 with Damp 1 moves the camera 0.32 units the other way.
        DragDelta = _velocity * Damp * 0.032f;

         // The step is applied only while inside the range; the clamps below pull any overshoot
         // back to the edge.
         if(_Cam.position.x <= _camRange.max && _Cam.position.x >= _camRange.min )
          {
            _Cam.position -= DragDelta;
           }
   
        if (_Cam.position.x > _camRange.max) //上界
        {
            _Cam.position = new Vector3(_camRange.max,  _Cam.position.y, _Cam.position.z );
        }
        if (_Cam.position.x < _camRange.min) //下界
        {
            _Cam.position = new Vector3(_camRange.min,  _Cam.position.y, _Cam.position.z );
        }
    }
    void ResetStatus()
    {
        IsDrag = false;
        DragDelta = Vector3.zero;
    }

    void OnTablePress()
    {
        _vel = .19f;
        // Stopping the roll skips its ResetStatus call, so IsDrag and DragDelta stay as they are
        // until a later release finishes.
        StopCoroutine("ProcessRelease");

    }

}
