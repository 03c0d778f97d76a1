/*
 * Runs a countdown that shrinks a UI bar and recolours it as time runs out, then hides the battle
 * UI. A start method sets both times and enables counting, FixedUpdate ticks it, and on expiry
 * AcceptArray is called once. ResetBar restores the bar separately.
 */
using UnityEngine;
using AdvancedInspector;

public class ArrayTableController : MonoBehaviour 
{
  const float _baseControlTime = 3f;
	
	[ReadOnly, Inspect]
	public bool Counting;
	
	float CurTime;
	float BaseTime;
	float _per;
  public float ControlTime { get { return ArrayTableController._baseControlTime; } }
  
  [SerializeField] UISprite Bar;
  
  int _barWidth;
  Color _full = new Color(0f, 0.8f, 1f, 1f);
  Color _half = new Color(1f, 0.5f, 0f, 1f);
  Color _nearly = Color.red;
  
  
	void Awake()
	{
	  // Full width captured once; later widths scale from it.
	  _barWidth = Bar.width;
	}
	
	void FixedUpdate()
	{
	  if(!Counting) return;
	  Count();
	}
	
	void Count()
	{
	  if(CurTime > 0f)
	  {
	    CurTime -= Time.deltaTime;
	    
	    // With a 3-second base and 1.5 left, _per is 0.5: half width, orange.
	    _per = CurTime / BaseTime;
	    Bar.width = (int)(_barWidth * _per);
	    
	    
	    if(_per < 0.6f)
	      if(_per < 0.3f) Bar.color = _nearly; else Bar.color = _half;
	    else
	      Bar.color = _full;
	  }
	  else
	  {
	    // Clearing Counting stops further ticks, so AcceptArray runs once per countdown.
	    CurTime = 0f;
      BaseTime = 0f;
      Counting = false;
      
      AcceptArray();
	  }
	}
	
	public void ResetBar()
	{
	  Bar.width = _barWidth;
	  Bar.color = _full;
	}
	
	public void StartCounting()
	{
	  CurTime = ControlTime;
    BaseTime = CurTime;
    
    Counting = true;
	}
	
	public void StartCountingAddTime(float _addTime)
	{
	  CurTime = ControlTime + _addTime;
	  // Base includes the extra time, so the bar starts full.
	  BaseTime = CurTime;
	  
	  Counting = true;
	}
	
	
	public void AcceptArray()
	{
	  BattleManager.battleManager.HideBattleUI(true);
	}
}
