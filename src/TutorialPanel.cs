/*
 * Tutorial overlay made of frames. FrameIndex shows only the matching frame, and Activate resets
 * to the first frame and shows the panel. Each touch either sets the 'turn' trigger or, on the
 * last frame, hides the panel and raises OnDeactivate.
 */
using UnityEngine;
using System;

public class TutorialPanel : MonoBehaviour {

    public GameObject myGameObject;

    public Animator myAnimator;

    public GameObject[] frames;

    public event Action OnDeactivate;

    private int frameIndex;
    public int FrameIndex
    {
        get { return frameIndex; }
        set
        {
            frameIndex = value;

            for(int i = 0; i < frames.Length; i ++)
            {
                frames[i].SetActive(i == frameIndex);
            }
        }
    }

	public void Activate()
    {
        FrameIndex = 0;
        myGameObject.SetActive(true);
    }

    public void TouchdScreen()
    {
        if(FrameIndex + 1 >= frames.Length)
        {
            Deactivate();
        }
        else
        {
            myAnimator.SetTrigger("turn");
        }
    }

    /// <summary>
    /// The only code here that moves FrameIndex forward; TouchdScreen itself only sets the animator
    /// trigger.
    /// </summary>
    private void ChangeFrame()
    {
        FrameIndex += 1;
    }

    public void Deactivate()
    {
        myGameObject.SetActive(false);

        if (OnDeactivate != null)
            OnDeactivate();
    }
}
