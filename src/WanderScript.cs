/*
 * Makes a Spine-animated object wander: it alternates between walking to a random point and idling
 * for a random time, and can optionally play one of two extra animations while idle. Awake draws
 * the first idle time and records the start position. Start caches the SkeletonAnimation and
 * begins a walk, and Update runs the walk-or-idle loop each frame. RandomNewPosition picks the
 * target and flips localScale to face it, while SetStopWander freezes the loop in idle.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using System;

[AddComponentMenu("obrivel/WanderScript")]
public class WanderScript : MonoBehaviour
{


    public string WalkAnimName = "Walk";
    public string IdleAnimName = "Idle";
    public string RandomPlayAnim1Name = "Sit";
    public string RandomPlayAnim2Name = "Charge";

    public bool RandomPlayAnim2IsLoop = true;

    public bool RandomPlayAnim1IsLoop = false;

    /// <summary>
    /// When false, the behaviour roll chooses only between idling and walking, never the
    /// random-animation state.
    /// </summary>
    public bool RanmdomPlayAnim = false;

    private SkeletonAnimation SKAnim;

    public Vector3 Scale = Vector3.one;

    public float speed = 1.5f; // How fast do you move

    public float idletimeMax = 5f; //How long do you Idle (max)
    public float idletimeMin = 2f; //How long do you Idle (min)

    /// <summary>
    /// Countdown in seconds to the next behaviour roll, redrawn between idletimeMin and idletimeMax
    /// after each roll.
    /// </summary>
    private float idleTimeStamp = 0.1f;

    private Vector3 newPosition;

    private bool isMoving = false; // Are you moving now?

    public bool IsNeedRandomX = true;

    /// <summary>
    /// Targets are drawn directly from these ranges as world coordinates, not as offsets from
    /// StartPos.
    /// </summary>
    public float WanderRangeX_Max = 4.5f; //How far away from target do you want to wander within X max

    public float WanderRangeX_Min = -3f; //How far away from target do you want to wander within Xmin

    public bool IsNeedRandomY = true;

    public float WanderRangeY_Max = -1.5f; //How far away from target do you want to wander within Y max

    public float WanderRangeY_Min = -3f; //How far away from target do you want to wander within Y min

    public float StopGap = 0.2f;

    private bool StopWander = false;

    public Vector3 StartPos;

    /// <summary>
    /// Set once a random animation starts in the current idle period, so it starts at most once per
    /// roll.
    /// </summary>
    private bool playrandomaniming;

    private int BehaviourState = -1; //0 = idle, 1 random action, 2 random wander

    /// <summary>
    /// Chooses which direction keeps Scale unchanged: when true, a target to the right keeps Scale
    /// and one to the left mirrors x.
    /// </summary>
    public bool InverstRot = true;

    void Awake()
    {
        idleTimeStamp = UnityEngine.Random.Range(idletimeMin, idletimeMax);
        StartPos = this.transform.position;
    }

    // Use this for initialization
    void Start()
    {
        this.SKAnim = this.GetComponent<SkeletonAnimation>();
        TakeAWalk();
    }

    void RandomNewPosition()//隨機移動範圍
    {

        float a_x = this.transform.position.x;
        if (IsNeedRandomX)
        {
            a_x = UnityEngine.Random.Range(WanderRangeX_Min, WanderRangeX_Max);
        }

        float a_y = this.transform.position.y;

        if (IsNeedRandomY)
        {
            a_y = UnityEngine.Random.Range(WanderRangeY_Min, WanderRangeY_Max);
        }

        // The Vector2 conversion makes the target's z 0; movement keeps the current z instead.
        newPosition = new Vector2(a_x, a_y);

        Vector3 NewScalePlus = Scale;
        NewScalePlus.x *= -1;

        // Facing is set once per walk by comparing the target's x with the current x; an equal x
        // counts as leftward.
        this.transform.localScale = newPosition.x > this.transform.position.x ? 
            (InverstRot ? Scale : NewScalePlus)
            : (InverstRot ? NewScalePlus : Scale);
    }

    // Update is called once per frame
    void Update()
    {
        if (StopWander)
        {
            return;
        }

        if (isMoving)
        {
            if (Vector2.Distance(this.transform.position, newPosition) < StopGap)
            {
                isMoving = false;
                if (this.SKAnim != null){
                    // Plays the configured IdleAnimName on arrival.
                    this.SKAnim.PlayAnim(this.IdleAnimName, 1f,true);
                    this.SKAnim.timeScale = 1f;
                }
                return;
            }

            // SmoothStep with a small per-frame t closes only a fraction of the remaining gap each
            // frame, so motion slows as the object nears the target. For example, speed 1.5 at 60
            // fps gives t = 0.025, eased to about 0.0018 of the gap.
            float Stepper = Time.deltaTime * speed;

            this.transform.position = new Vector3(
                Mathf.SmoothStep(this.transform.position.x, newPosition.x, Stepper)
                , Mathf.SmoothStep(this.transform.position.y, newPosition.y, Stepper)
                , this.transform.position.z);

            // The walk animation drops to half speed within 1 unit and to 0.3 within 0.5; the
            // nearer check runs second, so it wins. Speed returns to 1 on arrival.
            if (Vector2.Distance(this.transform.position, newPosition) < 1)
            {
                this.SKAnim.timeScale = 0.5f;
            }
            if (Vector2.Distance(this.transform.position, newPosition) < 0.5f)
            {
                this.SKAnim.timeScale = 0.3f;
            }
            
        }
        else
        {
            if (this.SKAnim == null)
            {
                this.SKAnim = this.GetComponent<SkeletonAnimation>();
            }
                

            idleTimeStamp -= Time.deltaTime;

            // With RanmdomPlayAnim, states 0, 1 and 2 are equally likely; otherwise 0 or 2 at even
            // odds.
            if (idleTimeStamp <= 0){
                idleTimeStamp = UnityEngine.Random.Range(idletimeMin, idletimeMax);
                //檔期行為 idle or action or random wander

                if (RanmdomPlayAnim)
                {
                    BehaviourState = UnityEngine.Random.Range(0, 3);
                }
                else
                {
                    BehaviourState = UnityEngine.Random.Range(0, 2) == 0 ? 0 : 2;
                }
           

                playrandomaniming = false;
                switch (BehaviourState)
                {
                    case 0:
                        this.SKAnim.PlayAnim(this.IdleAnimName, 1f, true);
                        break;
                    // State 1 only returns to idle if one of the random animations is still
                    // showing; the new random animation starts later in the countdown.
                    case 1:
                        //播放隨機動作
                        if (this.SKAnim != null)
                        {
                            if (this.SKAnim.AnimationName != null)
                            {
                                if (this.SKAnim.AnimationName.Equals(this.RandomPlayAnim1Name)
                               || this.SKAnim.AnimationName.Equals(this.RandomPlayAnim2Name)
                               )
                                {
                                    this.SKAnim.PlayAnim(this.IdleAnimName, 1f, true);
                                }
                            }
                        }
                        break;
                  
                    case 2:
                        TakeAWalk();
                        break;
                }
            } else {
                // The random animation starts once less than 3.5 seconds of idle remain, or on the
                // next frame if the drawn time was already below that. A coin flip picks the
                // animation. If that animation is already current, nothing plays and the flag
                // stays clear, so it retries on a later frame.
                if (this.BehaviourState.Equals(1) && playrandomaniming == false && idleTimeStamp < 3.5f){
                    if (this.SKAnim != null){
                        if(UnityEngine.Random.Range(0, 2) == 0){
                            if (this.SKAnim.AnimationName != null){
                                if (!this.SKAnim.AnimationName.Equals(this.RandomPlayAnim1Name)){
                                    this.SKAnim.PlayAnim(this.RandomPlayAnim1Name, 1f, this.RandomPlayAnim1IsLoop);
                                    playrandomaniming = true;
                                }
                            }
                        } else {
                            if (this.SKAnim.AnimationName != null){
                                if (!this.SKAnim.AnimationName.Equals(this.RandomPlayAnim2Name)){
                                    this.SKAnim.PlayAnim(this.RandomPlayAnim2Name, 1f, this.RandomPlayAnim2IsLoop);
                                    playrandomaniming = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only when the state changes. Stopping cancels a walk and switches to idle unless idle
    /// is already playing. Resuming only clears the flag, so Update carries on the idle countdown
    /// where it left off.
    /// </summary>
    public void SetStopWander(bool _stopwander)
    {
        if (this.StopWander != _stopwander)
        {
            if (_stopwander)
            {
                this.isMoving = false;
                if (this.SKAnim != null)
                {
                    if (this.SKAnim.AnimationName != null)
                    {
                        if (!this.SKAnim.AnimationName.Equals(this.IdleAnimName))
                        {
                            this.SKAnim.PlayAnim(this.IdleAnimName, 1f, true);
                        }
                    }
                }
            }
            this.StopWander = _stopwander;
        }

    }

    void TakeAWalk()
    {
        // isMoving is set before the target is chosen, and RandomNewPosition also sets the facing.
        isMoving = true;
        RandomNewPosition();
        if (this.SKAnim != null)
        {
            this.SKAnim.PlayAnim(this.WalkAnimName, 1f, true);
        }
    }
}
