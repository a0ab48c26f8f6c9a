/*
 * Types a text into its Text one character at a time. A new SetUIText stops the typing in
 * progress and starts over with the new text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UITextTyper : MonoBehaviour
{
    public Text Text;
    public float CharacterDelay = 0.02f;

    public void SetUIText(string value)
    {
        StopAllCoroutines();
        StartCoroutine(TypeText(value));
    }

    IEnumerator TypeText(string value)
    {
        for (int i = 0; i <= value.Length; i++)
        {
            Text.text = value.Substring(0, i);
            yield return new WaitForSeconds(CharacterDelay);
        }
    }
}
