/*
 * Makes a pet wander within a rectangle of local positions using a Spine skeleton. While moving,
 * Update eases the transform toward a random target and slows the walk animation near it. While
 * standing, a countdown chooses the next behaviour: idle, a random extra animation, or another
 * walk. Start begins with a walk, and SetStopWander freezes all of this until released.
 */
using Spine.Unity;
using UnityEngine;

[AddComponentMenu("obrivel/WanderScript")]
public class PetWanderScript : MonoBehaviour
{
    public Vector3 Scale = Vector3.one;
    public float speed = 1.5f;

    public float idletimeMax = 5f;       
    public float idletimeMin = 2f;      
    /// <summary>
    /// Countdown for the standing phase; Awake replaces it with a random value between idletimeMin
    /// and idletimeMax.
    /// </summary>
    float idleTimeStamp = 0.1f;

    public bool IsNeedRandomX = true;
    public float WanderRangeX_Max = 4.5f;     
    public float WanderRangeX_Min = -3f;
    public bool IsNeedRandomY = false;
    public float WanderRangeY_Max = -1.5f;     
    public float WanderRangeY_Min = -3f;  

    public float StopGap = 0.2f;
    /// <summary>
    /// Stays -1 until the first standing countdown expires.
    /// </summary>
    int BehaviourState = -1;
    public bool InverstRot = true;

    public string WalkAnimName = "Walk";
    public string IdleAnimName = "Idle";

    //0 idle 1 RandomPlayAnim 2 Walk
    public bool RandomPlayAnim1IsLoop;
    public string RandomPlayAnim1Name = "Sit";
    public string RandomPlayAnim2Name = "Charge";
    public bool RandomPlayAnim2IsLoop = true;
    public bool RanmdomPlayAnim = false;
    bool StopWander = false;
    /// <summary>
    /// Set once a random animation has started in the current standing phase, so state 1 plays at
    /// most one per countdown.
    /// </summary>
    bool playrandomaniming = false;


    SkeletonAnimation _skAnim;
    SkeletonAnimation SKAnim
    {
        get
        {
            return _skAnim ?? (_skAnim = GetComponent<SkeletonAnimation>());
        }
    }

    void Awake()
    {
        idleTimeStamp = UnityEngine.Random.Range(idletimeMin, idletimeMax);
    }


    void Start()
    {
        TakeAWalk();
    }

    private Vector3 newPosition;
    private bool isMoving = false;
    void RandomNewPosition()
    {
        float randomx = 0;
        if (IsNeedRandomX)
        {
            randomx = UnityEngine.Random.Range(WanderRangeX_Min, WanderRangeX_Max);
        }
        float randomy = 0;
        if (IsNeedRandomY)
        {
            randomy = UnityEngine.Random.Range(WanderRangeY_Min, WanderRangeY_Max);
        }

        // Axes that are not randomised stay 0, and z is always 0.
        newPosition = new Vector2(randomx, randomy);
        Vector3 pScale = Scale;
        pScale.x *= -1;
        // Faces the pet toward the target by negating scale x, and InverstRot swaps which sign
        // means left. With InverstRot true, a target left of the pet keeps Scale and one to the
        // right uses the flipped copy.
        transform.localScale = newPosition.x < transform.localPosition.x ? InverstRot ? Scale : pScale : InverstRot ? pScale : Scale;
    }

