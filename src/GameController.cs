/*
 * Runs the terminal-style game: at start it collects the channel screens under tvSet, prints the
 * help lines, and then carries out each parsed command that TextInput passes to DoAction. Channel
 * commands find a TVController by id and log the status string it returns in a rolling log shown
 * in displayText. Each intercept starts an endless tracing cycle for that channel, which the
 * player has to answer with block. Shutdown wins only if every channel has shown the message;
 * losing and replay both reload scene 0, which rebuilds all state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
	public Text displayText;

	public GameObject tvSet;

	public Texture staticSprite;
	public Texture messageSprite;

    /// <summary>
    /// Rolling log; LogStringWithReturn keeps it at no more than 16 entries.
    /// </summary>
    private List<string> actionLog = new List<string>();
    private List<TVController> tvs = new List<TVController>();

	void Awake ()
	{
		
	}

    void Start()
    {
        foreach(TVController tv in tvSet.GetComponentsInChildren<TVController>())
        {
            this.tvs.Add(tv);
        }
        foreach(string s in Constants.help) 
        {
            this.LogStringWithReturn(s);
        }
        DisplayLoggedText();
    }

	public void DisplayLoggedText()
	{
		string logAsText = string.Join ("\n", actionLog.ToArray ());
		displayText.text = logAsText;
	}

	public void DoAction (string[] separatedInputWords)
	{
        string command = separatedInputWords [0];

        TVController tv = null;
        // A second word is treated as a channel id for every command but help, so an unmatched id
        // aborts even quit or shutdown.
        if (separatedInputWords.Length > 1) 
        {
            if(!command.Equals(Constants.CMD_HELP))
            {
                string inputtedTvId = separatedInputWords [1];
                // There is no break, so if two channels share a random id, the last match in tvs
                // wins.
                foreach(TVController t in this.tvs)
                {
                    if(inputtedTvId.Equals(t.TvId))
                    {
                        tv = t;
                    }
                }
                if(tv==null)
                {
                    this.LogStringWithReturn("<color=red>channel not found</color>");
                    return;
                }
            }
        }

        // These three commands need a channel; with no second word, tv is still null here.
        if (tv == null && (command == Constants.CMD_INTERCEPT || command == Constants.CMD_MESSAGE || command == Constants.CMD_BLOCK_TRACKING))
        {
            this.LogStringWithReturn("<color=red>channel not found</color>");
            return;
        }

		switch (command) 
        {
		case Constants.CMD_HELP:
            foreach(string s in Constants.help) 
            {
                this.LogStringWithReturn(s);
            }
            break;
		case Constants.CMD_QUIT:
			Application.Quit ();
			break;
		case Constants.CMD_INTERCEPT:
            this.LogStringWithReturn(tv.Intercept(this.staticSprite));
            // Each intercept starts a new Tracing coroutine, even on a channel that is already
            // intercepted, so cycles for one channel can overlap.
            StartCoroutine(Tracing(tv));
			break;
		case Constants.CMD_MESSAGE:
            this.LogStringWithReturn(tv.ShowMessage(this.messageSprite));
			break;
		case Constants.CMD_BLOCK_TRACKING:
			this.LogStringWithReturn(tv.BlockTracking());
			break;
		case Constants.CMD_SHUTDOWN:
			Shutdown();
			break;
		case Constants.CMD_REPLAY:
			RestartGame();
			break;
		default:
			break;
		}
        
	}

    public void LogStringWithReturn(string stringToAdd)
    {
        // Trims before adding: with 16 entries one is dropped to leave 15, then the add makes 16
        // again. Each entry ends in a newline and Join adds another, so entries appear with a
        // blank line between them.
        while (actionLog.Count > 15) {
            actionLog.RemoveAt (0);
        }
        actionLog.Add (stringToAdd + "\n");
        DisplayLoggedText ();
    }

    // Update is called once per frame
	void Update ()
	{
	
	}

    IEnumerator Tracing(TVController tv)
    {
        // Repeats every 40 seconds: 30 quiet seconds, then a 10 second window in which block must
        // be run on this channel. A successful block is used up by resetting BlockedTracing, so
        // each window needs its own block.
        while(true) {
            yield return new WaitForSeconds(30);
            this.LogStringWithReturn("<color=red>BEING TRACKED IN CHANNEL " + tv.TvId + "! 10 SECONDS REMAINING</color>");
            tv.BeingTraced = true;
            yield return new WaitForSeconds(10);
            if(!tv.BlockedTracing)
            {
                LoseGame("<color=red>WE FOUND YOU; GOODBYE :D</color>");
            }
            else
            {
                tv.BlockedTracing = false;
            }
        }
    }

    private void LoseGame(string message)
    {
        this.LogStringWithReturn(message);
        // The delay leaves the message readable before the reload. Invoke calls the method by
        // name, so renaming RestartGame breaks this.
        this.Invoke("RestartGame", 3f);
    }

    private void RestartGame()
    {
        SceneManager.LoadScene(0);
    }

    private void Shutdown()
    {
        bool allMessagesShown = true;
        foreach(TVController tv in tvs)
        {
            // With no channels this stays true, and shutdown wins.
            allMessagesShown = allMessagesShown && tv.MessageShown;
        }
        if (allMessagesShown)
        {
            WinGame();
        }
        else
        {
            LoseGame("<color=red>Message not shown in all channels; SHUTTING DOWN SELF</color>");
        }
    }

    private void WinGame()
    {
        // Stops the tracing cycles so a trace cannot lose the game after a win.
        StopAllCoroutines();
        this.LogStringWithReturn("Congratulations. Our agenda succeeded. When you come back, we have more work to you (use replay)");
    }
}
