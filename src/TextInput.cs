/*
 * Reads a line from the input field when Enter is pressed, lowercases it, echoes it to the log,
 * and passes the space-split words to GameController.DoAction if the first word is a known
 * command. Afterwards it refocuses and clears the field.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextInput : MonoBehaviour
{
	public InputField inputField;
	private GameController controller;

	// Use this for initialization
	void Awake ()
	{
		controller = GetComponent<GameController>();
		// onEndEdit also fires when focus leaves the field; the key check means only Enter submits
		// the line.
		inputField.onEndEdit.AddListener(delegate(string userInput) { if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) AcceptStringInput(userInput); });
	}

	void Start ()
	{
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(inputField.gameObject, null);
		inputField.Select();
		inputField.ActivateInputField();
	}

	private void AcceptStringInput (string userInput)
	{
		bool isCommand = false;
		userInput = userInput.ToLower();
		controller.LogStringWithReturn ("> " + userInput);

		char[] delimiterCharacters = { ' ' };
		// Splitting on single spaces turns repeated spaces into empty words, so an empty second
		// word is looked up as a channel id.
		string[] separatedInputWords = userInput.Split (delimiterCharacters);
        for(int i=0; i<Constants.commands.Length; i++)
        {
            if(Constants.commands[i] == separatedInputWords[0])
            {
                controller.DoAction (separatedInputWords);
				isCommand = true;
            }
            if(isCommand)
            {
                break;
            }
        }
		if(!isCommand)
		{
			controller.LogStringWithReturn ("<color=red>unknown command</color>");
		}
		InputComplete ();
	}

	private void InputComplete()
	{
		controller.DisplayLoggedText ();
		inputField.ActivateInputField ();
		inputField.text = null;
	}
}
