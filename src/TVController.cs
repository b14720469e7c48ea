/*
 * Drives one channel screen: it picks a random id, shows the normal feed, and changes state as
 * GameController calls Intercept, ShowMessage and BlockTracking. Intercept swaps the texture and
 * starts a five second Stabilize coroutine. Once the channel is stabilized, Update counts down the
 * remaining connection time and returns the channel to normal when it runs out. ShowMessage works
 * only in the stabilized state, and the message state stops the countdown. GameController's
 * Tracing coroutine sets and reads the tracing flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TVController : MonoBehaviour
{
    private GameController controller;

    public Texture normalTransmission;
    public RawImage tvScreen;
    public Text tvNumber;
    public Text tvCounter;

    private string tvId;
    private float countdown;
    private string tvState = Constants.STATE_NORMAL;

    private bool messageShown = false;
    private bool stabilized = false;
    private bool blockedTracing = false;
    private bool beingTraced = false;

    private bool shownLosingConnection = false;

    public string TvId { get => tvId; set => tvId = value; }
    public string TvState { get => tvState; set => tvState = value; }
    public bool MessageShown { get => messageShown; set => messageShown = value; }
    public bool Stabilized { get => stabilized; set => stabilized = value; }
    public bool BlockedTracing { get => blockedTracing; set => blockedTracing = value; }
    public bool BeingTraced { get => beingTraced; set => beingTraced = value; }

    // Use this for initialization
    void Start()
    {
        // Needs a scene object named GameController that carries that component.
        this.controller = GameObject.Find("GameController").GetComponent<GameController>();
        // Ids are not checked for uniqueness across channels.
        this.tvId = ((int)Random.Range(100f, 500f)).ToString();
        tvScreen.texture = normalTransmission;
        tvNumber.text = this.tvId;
    }

    // Update is called once per frame
    void Update()
    {
        if(this.tvState.Equals(Constants.STATE_STABILIZED))
        {
            countdown -= Time.deltaTime;
            // In the last five seconds the counter shows whole seconds rounded up, e.g. countdown
            // 4.3 shows 5 and 0.2 shows 1; the warning is logged once per stabilized period.
            if (countdown < 5f) {
                if(!shownLosingConnection) {
                    this.controller.LogStringWithReturn("Losing connection to " + this.tvId);
                    shownLosingConnection = true;
                }
                this.tvCounter.text = ((int)(countdown)+1).ToString();
            } else {
                this.tvCounter.text = string.Empty;
            }
            if (countdown <= 0f)
            {
                tvState = Constants.STATE_NORMAL;
                tvScreen.texture = normalTransmission;
                shownLosingConnection = false;
                this.controller.LogStringWithReturn("Connection lost to " + this.tvId);
            }
        }
        else
        {
            this.tvCounter.text = string.Empty;
        }
    }

    public string Intercept(Texture newTransmission)
    {
        tvScreen.texture = newTransmission;        
        // The countdown only runs in the stabilized state, so after the 5 second wait the channel
        // stays stable for 15 seconds.
        this.countdown = 15f;
        tvState = Constants.STATE_INTERCEPTED;
        // Intercept works from any state, including message; each call resets the countdown and
        // starts another Stabilize.
        StartCoroutine(Stabilize());
        return "Stabilizing connection " + this.tvId;
    }

    public string ShowMessage(Texture newTransmission)
    {
        if(tvState.Equals(Constants.STATE_STABILIZED))
        {
            tvScreen.texture = newTransmission;
            tvState = Constants.STATE_MESSAGE;
            // messageShown stays true after this, and that flag is what Shutdown checks.
            messageShown = true;
            return "message shown in " + tvId;
        }
        else if(tvState.Equals(Constants.STATE_INTERCEPTED))
        {
            return "connection not stabilized to " + tvId;
        }
        return "channel not intercepted";
    }

    public string BlockTracking() 
    {
        string result;
        // Succeeds only during the warning window, after Tracing has set beingTraced.
        if(beingTraced) 
        {
            beingTraced = false;
            blockedTracing = true;
            result = "executed tracking blocking in " + this.tvId;
        } else {
            result = "error: channel " + tvId + " is not being tracked";
        }
        return result;
    }

    IEnumerator Stabilize()
    {
        yield return new WaitForSeconds(5);
        tvState = Constants.STATE_STABILIZED;
        this.controller.LogStringWithReturn("Connection " + this.tvId +" stabilized");
    }
}
