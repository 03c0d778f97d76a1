/*
 * Hands its serialized tweener array to the camera controller. This happens in Awake when
 * AssignOnStart is set, or whenever AssignToController is called. Nothing is sent if the array is
 * empty or no controller instance exists.
 */
using UnityEngine;

public class SceneFixCollection : MonoBehaviour {
    [SerializeField] UITweener[] SceneFix;
    [SerializeField] bool AssignOnStart = true;

    void Awake(){
        if (AssignOnStart){
            AssignToController();
        }
    }

    public void AssignToController(){
        if (SceneFix.Length <= 0) { return; }
        if (CameraController.CamController == null) { return; }

        CameraController.CamController.ReAssignSceneFix(SceneFix);
    }
}
