/*
 * In-game HUD, reached through a static instance set in Awake. It reacts to classroom events: when
 * a student starts misbehaving it freezes game time and shows a three-choice question timed by a
 * TimeBar, and when a student fails it hides itself and the classroom and loads the minigame scene
 * additively. Presses and releases of the misbehave button drive Classroom.DoMonkey and DoSilent
 * through a short debounce window. When aiming is on, a release also shoots a projectile whose
 * landing shows a pooled flying score. It also wraps question text into lines and refreshes the
 * score display.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using System.Text;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GameHud : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null once this HUD is destroyed.
    /// </summary>
    private static GameHud _instance = null;
    public static GameHud Instance { get { return _instance; } }

    [Header("Tutorial")]
    public TutorialPanel tutorialPanel;
    public Text _fraudText;

    [Header("Pause Game")]
    public Button _pauseButton;
    public GameObject _pausePanelObj;

    [Header("Lose Classroom")]
    public GameObject _losePanelObj;

    [Header("Question Panel")]
	public GameObject _questionPanelObj;
    public Text _questionContext;
    public Text _questionContextEN;
	public Button[] _selButtons;

    public TimeBar _timeBar;

    /// <summary>
    /// Seconds left in the debounce window opened by an accepted press. It counts down in Update
    /// and stops at zero.
    /// </summary>
    private float _monkeyTimer;

    public EventTrigger _monkeyEventTrigger;

    /// <summary>
    /// Seconds allowed to answer a question, passed to the TimeBar.
    /// </summary>
    public int _answerTime = 8;

    public Image[] questionSlots;
    public Color defaultColor;
    public Color trueColor;
    public Color falseColor;
    public GameObject trueGO;
    public GameObject falseGO;
    public GameObject preventGO;
    public GameObject quesGO;

    [Header("Current Score")]
	public Text _scoreText;
    public Text _earnedScoreText;

    public Animator scoreTextAnimator;

    private Vector2 aimDefaultPosition;
    public RectTransform myTransform;
    public RectTransform aimTransform;
    public GameObject projectilePrefab;
    public GameObject flyingScorePrefab;
    public Transform scoresParent;
    /// <summary>
    /// Fixed pool of three labels, reused in turn by _ProjectileDone.
    /// </summary>
    private FlyingScore[] scores;
    private int scoreIndex;

    /// <summary>
    /// Correct choice number, 1-based to match the values the buttons send.
    /// </summary>
    int _questionAnswer;

    private bool doesAiming = false;

    private int lastScore;

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    // Use this for initialization
    void Start () {
        // Subscribes in Start, so Classroom.Instance must already exist by then.
        Classroom.Instance.ClassroomEvent += Classroom_StudentEvent;

        _questionPanelObj.transform.Find("AnimObject/false").gameObject.SetActive(false);
        _questionPanelObj.transform.Find("AnimObject/true").gameObject.SetActive(false);

        _earnedScoreText.text = string.Empty;

		for(int i = 0 ; i < _selButtons.Length ; ++i)
		{
			Button b = _selButtons[i];
			// Copied into a per-iteration local so each lambda captures its own value; button 0
			// answers 1, button 2 answers 3.
			int selAnswer = i+1;
			b.onClick.AddListener(() => { AnswerQuestion(selAnswer); } );
		}

        _pauseButton.onClick.AddListener(ShowPausePanel);

        // The tutorial is marked complete only when the question tutorial is seen (TutorialSeen).
        if (GamePlayerPrefs.Instance.IsTutorialCompleted())
            tutorialPanel.Deactivate();
        else
            ShowTutorial();
        
        // Makes the fraud text invisible at once; it only becomes visible on TeacherFraud.
        _fraudText.DOFade(0, 0);

        aimDefaultPosition = aimTransform.anchoredPosition;
        aimTransform.gameObject.SetActive(false);

        // The labels are created up front and hidden. scoreIndex starts at 0 and is advanced
        // before use, so the first shot uses slot 1.
        scores = new FlyingScore[3];
        for(int i = 0; i < scores.Length; i ++)
        {
            scores[i] = Instantiate(flyingScorePrefab, scoresParent).GetComponent<FlyingScore>();
            scores[i].name = "FlyingScore " + i;
            scores[i].Deactivate();
        }
    }

    public void ShowTutorial()
    {
        tutorialPanel.Activate();
    }

    private void Classroom_StudentEvent(ClassroomEvents eventType, object eventData)
    {
        if (eventType == ClassroomEvents.StudentIsMonkeying)
        {
            // Input on the misbehave button stays off until ShowQuestionPanel turns it back on.
            this._monkeyEventTrigger.enabled = false;

            // Invoke counts scaled time, so the panel appears after half a second of game time.
            Invoke("ShowQuestionPanel", 0.5f);
            return;
        }

        // Runs only while a student is misbehaving. The text becomes opaque at (-75, 300), rises
        // to y 330 over 0.5s, then fades out over the next 0.5s.
        if (eventType == ClassroomEvents.TeacherFraud && Classroom.Instance.IsMonkeying)
        {
            _fraudText.DOFade(1, 0);
            _fraudText.rectTransform.anchoredPosition = new Vector2(-75, 300);
            _fraudText.rectTransform.DOAnchorPosY(330, 0.5f).SetEase(Ease.InSine);
            _fraudText.DOFade(0, 0.5f).SetDelay(0.5f);
        }

        if (eventType == ClassroomEvents.StudentFailed)
        {
            UnityAction loseAction = () =>
            {
                _questionPanelObj.SetActive(false);
                LoadMinigame();
            };
            Invoke(loseAction.Method.Name, 1);
        }
    }

    void LoadMinigame()
    {
        // The HUD and the classroom are hidden, not destroyed, before the minigame scene is added
        // on top.
        gameObject.SetActive(false);
        Classroom.Instance.gameObject.SetActive(false);

        Application.LoadLevelAdditive("Minigame");
    }

    public void MinigameDone()
    {
        _losePanelObj.SetActive(true);
    }

    private void Update()
    {
        // Counts down only while non-zero and clamps at zero. It uses scaled time, so the window
        // freezes while Time.timeScale is 0.
        if (_monkeyTimer != 0)
        {
            _monkeyTimer -= Time.deltaTime;
            if (_monkeyTimer < 0)
                _monkeyTimer = 0;
        }
    }

    public void MonkeyButtonDown(BaseEventData eventData)
    {
        tutorialPanel.Deactivate();
        // A press within the debounce window is ignored, but the tutorial panel is still
        // dismissed.
        if (_monkeyTimer > 0)
            return;

        // An accepted press cancels the silence left pending by a quick release.
        CancelInvoke("SilentBoys");
        Classroom.Instance.DoMonkey();

        // Opens the window that later presses and MonkeyButtonUp check.
        _monkeyTimer = 0.15f;

        if(doesAiming)
        {
            // The aim marker goes back to its rest position on every accepted press.
            aimTransform.anchoredPosition = aimDefaultPosition;
            aimTransform.gameObject.SetActive(true);
        }
    }

    public void MonkeyButtonUp(BaseEventData eventData)
    {
        // While the question panel is up, a release neither silences nor shoots.
        if (_questionPanelObj.activeInHierarchy)
            return;

        // A release inside the 0.15s window delays silencing until the window ends, so misbehaving
        // lasts at least that long; no projectile is shot in that case. The window is cleared, so
        // the next press is taken at once.
        if (_monkeyTimer > 0)
        {
            Invoke("SilentBoys", _monkeyTimer);
            _monkeyTimer = 0;
            return;
        }

        SilentBoys();

        if(doesAiming)
        {
            aimTransform.gameObject.SetActive(false);
            ShootProjectile();
        }
    }

    private void ShootProjectile()
    {
        // Aim position as a fraction of the HUD rect's xMax and yMax. MonkeyButtonMove clamps it,
        // so each fraction lies between -1 and 1.
        float xPerc = aimTransform.anchoredPosition.x / myTransform.rect.xMax;
        float yPerc = aimTransform.anchoredPosition.y / myTransform.rect.yMax;

        // Maps the fractions onto the orthographic view around the camera. For example, xPerc 0.5
        // with size 5 and aspect 2 gives x = 5 plus the camera's x.
        float x = (xPerc * Camera.main.orthographicSize * Camera.main.aspect) + Camera.main.transform.position.x;
        float y = (yPerc * Camera.main.orthographicSize) + Camera.main.transform.position.y;

        // The projectile always starts at (1, -3) and flies to z 5 in 0.3s. Over the same time it
        // shrinks from scale 10 to 2, and its UI position is kept for the score label.
        Projectile projectile = Instantiate(projectilePrefab, new Vector3(1, - 3, 0), Quaternion.identity).GetComponent<Projectile>();

        projectile.MoveTo(new Vector3(1, -3, 0), new Vector3(x, y, 5), 0.3f);
        projectile.ScaleTo(new Vector3(10, 10, 1), new Vector3(2, 2, 2), 0.3f);
        projectile.UIPos = aimTransform.anchoredPosition;

        // Called by Projectile once its move finishes.
        projectile.OnDone = _ProjectileDone;
    }

    private void _ProjectileDone(Projectile obj)
    {
        // Advances before use and wraps at the pool size, so successive hits use slots 1, 2, 0, 1.
        // Each hit shows a fixed +10.
        scoreIndex++;

        if(scoreIndex >= scores.Length)
        {
            scoreIndex = 0;
        }

        scores[scoreIndex].Activate(10, obj.UIPos);
    }

    public void MonkeyButtonMove(BaseEventData eventData)
    {
        PointerEventData pointerData = (PointerEventData)eventData;
        
        aimTransform.Translate(pointerData.delta * 2);

        Vector2 pos = aimTransform.anchoredPosition + pointerData.delta * 2;
        // Keeps the marker within plus or minus the HUD rect's xMax and yMax, the range
        // ShootProjectile maps to the camera.
        pos.x = Mathf.Clamp(pos.x, -myTransform.rect.xMax, myTransform.rect.xMax);
        pos.y = Mathf.Clamp(pos.y, -myTransform.rect.yMax, myTransform.rect.yMax);

        aimTransform.anchoredPosition = pos;
    }

    private void SilentBoys()
    {
        Classroom.Instance.DoSilent();
    }

    void ShowQuestionPanel()
    {
		// Pauses scaled time. The TimeBar uses unscaled time and the zoom tween uses
		// SetUpdate(true), so both still run.
		Time.timeScale = 0;
        _questionPanelObj.SetActive(true);

        preventGO.SetActive(false);
        quesGO.SetActive(true);
        falseGO.SetActive(false);
        trueGO.SetActive(false);

        // Button i shows selections[i], so each question needs at least as many selections as
        // there are buttons.
        Question q = Classroom.Instance.LessonQuestion.GetQuestions();
        for(int i = 0 ; i < _selButtons.Length ; ++i)
		{
			_selButtons[i].transform.FindChild("Text").GetComponent<Text>().text = q.selections[i];
		}

		_questionAnswer = q.answer;

        if (q.IsInPersian)
        {
            _questionContext.text = q.context;

            // When IsInPersian is set, the text is wrapped at 30 characters per line. Other text
            // goes unwrapped to the English field.
            _questionContext.text = BreakIntoLines(_questionContext.text, 30);

            _questionContextEN.text = string.Empty;
        }
        else
        {
            _questionContext.text = string.Empty;
            _questionContextEN.text = q.context;
        }

        RectTransform anim = _questionPanelObj.transform.FindChild("AnimObject") as RectTransform;
        anim.localScale = new Vector3(0.3f, 0.3f, 1);
        anim.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);

        // Until the tutorial is complete, the timer waits for TutorialSeen. Otherwise it starts
        // now, after a 0.5s wait inside the bar.
        if (!GamePlayerPrefs.Instance.IsTutorialCompleted())
        {
            anim.FindChild("Tutorial Panel").gameObject.SetActive(true);
        }
        else
            StartTime();

        this._monkeyEventTrigger.enabled = true;

        for(int i = 0; i < questionSlots.Length; i ++)
        {
            questionSlots[i].color = defaultColor;
        }
    }

    private void StartTime()
    {
        _timeBar.DoStart(_answerTime, 0.5f, _DidntAnswer);
    }

    void _DidntAnswer()
    {
        // -1 marks a timeout; in AnswerQuestion it skips the slot blink and moves the mark level
        // with the time bar.
        AnswerQuestion(-1);
    }

    public void TutorialSeen()
    {
        _questionPanelObj.transform.FindChild("AnimObject/Tutorial Panel").gameObject.SetActive(false);
        GamePlayerPrefs.Instance.CompleteTutorial();

        StartTime();
    }
	
	void AnswerQuestion(int sel)
	{
        // Kills DOTween tweens that target the time bar component; the bar's own countdown stops
        // only through Pause or by reaching its end.
        _timeBar.DOKill();

		bool correct = sel == _questionAnswer;
		Classroom.Instance.AnswerQuestion(correct);

        // The true or false mark is lined up with the chosen slot, or with the time bar on a
        // timeout.
        RectTransform mark = (RectTransform) (!correct ? falseGO.transform : trueGO.transform);

        if (sel != -1)
        {
            // sel is 1-based, so choice 2 blinks questionSlots[1].
            StartCoroutine(_Blink(questionSlots[sel - 1], !correct ? falseColor : trueColor));

            mark.anchoredPosition = new Vector2(mark.anchoredPosition.x, questionSlots[sel - 1].rectTransform.anchoredPosition.y);
            _timeBar.Pause();
        }
        else
        {
            mark.anchoredPosition = new Vector2(mark.anchoredPosition.x, _timeBar.myTransform.anchoredPosition.y);
        }

        preventGO.SetActive(true);
        quesGO.SetActive(false);
        falseGO.SetActive(!correct);
        trueGO.SetActive(correct);

        // Game time resumes as soon as an answer or timeout arrives, so the Invoke below runs on
        // normal scaled time.
        Time.timeScale = 1;

		// A correct answer shows the reward, fades it out over 0.5s after a 1.5s delay, and closes
		// the panel after 1.2s through ShoothsDone. A wrong answer does not close the panel here.
		if (correct)
		{
            _earnedScoreText.text = "+" + Classroom.Instance.LessonQuestion.AnswerReward.ToString();

            _earnedScoreText.DOFade(1, 0);
            _earnedScoreText.DOFade(0, 0.5f).SetDelay(1.5f);
            Invoke("ShoothsDone", 1.2f);
		}
	}

    /// <summary>
    /// Alternates between the answer colour and white: four 0.075s colour phases and three 0.05s
    /// white phases, 0.45s in all, ending on the answer colour.
    /// </summary>
    private IEnumerator _Blink(Image slot, Color color)
    {
        float colorTime = 0.075f;
        float whiteTime = 0.05f;
        
        
        slot.color = color;
        yield return new WaitForSeconds(colorTime);

        slot.color = Color.white;
        yield return new WaitForSeconds(whiteTime);

        slot.color = color;
        yield return new WaitForSeconds(colorTime);

        slot.color = Color.white;
        yield return new WaitForSeconds(whiteTime);

        slot.color = color;
        yield return new WaitForSeconds(colorTime);

        slot.color = Color.white;
        yield return new WaitForSeconds(whiteTime);

        slot.color = color;
        yield return new WaitForSeconds(colorTime);
    }

	private void ShowPausePanel()
	{
        _pausePanelObj.SetActive(true);
	}

    /// <summary>
    /// Overload that throws away the line count.
    /// </summary>
    public static string BreakIntoLines(string text, int lineLength)
    {
        int linesCount = 0;
        return BreakIntoLines(text, lineLength, out linesCount);
    }

    /// <summary>
    /// Wraps each input line separately and drops empty ones. Each cut looks for the first space at
    /// or after Length - lineLength, moves everything from that space on into a piece, and repeats
    /// on the part before it. For example, 'aaaa bbbb cc' with length 6 yields 'cc', 'bbbb',
    /// 'aaaa'. linesCount counts the pieces.
    /// </summary>
    public static string BreakIntoLines(string text, int lineLength, out int linesCount)
    {
        string restOfText = text;

        StringBuilder sb = new StringBuilder();
        string[] lines = restOfText.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        linesCount = 0;
        for(int i = 0; i < lines.Length; i ++)
        {
            restOfText = lines[i];

            List<string> pieces = new List<string>();
            while (true)
            {
                if (restOfText.Length <= lineLength)
                {
                    pieces.Add(restOfText.Trim());
                    break;
                }

                int spaceIndex = -1;
                spaceIndex = restOfText.IndexOf(" ", restOfText.Length - lineLength);

                // With no space in range, the remainder is kept whole as one over-long line.
                if (spaceIndex == -1)
                {
                    pieces.Add(restOfText.Trim());
                    break;
                }

                pieces.Add(restOfText.Substring(spaceIndex).Trim());

                restOfText = restOfText.Substring(0, spaceIndex).Trim();
            }

            // Pieces are written in the order they were cut, the end of the text first.
            for (int j = 0; j < pieces.Count; j++)
            {
                sb.AppendLine(pieces[j]);
                linesCount++;
            }
        }

        return sb.ToString();
    }

    public void Score()
    {
        // N0 adds group separators following the current culture.
        _scoreText.text = Classroom.Instance.Score.ToString("N0");
        scoreTextAnimator.SetTrigger("score");
    }

    private void ShoothsDone()
    {
        _questionPanelObj.SetActive(false);
    }
}
