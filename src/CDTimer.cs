/*
 * Drives a cooldown overlay. CoolDown fills the sprite and starts a stopwatch. FixedUpdate then
 * drains the fill as the elapsed time nears the cooldown length; on expiry it clears IsCooling,
 * empties the sprite and plays the ready effect. SetTimer replaces the length and the effect and
 * stops any timing in progress.
 */
using UnityEngine;
using System.Diagnostics;
using AdvancedInspector;

public class CDTimer:MonoBehaviour
{
	[SerializeField]UISprite CoolingBlock;
	[SerializeField]float CDTime = 3;
	ParticleSystem CDReadyEffect;
	[AdvancedInspector.ReadOnly]public bool IsCooling{get;private set;}
	
	private Stopwatch SW = new Stopwatch();
	double _actualTime;
	// Use this for initialization
	void Awake()
	{
		// Cooldown length in milliseconds, to match Stopwatch.TotalMilliseconds; SetTimer
		// recomputes it.
		_actualTime = CDTime *1000.0f;
	}
	
	/// <summary>
	/// set new time
	/// </summary>
	public void SetTimer(float _time, ParticleSystem _fx = null)
	{
		CDTime = _time;
		_actualTime = CDTime *1000.0f;
		CDReadyEffect = _fx;
		SW.Stop();
		SW.Reset();
	}
	
	void FixedUpdate()
	{
		if(!IsCooling) return;
	
		if(!SW.IsRunning) return;
		
		// Wall-clock milliseconds times the current timeScale. For example, 1500 ms at scale 1
		// against 3000 ms gives a ratio of 0.5 and a fill of 0.5.
		double _elapsedTime = SW.Elapsed.TotalMilliseconds *  Time.timeScale;
		float _ratio = (float)(_elapsedTime / _actualTime);
		float _progress = 1- _ratio;
		CoolingBlock.fillAmount = _progress;
		

		if(_elapsedTime >= _actualTime)
		{
			IsCooling = false;
			CoolingBlock.fillAmount =0;
			if(CDReadyEffect)
			CDReadyEffect.Play();
			SW.Stop();
			SW.Reset();
		}
	}
	
	public void CoolDown()
	{
		IsCooling =true;
		CoolingBlock.fillAmount =1;
		SW.Stop();
		SW.Start();
	}
	
	public void BlockObj()
	{
		CoolingBlock.fillAmount =1;
	}
}
