/*
 * Redirects a tutorial target's button to a tutorial callback. It uses the Button on this object,
 * or else the first one found in its children, switches off that button's first persistent
 * listener and replaces its runtime listeners with the given callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialNotify : MonoBehaviour {
    void Start() {
    }

    public void RegisterButtonClickedEvent(UnityAction inCallback) {
        Button button = FindButton();
        if (button != null) {
            Debug.Log("TutorialNotify found button:" + button.name);
            // RemoveAllListeners clears only runtime listeners, so the listener set at persistent
            // index 0 is switched off separately.
            button.onClick.SetPersistentListenerState(0, UnityEventCallState.Off);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(inCallback);
        }
        else {
            Debug.LogWarning("TutorialNotify try get button, but button not found.");
        }
    }

    public void UnRegisterButtonClickedEvent() {
        Button button = FindButton();
        if (button != null) {
            // Only runtime listeners are removed here; the persistent listener switched off during
            // registration stays off.
            button.onClick.RemoveAllListeners();
        }
    }

    private Button FindButton() {
        Button button = gameObject.GetComponent<Button>();
        if (button == null) {
            button = gameObject.GetComponentInChildren<Button>();
        }
        return button;
    }
}
