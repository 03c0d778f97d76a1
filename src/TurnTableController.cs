/*
 * Turns a drag into rotation of a table with six 60-degree slots and picks a battle position from
 * the slot it settles on. Each NGUI drag rotates Base by the drag's y, turns Small by the opposite
 * amount, scrolls the optional list and calls RotFix on the icons. On release, a large last drag
 * keeps coasting with decaying speed. ReCenter then tweens to the nearest slot, and ResetState
 * maps a changed slot to an E_BattlePosition and reports it to BattleManager. The static isDrag,
 * CurPosition and DragDelta share this state across all instances.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.Linq;

public class TurnTableController : MonoBehaviour
{
    [System.Serializable]
    public class TargetTable
    {
        public Transform Base;
        public Transform Small;
        public Transform Scroll;

        /// <summary>
        /// These are snapped slot angles in degrees. _lastRot is the slot before the latest
        /// release, and _curRot is the slot chosen by ReCenter.
        /// </summary>
        [HideInInspector] public float _lastRot;
        [HideInInspector] public float _curRot;

        [HideInInspector] public UIScrollView _scrollVeiw;
        [HideInInspector] public UICenterOnChild _scrollCenter;
        [HideInInspector] public List<Transform> _scrollObjs = new List<Transform>();
    }

    /// <summary>
    /// Constant slot angles in degrees.
    /// </summary>
    public class ScrollRange
    {
        public const float _0 = 0;
        public const float _p60 = 60;
        public const float _p120 = 120;
        public const float _n60 = -60;
        public const float _n120 = -120;
    }

    [SerializeField] TargetTable _target = new TargetTable();

    public enum E_InnerType
    {
        SmallTable,
        ScrollList
    }

    TweenAlpha _smallAlpha;

    [SerializeField] BattleManager _battleManager;

    [Range(0, 2)]
    public float Damp = 1;
    /// <summary>
    /// Holds the last drag's y; on release it decides whether the table coasts.
    /// </summary>
    float deltaY = 0;
    float _vel = 0;

    bool _rolling = false;

    IconOrientFix[] _iconOrientFix = new IconOrientFix[0];

    [SerializeField] bool UsingScale;
    [SerializeField] E_InnerType InnerType;
    
    Transform _parentObj;

    public bool canDrag = true;

    void Awake()
    {
        SetType();
    }

    /// <summary>
    /// Shows exactly one of Small or Scroll. Only ScrollList gathers the scroll view, centering and
    /// draggable children, so those stay null or empty for SmallTable and the checks in RollTable
    /// and Resize skip them.
    /// </summary>
    void SetType() {
        switch(InnerType){
            case E_InnerType.SmallTable:
                _target.Small.gameObject.SetActive(true);
                _target.Scroll.gameObject.SetActive(false);
                break;
            case E_InnerType.ScrollList:
                _target.Small.gameObject.SetActive(false);
                _target.Scroll.gameObject.SetActive(true);

                _target._scrollVeiw = _target.Scroll.GetComponentInChildren<UIScrollView>();
                _target._scrollCenter = _target.Scroll.GetComponentInChildren<UICenterOnChild>();

                UIDragScrollView[] _dragObjs = _target.Scroll.GetComponentsInChildren<UIDragScrollView>();

                foreach (UIDragScrollView _dObj in _dragObjs){
                    _target._scrollObjs.Add(_dObj.transform);
                }

                break;
        }
    }

    void Start(){
        // Seeds the previous slot from the starting angle. CurPosition starts at Type_A whatever
        // that angle is.
        _target._lastRot = CalRotaion(ClampRotDegree(_target.Base.eulerAngles.z, 180));
        _smallAlpha = _target.Small.GetComponent<TweenAlpha>();
        CurPosition = E_BattlePosition.Type_A;

        _parentObj = transform.parent;
        _iconOrientFix = _parentObj.GetComponentsInChildren<IconOrientFix>();

        Resize();

        StartCoroutine(Init());
    }

    IEnumerator Init(){

        // Polls every 0.2 s, then resizes again once the game has started.
        while(!ManagerMain.GameMain.GameStart){
            yield return new WaitForSeconds(0.2f);
        }

        Resize();
    }

    public static bool isDrag
    {
        get;
        private set;
    }

    public static E_BattlePosition CurPosition
    {
        get;
        private set;
    }

    public static Vector3 DragDelta
    {
        get;
        private set;
    }
    
    void OnPress(bool isDown)
    {
        if (!canDrag) { return; }

        if (isDown)
        {
            OnTablePress();
        }
        else
        {
            // The table coasts only if the last drag delta exceeded 10 in size. A final delta of
            // 12 coasts, while 8 snaps at once.
            _rolling = Mathf.Abs(deltaY) > 10 ? true : false;
            StartCoroutine("ProcessRelease");
        }
    }

    IEnumerator ProcessRelease()
    {
        if (_rolling)
        {
            bool isPositive = _vel > 0 ? true : false;
            
            // Clamps the coasting speed to ±20 degrees per frame.
            if (_vel > 20f) { _vel = 20f; }
            else if (_vel < -20f) { _vel = -20f; }

            switch (isPositive)
            {
                // Keep rotating after release
                case false:
                    // Each frame moves the speed 1 toward zero and rolls by it. For example, -3.5
                    // rolls by -2.5, -1.5, -0.5 and then 0.5 before the loop exits.
                    // WaitForSeconds(0) yields for one frame.
                    while (_vel < 0)
                    {
                        _vel += 1f;
                        Vector3 velocity = new Vector3(0, 0, _vel);

                        RollTable(velocity);
                        yield return new WaitForSeconds(0);

                        if (_vel > -0.2f)
                        {
                            _rolling = false;
                        }
                    }
                    break;
                case true:
                    while (_vel > 0)
                    {
                        _vel -= 1f;
                        
                        Vector3 velocity = new Vector3(0, 0, _vel);

                        RollTable(velocity);
                        yield return new WaitForSeconds(0);

                        if (_vel < 0.2f)
                        {
                            _rolling = false;
                        }
                    }
                    break;
            }
        }

        // Runs after coasting ends, or at once when the table is not rolling.
        ReCenter();

        if (UsingScale)
        {
            // Show scale down table when rotating
            ShowSmallTable(false);
        }
    }

    //dragging!
    void OnDrag(Vector2 _delta)
    {
        if(!canDrag){ return; }

        // The first nonzero delta of a drag becomes ±1 on both axes, so the opening step turns the
        // table one degree times Damp, whatever the real delta was.
        if (_delta != Vector2.zero)
        {
            // first motion
            if (!isDrag)
            {
                if (_delta.y > 0)
                {
                    _delta = Vector2.one;
                }
                else
                {
                    _delta = Vector2.one * -1;
                }
            }

            isDrag = true;
        }

        deltaY = _delta.y;
        // Each drag frame overwrites the release speed with that frame's delta.
        _vel = deltaY;

        Vector3 velocity = new Vector3(0, 0, _delta.y);
        RollTable(velocity);
    }

    void RollTable(Vector3 _velocity)
    {
        // Damp scales every step. Base turns by minus this value and Small by plus it.
        DragDelta = _velocity * Damp;
        
        #region Roll!!!

        _target.Base.eulerAngles -= DragDelta;
        _target.Small.eulerAngles += DragDelta;

        if (_target._scrollVeiw != null)
        {
            // The list scrolls by z/500; with Damp 1, a delta of 10 scrolls 0.02.
            _target._scrollVeiw.Scroll(DragDelta.z / 500);
        }

        #endregion;

        // Orient fix
        foreach (var _c in _iconOrientFix)
        {
            _c.RotFix();
        }
    }

    void ReCenter()
    {
        // Unity reports 0 to 360 degrees; this maps the angle into the -180 to 180 range
        // CalRotaion expects, so 300 becomes -60.
        float _lastAngle = ClampRotDegree(_target.Base.eulerAngles.z, 180);

        float _reCenterAngle = CalRotaion(_lastAngle);
        _target._curRot = _reCenterAngle;

        Vector3 _rotAngle = new Vector3(0, 0, _reCenterAngle);

        // re-center table
        Hashtable _re = new Hashtable();
        _re.Add("name", "RotTable");
        _re.Add("rotation", _rotAngle);
        _re.Add("time", 0.6f);
        _re.Add("easetype", iTween.EaseType.easeOutSine);

        // The tween is named "RotTable" so that a new press can stop it mid-snap.
        iTween.RotateTo(_target.Base.gameObject, _re);

        #region Small Table
        if (_target.Small.gameObject != null && _target.Small.gameObject.activeSelf)
        {
            Hashtable _smallRe = new Hashtable();
            _smallRe.Add("name", "RotSmallTable");
            // Small is snapped to the negated angle, mirroring the opposite rotation applied
            // during drags.
            _smallRe.Add("rotation", _rotAngle * -1);
            _smallRe.Add("time", 0.6f);
            _smallRe.Add("easetype", iTween.EaseType.easeOutSine);

            iTween.RotateTo(_target.Small.gameObject, _smallRe);
        }
        #endregion;

        // re-center orient
        foreach (var _c in _iconOrientFix)
        {
            _c.ResetRot();
        }

        // reset none essential data
        ResetState();
    }

    void ResetState()
    {
        isDrag = false;
        DragDelta = Vector3.zero;

        // Only a change of slot updates the position and BattleManager. LateResize re-reads the
        // base angle 0.05 s into the 0.6 s snap tween and snaps it again into _lastRot.
        if (!_target._curRot.Equals(_target._lastRot))
        {
            SortoutPosition();            
            StartCoroutine(LateResize());
        }
        else {
            Resize();
        }

    }

    IEnumerator LateResize(){
        yield return new WaitForSeconds(0.05f);
        Resize();

        _target._lastRot = CalRotaion(ClampRotDegree(_target.Base.eulerAngles.z, 180));
    }

    void Resize()
    {
        if (UsingScale){
            ScaleTable(true);
        }

        if (_target._scrollCenter != null)
        {
            _target._scrollCenter.CenterOn(PickChild(CurPosition));
        }
    }

    void SortoutPosition()
    {
        //-120 == E, 0 == A, +-180 == D, 60 == B, 120 == C
        int _val = Mathf.FloorToInt(_target._curRot);

        switch (_val)
        {
            case 0:
                CurPosition = E_BattlePosition.Type_A;
                break;
            case 60:  //_v == B
                CurPosition = E_BattlePosition.Type_B;
                break;
            case 120: //_v == C
                CurPosition = E_BattlePosition.Type_C;
                break;
            case 180: //_v == D
                CurPosition = E_BattlePosition.Type_D;
                break;
            case -120://_v == -x E
                CurPosition = E_BattlePosition.Type_E;
                break;
            case -60:
                CurPosition = E_BattlePosition.Type_F;
                break;
        }

        // BattleManager is told even when the mapped position is unchanged, as long as the snapped
        // angle changed.
        _battleManager.ChangePosition(CurPosition);
        if (_target._scrollCenter != null)
        {
            _target._scrollCenter.CenterOn(PickChild(CurPosition));
        }
    }

    void ScaleTable(bool isScaleDown)
    {
        // Stops earlier scale and move tweens so the new ones do not fight them.
        iTween.StopByName("ScaleTable");
        iTween.StopByName("MoveTable");

        Hashtable _scale = new Hashtable();
        Hashtable _move = new Hashtable();
        Vector3 _sizeToScale;
        Vector3 _posToplace;

        if (isScaleDown)
        {
            // Resize passes true to get half scale at local x 1101. OnTablePress passes false to
            // get full size at local x 1121.
            _sizeToScale = new Vector3(0.5f, 0.5f, 0);
            _posToplace = new Vector3(1101f, -27, 0);
        }
        else
        {
            _sizeToScale = Vector3.one;
            _posToplace = new Vector3(1121, -27, 0);
        }

        // 補間：                  
        _scale.Add("name", "ScaleTable");
        _scale.Add("scale", _sizeToScale);
        _scale.Add("time", 0.5f);
        _scale.Add("easetype", iTween.EaseType.easeOutCubic);

        _move.Add("name", "MoveTable");
        _move.Add("position", _posToplace);
        _move.Add("islocal", true);
        _move.Add("time", 0.5f);
        _move.Add("easetype", iTween.EaseType.easeOutCubic);
        // 拡大縮小！
        iTween.ScaleTo(_target.Base.gameObject, _scale);
        // 移動
        iTween.MoveTo(_target.Base.gameObject, _move);
    }

    void ShowSmallTable(bool isShow)
    {
        // True plays the alpha tween in reverse and false plays it forward.
        if (isShow)
        {
            // close
            _smallAlpha.PlayReverse();
        }
        else
        {
            // open
            _smallAlpha.PlayForward();
        }
    }

    Transform PickChild(E_BattlePosition _pos){
        Transform _targetTransform = null;

        // Positions map to child names in reverse letter order, except C and F: A→"E", B→"D",
        // C→"C", D→"B", E→"A", F→"F". Find returns the first name containing the letter, or null
        // if none does.
        switch(_pos){
            case E_BattlePosition.Type_A:
                _targetTransform = _target._scrollObjs.Find(x => x.name.Contains("E"));
                break;
            case E_BattlePosition.Type_B:
                _targetTransform = _target._scrollObjs.Find(x => x.name.Contains("D"));
                break;
            case E_BattlePosition.Type_C:
                _targetTransform = _target._scrollObjs.Find(x => x.name.Contains("C"));
                break;
            case E_BattlePosition.Type_D:
                _targetTransform = _target._scrollObjs.Find(x => x.name.Contains("B"));    
                break;
            case E_BattlePosition.Type_E:
                _targetTransform = _target._scrollObjs.Find(x => x.name.Contains("A"));                
                break;
            case E_BattlePosition.Type_F:
                _targetTransform = _target._scrollObjs.Find(x => x.name.Contains("F"));
                break;
        }

        return _targetTransform;
    }

    void OnTablePress(){
        iTween.StopByName("RotTable");

        // Pressing sets the coasting speed to a small positive value and stops the snap tween and
        // any coasting. StopCoroutine by name works because ProcessRelease was started by its
        // string name.
        _vel = 0.19f;

        StopCoroutine("ProcessRelease");

        // The table always returns to full size while pressed; ShowSmallTable is only called when
        // UsingScale is set.
        ScaleTable(false);

        if (UsingScale){
            ShowSmallTable(true);
        }
    }

    /// <summary>
    /// Snaps an angle in the -180 to 180 range to the nearest 60-degree slot by comparing it with
    /// the slot midpoint. For example, 100 gives 120, -100 gives -120 (midpoint 90) and -160 gives
    /// 180 (midpoint 150).
    /// </summary>
    public static float CalRotaion(float _lastAngle)
    {
        float _reCenterAngle = 0;
        float _position = 0;

        // 轉的角度 / 格子數 = 偏移量
        if (_lastAngle > 0)
        {
            #region + Angle
            if (_lastAngle < 60)
            {
                _position = 30;
                _reCenterAngle = _lastAngle > _position ? 60 : 0;
            }

            else if (_lastAngle > 60 && _lastAngle < 120)
            {
                _position = 90;
                _reCenterAngle = _lastAngle > _position ? 120 : 60;
            }

            else if (_lastAngle > 120)
            {
                _position = 150;
                _reCenterAngle = _lastAngle > _position ? 180 : 120;
            }
            #endregion;
        }
        else
        {
            #region - Angle
            if (_lastAngle > -60)
            {
                // Here _reCenterAngle is still 0, so the midpoint is 30.
                _position = Mathf.Abs(_reCenterAngle - 60) / 2;
                _reCenterAngle = Mathf.Abs(_lastAngle) > _position ? -60 : 0;
            }
            else if (_lastAngle < -60 && _lastAngle > -120)
            {
                _position = 60 + (Mathf.Abs(-120) - Mathf.Abs(-60)) / 2;
                _reCenterAngle = Mathf.Abs(_lastAngle) > _position ? -120 : -60;
            }
            else if (_lastAngle < -120)
            {
                _position = 120 + (180 - Mathf.Abs(-120)) / 2;
                _reCenterAngle = Mathf.Abs(_lastAngle) > _position ? 180 : -120;
            }
            #endregion
        }

        //  Revise Error
        if (_lastAngle == 60)
        {
            _reCenterAngle = 60;
        }
        else if (_lastAngle == 120)
        {
            _reCenterAngle = 120;
        }
        else if (_lastAngle == -60)
        {
            _reCenterAngle = -60;
        }
        else if (_lastAngle == -120)
        {
            _reCenterAngle = -120;
        }

        return _reCenterAngle;
    }

    /// <summary>
    /// Subtracts 360 once when the value exceeds the limit. With limit 180, 270 becomes -90, and
    /// values at or below 180 pass unchanged.
    /// </summary>
    public static float ClampRotDegree(float _value, float limitation)
    {
        // Skip the over 180 degree
        if (_value > limitation)
        {
            _value -= 360;
        }

        return _value;
    }

}
