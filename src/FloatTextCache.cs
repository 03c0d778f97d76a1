using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating texts over a panel ("+3 friendship"): each ShowText shows a copy of TextTemplate that
/// rises by Rise over Duration seconds and then hides. Hidden copies are reused.
/// </summary>
public class FloatTextCache : MonoBehaviour
{
    public Text TextTemplate;
    public float Duration = 1f;
    public float Rise = 50f;

    private List<Text> _texts = new List<Text>();

    void Awake()
    {
        TextTemplate.gameObject.SetActive(false);
    }

    public void ShowText(string inText, Color inColor)
    {
        Text text = _texts.Find(x => !x.gameObject.activeSelf);
        if (text == null)
        {
            text = Instantiate(TextTemplate, TextTemplate.transform.parent, false);
            _texts.Add(text);
        }
        text.text = inText;
        text.color = inColor;
        text.gameObject.SetActive(true);
        StartCoroutine(Float(text));
    }

    public void ShowNumber(int inNumber, int inType)
    {
        ShowText((inNumber > 0 ? "+" : "") + inNumber, TextTemplate.color);
    }

    IEnumerator Float(Text inText)
    {
        Vector3 start = TextTemplate.transform.localPosition;
        for (float t = 0f; t < Duration; t += Time.deltaTime)
        {
            inText.transform.localPosition = start + Vector3.up * (Rise * t / Duration);
            yield return null;
        }
        inText.gameObject.SetActive(false);
    }
}
