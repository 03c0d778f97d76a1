using UnityEngine;

public class HeadMachine : MonoBehaviour {

    public TweenRotation Pointer;
    public UIProgressBar ContaintPro;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void PointerMove()
    {
        // Maps progress 0–1 to a rotation of 0 to -180 degrees, e.g. 0.5 gives -90.
        float _countrot = ContaintPro.value *-180;
        Pointer.to.z = _countrot;
        Pointer.PlayForward();
    }
}
