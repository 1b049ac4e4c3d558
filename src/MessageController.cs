/*
 * Puts the given text into the message box's first child Text and shows the box.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageController : MonoBehaviour
{
    public GameObject messageBox;

    public void ShowWarning(string text)
    {
        messageBox.GetComponentInChildren<Text>().text = text;
        messageBox.SetActive(true);
    }
}
