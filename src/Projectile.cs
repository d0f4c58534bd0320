/*
 * Moves and scales its transform by linear interpolation in Update. Each animation has its own
 * timer and duration, so the two can run together. MoveTo and ScaleTo start them. When the move
 * ends, the position snaps to the target and OnDone is called once with this projectile. UIPos
 * only carries a HUD position for the caller.
 */
using UnityEngine;
using System;

public class Projectile : MonoBehaviour {

    public Transform myTransform;

	private bool isMoving;
    private bool isScaling;

    private float timeM;
    private float durationM;

    private float timeS;
    private float durationS;

    private Vector3 startPos;
    private Vector3 targetPos;

    private Vector3 startScale;
    private Vector3 targetScale;

    public Action<Projectile> OnDone;

    private Vector2 uiPos;
    public Vector2 UIPos
    {
        get { return uiPos; }
        set { uiPos = value; }
    }

	public void MoveTo (Vector3 targetPos, float duration = 1)
    {
        // Starts from the current local position.
        MoveTo(myTransform.localPosition, targetPos, duration);
	}

    public void MoveTo(Vector3 startPos, Vector3 targetPos, float duration = 1)
    {
        this.startPos = startPos;
        this.targetPos = targetPos;
        this.durationM = duration;
        // Resetting the elapsed time means a new MoveTo replaces one already running.
        this.timeM = 0;

        this.isMoving = true;
    }

    public void ScaleTo(Vector3 startScale, Vector3 targetScale, float duration)
    {
        this.startScale = startScale;
        this.targetScale = targetScale;
        this.durationS = duration;
        this.timeS = 0;

        this.isScaling = true;
    }
	
	private void Update ()
    {
		if(isMoving)
        {
            timeM += Time.deltaTime;
            // Fraction of the move done; 0.15s into a 0.3s move, t is 0.5 and the projectile is
            // halfway.
            float t = timeM / durationM;

            if (t >= 1)
            {
                myTransform.localPosition = targetPos;
                isMoving = false;

                if(OnDone != null)
                {
                    OnDone(this);
                }
            }
            else
            {
                myTransform.localPosition = Vector3.Lerp(startPos, targetPos, t);
            }
        }

        if(isScaling)
        {
            timeS += Time.deltaTime;
            // Scaling ends on its own and calls no callback.
            float t = timeS / durationS;

            if (t >= 1)
            {
                myTransform.localScale = targetScale;
                isScaling = false;
            }
            else
            {
                myTransform.localScale = Vector3.Lerp(startScale, targetScale, t);
            }
        }
	}
}
