/*
 * Spawns a pooled prefab at the world point of each active touch. Spawning happens from
 * FixedUpdate when BaseOn is UnityInput, or through CreatePrefabPort, and a spawn pass also runs
 * on awake and after each level load.
 */
using UnityEngine;

public class CS_ShowTouch : MonoBehaviour {

	private enum BaseSystem
	{
		UnityInput,
		NGUI,
	}
	
	[SerializeField]
	private BaseSystem BaseOn = BaseSystem.NGUI;
	[SerializeField]
	private GameObject PrefabObj;
	
	void Awake () {
		Init();
	}
	
	private void Init()
	{
		for (int i = 0; i < 10; i++) {
			CreatePrefab(true);
		}
	}
	
	void FixedUpdate()
	{
		if(BaseOn == BaseSystem.NGUI)
		{
			return;
		}
		
		UpdateInputCheck();
	}
	
	private void UpdateInputCheck()
	{
		if(Input.touchCount > 0 || Input.GetMouseButtonDown(0))
		{
			CreatePrefab(false);
		}
	}
	
	public void CreatePrefabPort()
	{
		CreatePrefab(false);
	}
	
	private void CreatePrefab(bool _isInit)
	{
		Camera _unityInputCam = UICamera.currentCamera == null ? Camera.main : UICamera.currentCamera;
		// Spawns one object per entry in Input.touches at call time, so a pass with no active
		// touches, or a mouse click alone, spawns nothing. Each spawn's z is pulled back by 3 from
		// the touch point.
		foreach (Touch touch in Input.touches) {
			var _touchV3 = _unityInputCam.ScreenToWorldPoint(touch.position);
			ObjectPoolManager.CreatePooled(PrefabObj, new Vector3(_touchV3.x, _touchV3.y, _touchV3.z - 3), Quaternion.identity);
		}
	}
	
	void OnLevelWasLoaded(int _level)
	{
		Init();
	}
}
