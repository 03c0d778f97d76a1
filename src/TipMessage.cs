using UnityEngine;

/// <summary>
/// The NGUI board that explains a rule; it holds one page per E_MessageKind.
/// </summary>
public class TipMessage : MonoBehaviour
{
    /// <summary>
    /// The part shown while the board is open; the component itself stays active so ManagerUI
    /// finds it.
    /// </summary>
    public GameObject Board;

    /// <summary>
    /// Indexed by E_MessageKind.
    /// </summary>
    public GameObject[] Pages;

    public void BoardOpen(E_MessageKind inKind)
    {
        for (int i = 0; i < Pages.Length; i++)
        {
            Pages[i].SetActive(i == (int)inKind);
        }
        Board.SetActive(true);
    }

    public void BoardClose()
    {
        Board.SetActive(false);
    }
}
