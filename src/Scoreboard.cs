/*
 * Score display. Setting Score updates its text at once. The private EarnedValue setter adds to a
 * running total shown as '+N', which Update clears once a second passes with no further addition.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scoreboard : MonoBehaviour
{
    public Text myText;
    public Text earnedText;

    private float earnedTime;

    private int score;
    public int Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;

            myText.text = score.ToString();
        }
    }

	// Use this for initialization
	void Start ()
    {
        earnedText.text = string.Empty;
	}

    private int earnedValue;

    private int EarnedValue
    {
        get { return earnedValue; }
        set
        {
            // Adds rather than assigns, so setting 5 and then 10 within one second shows +15.
            earnedValue += value;

            earnedText.text = "+" + earnedValue.ToString();
            earnedTime = Time.time + 1;
        }
    }

	// Update is called once per frame
	void Update () {
		if(Time.time >= earnedTime)
        {
            earnedValue = 0;
            earnedText.text = string.Empty;
        }
	}
}