    void Update()
    {
        if (StopWander)
            return;
        if (isMoving)
        {
            // The distance ignores z. Once within StopGap, the walk ends in looping idle at normal
            // speed.
            if (Vector2.Distance(transform.localPosition, newPosition) < StopGap)
            {
                isMoving = false;
                if (SKAnim != null)
                {
                    SKAnim.PlayAnim(IdleAnimName, 1, true);
                    SKAnim.timeScale = 1;
                }
                return;
            }
            if (SKAnim != null)
            {
                if (SKAnim.AnimationName != WalkAnimName)
                {
                    SKAnim.PlayAnim(WalkAnimName);
                }
            }
            // SmoothStep moves a small share of the remaining gap each frame. At 60 fps and speed
            // 1.5, t is 0.025 and the share is about 0.0018, so the approach slows near the target
            // and only StopGap ends it.
            var s = Time.deltaTime * speed;
			transform.localPosition = new Vector3(Mathf.SmoothStep(transform.localPosition.x, newPosition.x, s), Mathf.SmoothStep(transform.localPosition.y, newPosition.y, s), 0);
            // The walk plays at half speed within 1 unit and at 0.3 within 0.5 units; the second
            // check overrides the first.
            if (Vector2.Distance(transform.localPosition, newPosition) < 1.0f)
            {
                if (SKAnim != null)
                {
                    SKAnim.timeScale = 0.5f;
                }
            }
            if (Vector2.Distance(transform.localPosition, newPosition) < 0.5f)
            {
                if (SKAnim != null)
                {
                    SKAnim.timeScale = 0.3f;
                }
            }
            
        }
        else
        {
            idleTimeStamp -= Time.deltaTime;

            if (idleTimeStamp <= 0)
            {
                idleTimeStamp = UnityEngine.Random.Range(idletimeMin, idletimeMax);
                if (RanmdomPlayAnim)
                {
                    // With random animations enabled, each behaviour has a one in three chance;
                    // otherwise idle and walk split evenly.
                    BehaviourState = UnityEngine.Random.Range(0, 3);
                }
                else
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                        BehaviourState = 0;
                    else
                        BehaviourState = 2;
                }

                playrandomaniming = false;
                switch (BehaviourState)
                {
                    case 0:
                            SKAnim.PlayAnim(IdleAnimName);
                        break;
                    case 1:
                        // Leaves any random animation from the previous phase and returns to
                        // looping idle.
                        if (SKAnim != null && SKAnim.AnimationName != null)
                        {
                            if (SKAnim.AnimationName.Equals(RandomPlayAnim1Name) || SKAnim.AnimationName.Equals(RandomPlayAnim2Name))
                            {
                                SKAnim.PlayAnim(IdleAnimName, 1, true);
                                    
                            }
                        }
                        break;
                    case 2:
                        TakeAWalk();
                        break;
                }
            }
            else
            {
                // In state 1, once under 3.5 seconds remain, a 50/50 pick of the two random
                // animations is tried each frame until one starts. A pick matching what already
                // plays does nothing and is retried next frame.
                if (BehaviourState == 1 && !playrandomaniming && idleTimeStamp < 3.5f && SKAnim != null)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        if (SKAnim.AnimationName != null && !SKAnim.AnimationName.Equals(RandomPlayAnim1Name))
                        {
                            SKAnim.PlayAnim(RandomPlayAnim1Name, 1, RandomPlayAnim1IsLoop);
                            playrandomaniming = true;
                        }
                    }
                    else
                    {
                        if (SKAnim.AnimationName != null && !SKAnim.AnimationName.Equals(RandomPlayAnim2Name))
                        {
                            SKAnim.PlayAnim(RandomPlayAnim2Name, 1, RandomPlayAnim2IsLoop);
                            playrandomaniming = true;
                        }
                    }
                }
            }

        }
    }

    public void SetStopWander(bool _stopwander)
    {
        // Only a change from wandering to stopped cancels movement and switches to looping idle.
        // Releasing just lets Update resume with the remaining countdown.
        if (StopWander != _stopwander)
        {
            if (_stopwander)//停止
            {
                isMoving = false;
                if (SKAnim != null && SKAnim.AnimationName != null && !SKAnim.AnimationName.Equals(IdleAnimName))
                {
                    SKAnim.PlayAnim(IdleAnimName, 1, true);
                }
            }
        }
        StopWander = _stopwander;
    }

    void TakeAWalk()
    {
        isMoving = true;
        RandomNewPosition();
        if (SKAnim != null)
        {
            SKAnim.PlayAnim(WalkAnimName, 1, true);
        }
    }
}
