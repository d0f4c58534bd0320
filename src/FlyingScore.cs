/*
 * Floating score label. Activate places it at a UI position, writes the score into its text and
 * shows it, and Update hides it once stayTime seconds of scaled game time have passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyingScore : MonoBehaviour
{
    public GameObject myGameObject;
    public RectTransform myTransform;

    public Text myText;

    public float stayTime;

    private float deactivateTime;

	public void Activate(int score, Vector2 position)
    {
        myTransform.anchoredPosition = position;

        myText.text = string.Format("ﺯﺎﻴﺘﻣﺍ +{0}", score);

        myGameObject.SetActive(true);

        deactivateTime = Time.time + stayTime;
    }

    private void Update ()
    {
		if(Time.time >= deactivateTime)
        {
            Deactivate();
        }
	}

    public void Deactivate()
    {
        myGameObject.SetActive(false);
    }
}
