/*
 * Shows a short popup: Awake finds the tween and label under the child named SimpleGetText, and
 * BoardOpen sets the label text before playing the tween.
 */
using UnityEngine;
public class SimpleGetTip : MonoBehaviour
{
    private UIPlayTween Tween;
    private UILabel GetTipContent;

    void Awake()
    {
        Tween = GeneralUtility.GetTypeInChildren<UIPlayTween>(transform , "SimpleGetText");
        GetTipContent = GeneralUtility.GetTypeInChildren<UILabel>(transform , "SimpleGetText");
    }
    public void BoardOpen(string _content)
    {
        GetTipContent.text = _content;
        Tween.Play(true);
    }
}
