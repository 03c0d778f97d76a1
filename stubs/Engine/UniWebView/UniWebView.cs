// Stand-in for the UniWebView plugin's UniWebView component: shows no web page. (Its message, enum and edge-inset types are in src.)
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public void Show() { }
    public void Hide() { }
}
