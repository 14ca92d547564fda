/*
 * A MonoBehaviour holding an input field's text, empty by default, which Commands sets directly.
 */
using UnityEngine;

public class MUI_InputText : MonoBehaviour
{
    public string text = string.Empty;
}
