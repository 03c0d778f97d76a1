using UnityEngine;
using Util;
using JPush;

/// <summary>
/// 登录场景Entry
/// </summary>
public class SignInEntry : MonoBehaviour
{
	void Awake()
	{
		Input.multiTouchEnabled = false;
	}

	void Start()
	{
		FrameworkManager.Destroy ();

		Debug.Log ("Start init JPushBinding.");
		// Push registration runs after the framework is torn down on the sign-in scene.
		JPushBinding.initJPush("GameManager", "");
		string registrationId = JPushBinding.getRegistrationId();
		Debug.Log ("JPush------>registrationId: "+ registrationId);
	}
}
