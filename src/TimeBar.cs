/*
 * Countdown bar whose image fill drops from 1 to 0 over a set duration after an initial wait, then
 * calls the given callback once. Pause stops it without calling back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TimeBar : MonoBehaviour {

    public Image image;
    public RectTransform myTransform;

    private float time;
    private float duration;

    private bool alive;

    private Action OnEnd;

    public void DoStart(float time, float wait, Action OnEnd)
    {
        this.OnEnd = OnEnd;
        // The negative start makes the wait: with wait 0.5 and time 8, t stays negative for the
        // first 0.5s, then the fill empties over the next 8s.
        this.time = -wait;
        this.duration = time;

        this.image.fillAmount = 1;

        alive = true;
    }

    public void Pause()
    {
        this.alive = false;
    }

	// Update is called once per frame
	void Update () {
		if(alive)
        {
            // Adds unscaled time, so the bar keeps draining while Time.timeScale is 0.
            time += Time.unscaledDeltaTime;
            float t = time / duration;

            if (t >= 1)
            {
                alive = false;
                image.fillAmount = 0;

                if(OnEnd != null)
                {
                    OnEnd();
                }
            }
            else
            {
                image.fillAmount = 1 - t;
            }
        }
	}
}
