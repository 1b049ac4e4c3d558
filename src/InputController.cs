/*
 * Moves keyboard focus on each Tab press, checked every frame: from the id field to the key field,
 * from the key field to the enter button, and from anywhere else back to the id field.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputController : MonoBehaviour
{
    public InputField idInput;
    public InputField keyInput;
    public Button enterButton;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (idInput.isFocused)
            {
                keyInput.Select();
            }
            else if (keyInput.isFocused)
            {
                enterButton.Select();
            }
            else
            {
                idInput.Select();
            }
        }
    }
}
