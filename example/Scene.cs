/*
 * Wires up by hand the objects, components and cross-references that the game scripts read. Each
 * object starts as a root and is moved under its parent before its other components are added, so
 * a component wakes at once only where its place is active, while Start waits for the next
 * Engine.Frame.
 */
using RTLService;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the classroom scene as its scene file would (the scene file is not part of this code),
/// in an empty engine scene at time 0.
/// </summary>
public static class Scene
{
    public static void Build()
    {
        // Sending OnDestroy clears the old scene's singleton fields, such as Classroom's, and time
        // restarts at 0, so Build can run more than once.
        Engine.Reset();
        Make<Camera>("Main Camera", null);

        // The sound objects come before the classroom, whose Start asks for a teach sound.
        SoundManager sound = Make<SoundManager>("Sound", null);
        Transform teacher = Make("Teacher", sound.transform).transform;
        GameObject teach = Make("Teach", teacher);
        teach.AddComponent<AudioSource>();
        teach.AddComponent<AudioSource>();
        Make<AudioSource>("Question", teacher);
        Make<AudioSource>("Punish", teacher);
        Make<AudioSource>("Monkey", sound.transform);

        Classroom classroom = Make<Classroom>("Classroom", null);
        // Classroom reads LessonQuestion.AnswerReward on a right answer, so this reference must be
        // set; the component sits on the Classroom's own object.
        classroom.LessonQuestion = classroom.gameObject.AddComponent<LessonQuestion>();
        // answer counts selections from 1: the spider question lists "8" second and its answer is
        // 2.
        classroom.LessonQuestion.QuestionsArray = new Question[] {
            Persian("پایتخت ایران کدام شهر است؟", 1, "تهران", "شیراز", "تبریز"),
            Persian("رنگ آسمان در روز آفتابی چیست؟", 3, "سبز", "قرمز", "آبی"),
            new Question { context = "How many legs does a spider have?", selections = new[] { "6", "8", "10" }, answer = 2, IsInPersian = false },
        };

        Make<OneSignalInitializer>("OneSignal", null);

        GameHud hud = Make<GameHud>("HUD", null);
        Transform h = hud.transform;
        // The cast holds because Make always gives a RectTransform; the rect spans 800 by 600
        // centred on the origin, from (-400, -300) to (400, 300).
        hud.myTransform = (RectTransform)h;
        hud.myTransform.rect = new Rect(-400, -300, 800, 600);

        TutorialPanel tutorial = Make<TutorialPanel>("Tutorial", h);
        tutorial.myGameObject = tutorial.gameObject;
        tutorial.myAnimator = tutorial.gameObject.AddComponent<Animator>();
        tutorial.myAnimator.events["turn"] = "ChangeFrame";
        tutorial.frames = new[] { Make("Frame 0", tutorial.transform), Make("Frame 1", tutorial.transform), Make("Frame 2", tutorial.transform) };
        tutorial.gameObject.AddComponent<Button>().onClick.AddListener(tutorial.TouchdScreen);
        hud.tutorialPanel = tutorial;

        hud._fraudText = Make<Text>("Fraud Text", h);
        hud._fraudText.text = "Trick!";
        hud._pauseButton = Make<Button>("Pause Button", h);
        hud._pausePanelObj = Inactive(Make("Pause Panel", h));
        hud._losePanelObj = Inactive(Make("Lose Panel", h));

        hud._questionPanelObj = Make("Question Panel", h);
        Transform anim = Make("AnimObject", hud._questionPanelObj.transform).transform;
        hud.trueGO = Make("true", anim);
        hud.falseGO = Make("false", anim);
        // Kept in no field and hidden, this panel is reached only through its own button, since
        // GameObject.Find skips inactive objects.
        Inactive(Make("Tutorial Panel", anim)).AddComponent<Button>().onClick.AddListener(hud.TutorialSeen);
        hud._questionContext = Make<Text>("Question", anim);
        hud._questionContextEN = Make<Text>("Question EN", anim);
        hud._selButtons = new Button[3];
        hud.questionSlots = new Image[3];
        // Each selection button gets a child Text and an Image that doubles as its question slot;
        // slots stand 100 units apart at y 0, -100 and -200, below the time bar at y 100.
        for (int i = 0; i < 3; i++)
        {
            hud._selButtons[i] = Make<Button>("Selection " + (i + 1), anim);
            Make<Text>("Text", hud._selButtons[i].transform);
            hud.questionSlots[i] = hud._selButtons[i].gameObject.AddComponent<Image>();
            hud.questionSlots[i].rectTransform.anchoredPosition = new Vector2(0, -100 * i);
        }
        hud._timeBar = Make<TimeBar>("Time Bar", anim);
        hud._timeBar.image = hud._timeBar.gameObject.AddComponent<Image>();
        hud._timeBar.myTransform = hud._timeBar.image.rectTransform;
        hud._timeBar.myTransform.anchoredPosition = new Vector2(0, 100);
        hud.preventGO = Make("Prevent", anim);
        hud.quesGO = Make("Question Mark", anim);
        // The panel is hidden only after its children are built, so their components were
        // activated as they were added, but its scripts get Start only once the panel is active
        // during a frame.
        hud._questionPanelObj.SetActive(false);
        hud.defaultColor = Color.white;
        hud.trueColor = new Color(0, 1, 0, 1);
        hud.falseColor = new Color(1, 0, 0, 1);

        hud._monkeyEventTrigger = Make<EventTrigger>("Hold", h);
        hud._scoreText = Make<Text>("Score", h);
        hud._scoreText.text = "0";
        hud.scoreTextAnimator = hud._scoreText.gameObject.AddComponent<Animator>();
        hud._earnedScoreText = Make<Text>("Earned Score", h);
        hud.aimTransform = (RectTransform)Make("Aim", h).transform;
        hud.scoresParent = Make("Scores", h).transform;

        // Prefabs stay out of play under an inactive holder.
        Transform prefabs = Inactive(Make("Prefabs", null)).transform;
        // The holder was made inactive before any template was added, so the templates never wake;
        // Instantiate copies wake once placed under an active parent.
        FlyingScore flyingScore = Make<FlyingScore>("Flying Score", prefabs);
        flyingScore.myGameObject = flyingScore.gameObject;
        flyingScore.myTransform = (RectTransform)flyingScore.transform;
        flyingScore.myText = flyingScore.gameObject.AddComponent<Text>();
        flyingScore.stayTime = 1;
        hud.flyingScorePrefab = flyingScore.gameObject;
        Projectile projectile = Make<Projectile>("Projectile", prefabs);
        projectile.myTransform = projectile.transform;
        hud.projectilePrefab = projectile.gameObject;
    }

    // Stored converted, as LessonQuestion.Import stores it.
    static Question Persian(string context, int answer, params string[] selections)
    {
        for (int i = 0; i < selections.Length; i++)
            selections[i] = RTL.GetText(selections[i], RTL.NumberFormat.RTLNumber);
        return new Question { context = RTL.GetText(context, RTL.NumberFormat.RTLNumber), selections = selections, answer = answer };
    }

    static GameObject Make(string name, Transform parent)
    {
        // Every object gets a RectTransform, which is what lets the RectTransform casts in Build
        // succeed.
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent);
        return gameObject;
    }

    static T Make<T>(string name, Transform parent) where T : Component
    {
        // Parenting comes first, so AddComponent sees the final activeInHierarchy and wakes the
        // component only under an active parent.
        return Make(name, parent).AddComponent<T>();
    }

    static GameObject Inactive(GameObject gameObject)
    {
        gameObject.SetActive(false);
        return gameObject;
    }
}
