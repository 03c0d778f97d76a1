/*
 * Shows or hides a room's form buttons together with both character containers, optionally leaving
 * one named button unchanged.
 */
using UnityEngine;

public class RoomBtnGroup : MonoBehaviour 
{
	private GameObject _characterL;
	private GameObject _characterR;
	private Button_FormManager[] _btns = new Button_FormManager[0];

	private void Awake()
	{
		Init();
	}

	/// <summary>
	/// 初始化
	/// </summary>
	private void Init()
	{
		// GetComponentsInChildren without includeInactive only collects buttons active at Awake,
		// so SetActive never touches buttons that were inactive then.
		_btns = GetComponentsInChildren<Button_FormManager>();
		_characterL = transform.FindChild("Container_CharacterL").gameObject;
		_characterR = transform.FindChild("Container_CharacterR").gameObject;
	}

	/// <summary>
	/// 設定活動狀態
	/// </summary>
	/// <param name="_active">True to _active.</param>
	public void SetActive(bool _active, string _exception = "")
	{
		foreach (var itm in _btns)
		{
			// The button whose GameObject name equals _exception keeps its current state; both
			// character containers are always set.
			if (itm.name.Equals(_exception)) continue;
			itm.gameObject.SetActive(_active);
		}
		_characterL.SetActive(_active);
		_characterR.SetActive(_active);
	}
}
