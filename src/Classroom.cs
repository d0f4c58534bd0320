using UnityEngine;
using System;

public enum ClassroomEvents
{
    StudentIsMonkeying,
    TeacherFraud,
    StudentFailed,
}

/// <summary>
/// The teacher teaches with its back to the class and turns round after a random 2 to 5 seconds;
/// about one turn in three is a feint. A real turn while the pupil misbehaves catches it and asks
/// a question.
/// </summary>
public class Classroom : MonoBehaviour {

    private static Classroom _instance = null;
    public static Classroom Instance { get { return _instance; } }

    /// <summary>
    /// Starts as an empty delegate so raising it needs no null check.
    /// </summary>
    public event Action<ClassroomEvents, object> ClassroomEvent = delegate { };

    public LessonQuestion LessonQuestion;

    private int _score;
    public int Score { get { return _score; } }

    private bool _isMonkeying;
    public bool IsMonkeying { get { return _isMonkeying; } }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    void Start () {
        Teach();
    }

    void Teach()
    {
        SoundManager.Instance.PlayTeacherSoundTeach();
        Invoke("TurnRound", UnityEngine.Random.Range(2f, 5f));
    }

    void TurnRound()
    {
        if (UnityEngine.Random.Range(0, 3) == 0)
        {
            ClassroomEvent(ClassroomEvents.TeacherFraud, null);
            Teach();
        }
        else if (_isMonkeying)
        {
            // Caught: the teacher turns no more until the question is answered.
            DoSilent();
            SoundManager.Instance.PlayTeacherSoundQuestion();
            ClassroomEvent(ClassroomEvents.StudentIsMonkeying, null);
        }
        else
        {
            Teach();
        }
    }

    public void DoMonkey()
    {
        _isMonkeying = true;
        SoundManager.Instance.PlayMonkeySound();
    }

    public void DoSilent()
    {
        _isMonkeying = false;
        SoundManager.Instance.StopMonkeySound();
    }

    public void AnswerQuestion(bool correct)
    {
        if (correct)
        {
            _score += LessonQuestion.AnswerReward;
            GameHud.Instance.Score();
            Teach();
        }
        else
        {
            SoundManager.Instance.PlayTeacherSoundPunish();
            ClassroomEvent(ClassroomEvents.StudentFailed, null);
        }
    }
}
