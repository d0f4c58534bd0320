/*
 * Drives the game through the scene from Scene.Build and text commands run by Program.Execute
 * ("press", "release", "wait" with seconds, "click" with an object path, "menu" with an item
 * label), then checks objects, components, the captured console log and the ClassroomEvents
 * raised. The constructor and Start give every test the same setup: console output goes into a
 * log, preferences are cleared with the tutorial marked done, and each test gets a fresh scene, a
 * seeded random generator and a new event list. Frames advance through Engine.Frame, either
 * directly or in 0.02 s steps until a condition holds. Tests do not run in parallel because the
 * console writer, the preferences store and Time.timeScale are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RTLService;
using TapsellSDK.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, through the example's scene and its typed commands.
public class JobTests
{
    /// <summary>
    /// Path prefix of the question panel's animated child; the selections, question texts and time
    /// bar all sit under it.
    /// </summary>
    const string Panel = "HUD/Question Panel/AnimObject/";
    /// <summary>
    /// Debug.Log and Debug.LogError write to the console in these stubs, so redirecting the console
    /// here lets tests search all log output as text.
    /// </summary>
    readonly StringWriter _log = new StringWriter();
    List<ClassroomEvents> _events;

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test. Clearing
    /// preferences and then marking the tutorial complete keeps the start tutorial out of every
    /// test except the one that clears preferences again.
    /// </summary>
    public JobTests()
    {
        Console.SetOut(_log);
        PlayerPrefs.DeleteAll();
        GamePlayerPrefs.Instance.CompleteTutorial();
        Start(1);
    }

    /// <summary>
    /// Reseeding before the first frame makes a given seed give the same random draws. Replacing
    /// the event list keeps events from an earlier scene out of the count. Tests call this again to
    /// restart.
    /// </summary>
    void Start(int seed)
    {
        Scene.Build();
        UnityEngine.Random.InitState(seed);
        Engine.Frame(0.02f);
        _events = new List<ClassroomEvents>();
        Classroom.Instance.ClassroomEvent += (e, data) => _events.Add(e);
    }

    static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Program.Execute(line);
    }

    static GameObject Find(string path) { return GameObject.Find(path); }
    static Text TextAt(string path) { return Find(path).GetComponent<Text>(); }
    /// <summary>
    /// Vertical anchored position of a marker, used to check which slot the right or wrong marker
    /// is placed beside.
    /// </summary>
    static float Y(GameObject marker) { return ((RectTransform)marker.transform).anchoredPosition.y; }

    /// <summary>
    /// Steps 0.02 s frames until the condition holds or the limit passes, then asserts it. With the
    /// 60 s default that is at most about 3000 frames, and a condition that stays false fails the
    /// test instead of hanging.
    /// </summary>
    static void WaitUntil(Func<bool> condition, float seconds = 60)
    {
        for (float waited = 0; waited < seconds && !condition(); waited += 0.02f)
            Engine.Frame(0.02f);
        Assert.True(condition());
    }

    // Holds the control until the teacher catches the pupil and the question panel shows.
    static Question Caught()
    {
        Run("press");
        WaitUntil(() => Find("HUD/Question Panel") != null);
        string first = TextAt(Panel + "Selection 1/Text").text;
        // Works out which question is shown by matching the first selection's text. Single fails
        // if no question, or more than one, has that first selection, so this needs the panel to
        // show the stored text unchanged.
        return Classroom.Instance.LessonQuestion.QuestionsArray.Single(q => q.selections[0] == first);
    }

    [Fact]
    public void Scene_starts_registered_with_the_fraud_text_hidden_and_three_hidden_popups()
    {
        // Start-up registration is checked through its log line, and the fraud text starts fully
        // transparent.
        Assert.Contains("OneSignal: registered app id YOUR_ONESIGNAL_APP_ID", _log.ToString());
        Assert.Equal(0, TextAt("HUD/Fraud Text").color.a);
        // There are exactly three flying-score popups, numbered 0 to 2, each inactive; a fourth
        // does not exist.
        for (int i = 0; i < 3; i++)
            Assert.False(GameHud.Instance.scoresParent.Find("FlyingScore " + i).gameObject.activeSelf);
        Assert.Null(GameHud.Instance.scoresParent.Find("FlyingScore 3"));
    }

    [Fact]
    public void Tutorial_shows_until_the_first_question_tutorial_is_seen_and_closes_on_the_last_frame_or_a_press()
    {
        // Clearing preferences and restarting brings back the start tutorial that the constructor
        // had suppressed.
        PlayerPrefs.DeleteAll();
        Start(1);
        Assert.NotNull(Find("HUD/Tutorial/Frame 0"));
        // Two clicks move from frame 0 to frame 2, and a third click removes the tutorial.
        Run("click HUD/Tutorial", "click HUD/Tutorial");
        Assert.Null(Find("HUD/Tutorial/Frame 1"));
        Assert.NotNull(Find("HUD/Tutorial/Frame 2"));
        Run("click HUD/Tutorial");
        Assert.Null(Find("HUD/Tutorial"));

        Caught();
        Image bar = Find(Panel + "Time Bar").GetComponent<Image>();
        // While the first question's tutorial panel is open, the time bar stays full and
        // completion is not yet saved. Closing the panel lets the bar drain and saves completion.
        Run("wait 1");
        Assert.Equal(1, bar.fillAmount);
        Assert.False(GamePlayerPrefs.Instance.IsTutorialCompleted());
        Run("click " + Panel + "Tutorial Panel", "wait 1.5");
        Assert.Null(Find(Panel + "Tutorial Panel"));
        Assert.True(bar.fillAmount < 1);
        Assert.True(GamePlayerPrefs.Instance.IsTutorialCompleted());

        // After a restart with completion saved, no tutorial shows. With preferences cleared again
        // it shows, and a single press closes it.
        Start(1);
        Assert.Null(Find("HUD/Tutorial"));
        PlayerPrefs.DeleteAll();
        Start(1);
        Run("press");
        Assert.Null(Find("HUD/Tutorial"));
    }

    [Fact]
    public void Holding_misbehaves_with_the_sound_fading_in_within_the_press_window()
    {
        AudioSource monkey = Find("Sound/Monkey").GetComponent<AudioSource>();
        // A press starts misbehaving, with the monkey sound at volume 0. The volume then rises
        // about 0.1 per 0.1 s: near 0.5 at 0.5 s, and capped at 1 by 1.1 s.
        Run("press");
        Assert.True(Classroom.Instance.IsMonkeying);
        Assert.True(monkey.isPlaying);
        Assert.Equal(0, monkey.volume);
        // A second press while already holding does not restart the fade, since the volume still
        // matches 0.1 s after the first press.
        Run("wait 0.1", "press");
        Assert.InRange(monkey.volume, 0.09f, 0.11f);
        Run("wait 0.4");
        Assert.InRange(monkey.volume, 0.49f, 0.51f);
        Run("wait 0.6", "release");
        Assert.Equal(1, monkey.volume);
        Assert.False(Classroom.Instance.IsMonkeying);
        Assert.False(monkey.isPlaying);

        // After a quick press and release, misbehaving goes on briefly: it is still on after 0.1 s
        // and off by 0.2 s.
        Run("press", "release");
        Assert.True(Classroom.Instance.IsMonkeying);
        Run("wait 0.1");
        Assert.True(Classroom.Instance.IsMonkeying);
        Run("wait 0.1");
        Assert.False(Classroom.Instance.IsMonkeying);

        // A press right after a quick release holds on past the pending silence.
        Run("press", "release", "wait 0.06", "press", "wait 0.2");
        Assert.True(Classroom.Instance.IsMonkeying);
    }

    [Fact]
    public void A_real_turn_while_misbehaving_asks_a_timed_question_with_time_frozen()
    {
        Run("press");
        // Holding until the teacher really turns stops misbehaving, plays the question sound and
        // disables the press trigger. 0.4 s later the panel has still not appeared.
        WaitUntil(() => _events.Contains(ClassroomEvents.StudentIsMonkeying));
        Assert.False(Classroom.Instance.IsMonkeying);
        Assert.True(Find("Sound/Teacher/Question").GetComponent<AudioSource>().isPlaying);
        Assert.False(GameHud.Instance._monkeyEventTrigger.enabled);
        Run("wait 0.4");
        Assert.Null(Find("HUD/Question Panel"));
        Question q = Caught();

        // While the panel shows, game time is stopped and the press trigger is enabled again.
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameHud.Instance._monkeyEventTrigger.enabled);
        // A Persian question goes to the Question text, wrapped by BreakIntoLines at width 30, and
        // leaves Question EN empty. Any other question goes unchanged to Question EN.
        Assert.Equal(q.IsInPersian ? GameHud.BreakIntoLines(q.context, 30) : "", TextAt(Panel + "Question").text);
        Assert.Equal(q.IsInPersian ? "" : q.context, TextAt(Panel + "Question EN").text);
        Assert.Equal(q.selections[2], TextAt(Panel + "Selection 3/Text").text);
        Transform anim = Find("HUD/Question Panel/AnimObject").transform;
        // The panel grows from scale 0.3 to 1 within 0.4 s even though timeScale is 0.
        Assert.Equal(0.3f, anim.localScale.x);
        Image bar = Find(Panel + "Time Bar").GetComponent<Image>();
        Run("wait 0.4");
        Assert.Equal(1, anim.localScale.x);
        Assert.Equal(1, bar.fillAmount);
        // The bar is full at 0.4 s, near 0.5 at 4.5 s and near 0.25 two seconds later. A quarter
        // per 2 s is an eighth per second, so once it starts falling the bar empties in about 8 s.
        Run("wait 4.1");
        Assert.InRange(bar.fillAmount, 0.49f, 0.51f);
        // The larger 0.04 s frames here show that the drain follows elapsed time, not the number
        // of frames.
        for (int frame = 0; frame < 50; frame++)
            Engine.Frame(0.04f);
        Assert.InRange(bar.fillAmount, 0.24f, 0.26f);

        // The teacher asks even without the optional question sound.
        Scene.Build();
        // Detaching the sound takes it off that path in the rebuilt scene before the scene's first
        // frame.
        Find("Sound/Teacher/Question").transform.SetParent(null);
        Engine.Frame(0.02f);
        Caught();
    }

    [Fact]
    public void A_right_answer_scores_twenty_then_the_panel_closes_and_teaching_goes_on()
    {
        Question q = Caught();
        Image bar = Find(Panel + "Time Bar").GetComponent<Image>();
        Image slot = Find(Panel + "Selection " + q.answer).GetComponent<Image>();
        // A right answer restores time and adds 20 to the score. It also triggers the score
        // animator (the stub logs this), shows +20, and places the true marker at the clicked
        // slot's height.
        Run("click " + Panel + "Selection " + q.answer);

        Assert.Equal(1, Time.timeScale);
        Assert.Equal(20, Classroom.Instance.Score);
        // Formatting with N0 keeps the expected text in the current culture's number format.
        Assert.Equal(20.ToString("N0"), TextAt("HUD/Score").text);
        Assert.Contains("Score animator: score", _log.ToString());
        Assert.Equal("+20", TextAt("HUD/Earned Score").text);
        Assert.True(GameHud.Instance.trueGO.activeSelf);
        Assert.False(GameHud.Instance.falseGO.activeSelf);
        Assert.Equal(slot.rectTransform.anchoredPosition.y, Y(GameHud.Instance.trueGO));
        // After 0.5 s the slot turns trueColor and the bar has not moved since the answer. The
        // panel is gone by 1.3 s and the earned-score text has faded by 2.1 s, after which another
        // catch still works.
        float fill = bar.fillAmount;
        Run("wait 0.5");
        Assert.Equal(GameHud.Instance.trueColor, slot.color);
        Assert.Equal(fill, bar.fillAmount);
        Run("wait 0.8");
        Assert.Null(Find("HUD/Question Panel"));
        Run("wait 0.8");
        Assert.Equal(0, TextAt("HUD/Earned Score").color.a);
        Caught();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void A_wrong_answer_or_a_time_out_fails_and_requests_the_minigame(bool timeOut)
    {
        Question q = Caught();
        // q.answer % 3 + 1 picks a different selection: answer 1 gives 2, 2 gives 3, and 3 gives
        // 1. For a time-out, waiting 9 s outlasts the bar's drain.
        Run(timeOut ? "wait 9" : "click " + Panel + "Selection " + (q.answer % 3 + 1));

        Assert.True(GameHud.Instance.falseGO.activeSelf);
        Assert.False(GameHud.Instance.trueGO.activeSelf);
        // The false marker sits beside the chosen wrong slot, whose zero-based index in
        // questionSlots is q.answer % 3, or beside the time bar on a time-out.
        float expectedY = timeOut ? GameHud.Instance._timeBar.myTransform.anchoredPosition.y : GameHud.Instance.questionSlots[q.answer % 3].rectTransform.anchoredPosition.y;
        Assert.Equal(expectedY, Y(GameHud.Instance.falseGO));
        Assert.True(Find("Sound/Teacher/Punish").GetComponent<AudioSource>().isPlaying);
        Assert.Contains(ClassroomEvents.StudentFailed, _events);
        // 1.1 s after failing, the HUD and classroom are gone, the question panel is inactive and
        // the minigame has been requested additively. Calling MinigameDone then shows the lose
        // panel.
        Run("wait 1.1");
        Assert.Null(Find("HUD"));
        Assert.Null(Find("Classroom"));
        Assert.False(GameHud.Instance._questionPanelObj.activeSelf);
        Assert.Contains("Application: load level \"Minigame\" additively", _log.ToString());
        GameHud.Instance.MinigameDone();
        Assert.True(GameHud.Instance._losePanelObj.activeSelf);
    }

    [Fact]
    public void A_feint_while_misbehaving_raises_the_fraud_text_and_fades_it()
    {
        // Restarts with seeds 0 to 19 until the first event after a press is TeacherFraud. Each
        // try must raise some event within 6 s or WaitUntil fails the test.
        for (int seed = 0; seed < 20 && (_events.Count == 0 || _events[0] != ClassroomEvents.TeacherFraud); seed++)
        {
            Start(seed);
            Run("press");
            WaitUntil(() => _events.Count > 0, 6);
        }
        Assert.Equal(ClassroomEvents.TeacherFraud, _events[0]);
        Text fraud = TextAt("HUD/Fraud Text");
        // The text is fully opaque near y 300 at once, rises to (-75, 330) by 0.54 s, is partly
        // faded around 0.8 s and invisible by 1.1 s.
        Run("wait 0.04");
        Assert.Equal(1, fraud.color.a);
        Assert.InRange(fraud.rectTransform.anchoredPosition.y, 300, 302);
        Run("wait 0.5");
        Assert.Equal(new Vector2(-75, 330), fraud.rectTransform.anchoredPosition);
        Run("wait 0.25");
        Assert.InRange(fraud.color.a, 0.4f, 0.65f);
        Run("wait 0.3");
        Assert.Equal(0, fraud.color.a);
    }

    [Fact]
    public void Pause_button_shows_the_pause_panel()
    {
        Run("click HUD/Pause Button");
        Assert.NotNull(Find("HUD/Pause Panel"));
    }

    [Fact]
    public void Import_keeps_eligible_rows_of_the_named_file_and_Fix_mends_and_reports()
    {
        // Rows are tab separated: question, three selections, an empty field and the answer
        // number. Only the first row qualifies; the others have no tabs, a non-numeric answer or
        // an answer of 4.
        File.WriteAllLines(@"C:\madrese\1.txt", new[] {
            " پایتخت ایران ؟؟؟ است؟\tتهران\tشیراز\tتبریز\t\t1",
            ",,row skipped",
            new string('x', 101),
            "q\ta\tb\tc\t\tone",
            "q\ta\tb\tc\t\t4",
        });
        Run("menu Import");
        // The file is deleted straight after the import, before the asserts, so a failing assert
        // cannot leave it behind.
        File.Delete(@"C:\madrese\1.txt");
        Assert.Contains("found 1 eligible question(s)", _log.ToString());
        Question imported = Classroom.Instance.LessonQuestion.QuestionsArray.Single();
        // The imported context loses its leading space, its run of three ؟ marks becomes ___, and
        // then it passes through RTL.GetText.
        Assert.Equal(RTL.GetText("پایتخت ایران ___ است؟", RTL.NumberFormat.RTLNumber), imported.context);
        Assert.Equal(RTL.GetText("شیراز", RTL.NumberFormat.RTLNumber), imported.selections[1]);
        Assert.Equal(1, imported.answer);

        // Fix trims text and rewrites letter forms as the expected strings show. It logs an error
        // for question 0, whose answer is 0, and reports nothing for question 1.
        Classroom.Instance.LessonQuestion.QuestionsArray = new[] {
            new Question { context = " ؟ﺘ ؟ﻧ ", selections = new[] { " a " }, answer = 0 },
            new Question { context = "b", selections = new string[0], answer = 3 },
        };
        Run("menu Fix");
        Assert.Equal("؟ﺖ ؟ﻥ", Classroom.Instance.LessonQuestion.QuestionsArray[0].context);
        Assert.Equal("a", Classroom.Instance.LessonQuestion.QuestionsArray[0].selections[0]);
        Assert.Contains("Error: Question 0 has no answer", _log.ToString());
        Assert.DoesNotContain("Question 1", _log.ToString());
    }

    [Fact]
    public void Earned_coin_popup_shows_exactly_the_message_asked_and_either_button_closes_it()
    {
        EarnedCoinPopup popup = new GameObject("Popup").AddComponent<EarnedCoinPopup>();
        popup._messageObjsArr = new[] { new GameObject("Money"), new GameObject("Level"), new GameObject("All") };
        popup._thanksMessageObj = new GameObject("Thanks");
        popup._giftIconObj = new GameObject("Gift");
        popup._closeButton = new GameObject("Close").AddComponent<Button>();
        popup._closeButton2 = new GameObject("Close 2").AddComponent<Button>();
        // The popup's fields are filled by hand, and one frame runs before it is used.
        Engine.Frame(0.02f);

        // Level_Opened with true shows only the second message, hides the gift icon and shows the
        // thanks message. Money_Earned with the default argument shows only the first message and
        // reverses the icon and thanks.
        popup.ShowMessage(EarnedCoinPopup.Messages.Level_Opened, true);
        Assert.Equal(new[] { false, true, false }, popup._messageObjsArr.Select(m => m.activeSelf));
        Assert.False(popup._giftIconObj.activeSelf);
        Assert.True(popup._thanksMessageObj.activeSelf);
        popup.ShowMessage(EarnedCoinPopup.Messages.Money_Earned);
        Assert.Equal(new[] { true, false, false }, popup._messageObjsArr.Select(m => m.activeSelf));
        Assert.True(popup._giftIconObj.activeSelf);
        Assert.False(popup._thanksMessageObj.activeSelf);

        popup._closeButton.onClick.Invoke();
        Assert.False(popup.gameObject.activeSelf);
        popup.gameObject.SetActive(true);
        popup._closeButton2.onClick.Invoke();
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void Buying_coins_stays_open_unpaid_and_closes_with_the_event_when_paid()
    {
        GameObject panelObject = new GameObject("Insufficient Coins");
        Transform anim = new GameObject("AnimObject", typeof(RectTransform)).transform;
        anim.SetParent(panelObject.transform);
        InsufficientCoinPanel panel = panelObject.AddComponent<InsufficientCoinPanel>();
        panel._yesButton = new GameObject("Yes").AddComponent<Button>();
        panel._noButton = new GameObject("No").AddComponent<Button>();
        panel._closeButton = new GameObject("Close").AddComponent<Button>();
        string bought = null;
        panel.PurchaseSucceedEvene += productId => bought = productId;
        // The AnimObject child is at scale 0.3 as soon as the component is added, and reaches 1
        // within 0.32 s even with timeScale 0.
        Assert.Equal(0.3f, anim.localScale.x);
        Time.timeScale = 0;
        Run("wait 0.32");
        Assert.Equal(1, anim.localScale.x);

        // While unpaid, Yes keeps the panel open and raises no event. With answersPaidInTest set,
        // Yes closes it and raises PurchaseSucceedEvene with an empty product id. The flag is
        // cleared right after so it does not carry into later steps.
        panel._yesButton.onClick.Invoke();
        Assert.True(panelObject.activeSelf);
        Assert.Null(bought);
        InAppPurchases.Instance.answersPaidInTest = true;
        panel._yesButton.onClick.Invoke();
        InAppPurchases.Instance.answersPaidInTest = false;
        Assert.False(panelObject.activeSelf);
        Assert.Equal("", bought);

        panelObject.SetActive(true);
        panel._noButton.onClick.Invoke();
        Assert.False(panelObject.activeSelf);
        panelObject.SetActive(true);
        panel._closeButton.onClick.Invoke();
        Assert.False(panelObject.activeSelf);
    }

    [Fact]
    public void Scoreboard_shows_its_score()
    {
        Scoreboard board = new GameObject("Scoreboard").AddComponent<Scoreboard>();
        board.myText = board.gameObject.AddComponent<Text>();
        // Setting Score writes the text at once, without running a frame.
        board.Score = 42;
        Assert.Equal("42", board.myText.text);
    }

    [Fact]
    public void Projectile_moves_and_scales_over_its_durations_and_a_flying_score_shows_and_hides()
    {
        Projectile projectile = new GameObject("Projectile").AddComponent<Projectile>();
        projectile.myTransform = projectile.transform;
        int done = 0;
        projectile.OnDone = p => done++;
        // Moving from 0 to 10 over 0.3 s gives 5 at 0.15 s. Scaling from 10 to 2 over 0.6 s gives
        // 10 - 8 * 0.25 = 8 at 0.15 s.
        projectile.MoveTo(new Vector3(0, 0, 0), new Vector3(10, 0, 0), 0.3f);
        projectile.ScaleTo(new Vector3(10, 10, 1), new Vector3(2, 2, 2), 0.6f);
        Engine.Frame(0.15f);
        Assert.Equal(5, projectile.transform.localPosition.x, 3);
        Assert.Equal(8, projectile.transform.localScale.x, 3);
        Engine.Frame(0.15f);
        Engine.Frame(0.15f);
        Assert.Equal(new Vector3(10, 0, 0), projectile.transform.localPosition);
        // OnDone has fired once, after the move ended at 0.3 s, while the scale runs on until 0.6
        // s.
        Assert.Equal(1, done);
        Engine.Frame(0.15f);
        Assert.Equal(new Vector3(2, 2, 2), projectile.transform.localScale);

        // From where it stands in its parent, which need not be at the origin.
        projectile.transform.SetParent(new GameObject("Parent").transform);
        projectile.transform.parent.localPosition = new Vector3(100, 0, 0);
        // The move starts at the current local x of 10, so halfway is 5 whatever the parent's
        // offset.
        projectile.MoveTo(new Vector3(0, 0, 0), 0.3f);
        Engine.Frame(0.15f);
        Assert.Equal(5, projectile.transform.localPosition.x, 3);

        FlyingScore score = GameHud.Instance.scoresParent.Find("FlyingScore 1").GetComponent<FlyingScore>();
        // The flying score shows the amount after a fixed label, sits at the given anchored
        // position, and hides between 0.9 s and 1.1 s.
        score.Activate(10, new Vector2(5, 6));
        Assert.True(score.gameObject.activeSelf);
        Assert.Equal("ﺯﺎﻴﺘﻣﺍ +10", score.myText.text);
        Assert.Equal(new Vector2(5, 6), score.myTransform.anchoredPosition);
        Run("wait 0.9");
        Assert.True(score.gameObject.activeSelf);
        Run("wait 0.2");
        Assert.False(score.gameObject.activeSelf);
    }

    [Fact]
    public void Tapsell_settings_give_the_plugin_version_and_the_latest_once_set()
    {
        // Plugin settings report a fixed version, and the latest version stays null until it is
        // set.
        Assert.Equal("3.0.31", TapsellSettings.getPluginVersion());
        Assert.Null(TapsellSettings.getLatestPluginVersion());
        TapsellSettings.setLatestPluginVersion("3.1.0");
        Assert.Equal("3.1.0", TapsellSettings.getLatestPluginVersion());
    }
}
