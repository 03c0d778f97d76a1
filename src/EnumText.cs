/*
 * Shows one string from Texts, chosen by index, in a Text on this GameObject.
 */
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

public class EnumText : MonoBehaviour
{
    public bool Localization;

    public List<string> Texts;

    private Text _text;

    /// <summary>
    /// Found lazily and cached; a Text is added to the GameObject if it has none.
    /// </summary>
    public Text MyText
    {
        get
        {
            if (_text != null) return _text;
            _text = GetComponent<Text>();
            if (_text == null) _text = gameObject.AddComponent<Text>();
            return _text;
        }
    }

    public void SetText(int inIndex)
    {
        if (Texts == null || Texts.Count == 0 || inIndex >= Texts.Count) return;
        // A null or empty entry clears the text.
        if (string.IsNullOrEmpty(Texts[inIndex]))
        {
            MyText.text = string.Empty;
            return;
        }
        // With Localization on, the entry is used as a key for GetMessage; otherwise it is shown
        // as written.
        MyText.text = Localization ? ManagerData.GameData.GetMessage(Texts[inIndex]) : Texts[inIndex];
    }
}
