/*
 * Album tab toggles: the first is switched on by InsteadInit, and a toggle turned on passes the
 * digit ending its name to the album UI as the list index.
 */
using UnityEngine;
public class Instead_Album : MonoBehaviour
{
    [SerializeField]
    private UIToggle[]              albumBtn;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        albumBtn = GetComponentsInChildren<UIToggle>();
    }

    public void InsteadInit()
    {
        albumBtn[0].Set(true);
    }


    public void ChangeList(UIToggle _toggle)
    {
        if (!_toggle.value)
        {
            return;
        }
        string temp_n = _toggle.name;
        int temp_idx = int.Parse(temp_n.Substring(temp_n.Length - 1, 1));
        ManagerUI.GameUI.UI_Album.ChangeList(temp_idx);
    }
}
