/*
 * Shows a pooled floating number or a plain effect. Play positions the object, sets its label
 * colour and text, restarts every child tweener and schedules Kill to hand the object back to the
 * pool after LifeTime seconds.
 */
using UnityEngine;

public class CS_HitHUDObj : MonoBehaviour {
	
	public static string MissString = "MISS";
	public static string OopsString = "OOPS";

	public Color HealColor;
	public Color DamageColor;
	public Color CriticalColor;
	public Color MissColor;
	
	private UIWidget _widget;
	[SerializeField]
	private UILabel _label;
	private UITweener[] _tweens = new UITweener[0];

	[SerializeField]
	private float LifeTime = 1.8f;
	
	void Awake()
	{
		_tweens = GetComponentsInChildren<UITweener>();
		_widget = GetComponent<UIWidget>();
	}
	
	void Start () 
	{
		foreach (var _t in _tweens) {
			_t.ResetToBeginning();
		}
	}
	
	public void Play(int _damage, Vector3 _v3, bool _isInit = false, bool _isCritical = false, bool bHeal = false)
	{
		// With _isInit set, the widget starts fully transparent; otherwise it is fully opaque.
		_widget.alpha = _isInit ? 0 : 1;
		
		// A zero vector keeps the current position; any other vector is used with z forced to 1.
		if(_v3 != Vector3.zero)
			transform.position = new Vector3(_v3.x, _v3.y, 1.0f);
		
		// Healing comes first, then zero means a miss, then critical. For example, -35 critical
		// shows "35" in CriticalColor, while 0 without healing shows MissString in MissColor.
		_label.color = bHeal ? HealColor : (_damage == 0 ? MissColor : (_isCritical ? CriticalColor : DamageColor));
		_label.text = (_damage != 0 ? Mathf.Abs(_damage).ToString() : (bHeal ? "0" : MissString));
		
		foreach (var _t in _tweens) {
			_t.ResetToBeginning();
			_t.PlayForward();
		}
		
		// Kill is looked up by its name, so renaming the method stops the object from returning to
		// the pool.
		Invoke("Kill", LifeTime);
	}
	public void Play(Vector3 _v3, bool _isInit = false)
	{
		_widget.alpha = _isInit ? 0 : 1;
		
		if(_v3 != Vector3.zero)
			transform.position = new Vector3(_v3.x, _v3.y, 0.0f);
		
		foreach (var _t in _tweens) {
			_t.ResetToBeginning();
			_t.PlayForward();
		}
		
		Invoke("Kill", LifeTime);
	}
	
	private void Kill()
	{
		ObjectPoolManager.DestroyPooled(gameObject);
	}
}
