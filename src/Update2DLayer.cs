/*
 * Sorts 2D renderers by height: every updatelayertime seconds, each child renderer, plus the first
 * renderer under "EventCharacter" if that object exists, gets a sorting order from its y position,
 * so lower objects draw in front.
 */
using UnityEngine;

/// <summary>
/// 2D渲染层级排序
/// </summary>
public class Update2DLayer : MonoBehaviour 
{
	GameObject EventChar;
	private float updatetime = 0.5f;
	public float updatelayertime = 0.1f;

	void Awke()
	{
		updatetime = updatelayertime;
	}

	Renderer MainCharRenderer;

	// Use this for initialization
	void Start ()
	{
		EventChar = GameObject.Find("EventCharacter");
		if(EventChar){
			MainCharRenderer = EventChar.GetComponentInChildren<Renderer>();
		}
	}
	
	void Update()
	{
		UpdateRenderObject();
	}
	
	public void UpdateRenderObject()
	{
		updatetime -= Time.deltaTime;
		if(updatetime <=0 ){
			updatetime = updatelayertime;
			Renderer[] objs = GetComponentsInChildren<Renderer>();
			
			for (int i = 0, len = objs.Length; i < len; i++)
			{ 
				Renderer obj = objs[i];
				// Minus y times 100, rounded. For example, y 1.234 gives -123 and y -0.5 gives 50,
				// so the lower object draws on top.
				obj.sortingOrder = Mathf.RoundToInt(obj.transform.position.y * 100)*-1;
			}
			
			if(MainCharRenderer){
				MainCharRenderer.sortingOrder = Mathf.RoundToInt(MainCharRenderer.transform.position.y * 100)*-1;
			}
		}
	}
}
