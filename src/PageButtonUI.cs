/*
 * Declares an empty MonoBehaviour that has no fields and no behavior.
 */
using UnityEngine;

public class PageButtonUI : MonoBehaviour
{
}
