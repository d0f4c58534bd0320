/*
 * Plays teacher voice clips and a fading-in monkey sound from AudioSource components found on
 * fixed child paths. Awake publishes the component as a static instance that OnDestroy clears, and
 * Start caches the sources, so the Play methods need Start to have run first. Each teacher Play
 * method records a state and the chosen source; question and punish stop the current teacher sound
 * first, while teach does not. Update raises the monkey volume linearly over the first second
 * after PlayMonkeySound.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public enum TeacherSoundStates
    {
        None,
        Teach,
        Question,
        Punish,
    }

    private static SoundManager s_instance;
    private TeacherSoundStates _teacherSoundState;
    private AudioSource _teacherPlayingSound;
    private int _questionSoundIndex;
    private int _punishSoundIndex;
    private AudioSource _boysSound;
	/// <summary>
	/// -1 means no teach clip has played yet, so the first pick is unrestricted.
	/// </summary>
	private int _lastTeachSoundIndex = -1;
    private List<AudioSource> _teachSounds = new List<AudioSource>();
    private List<AudioSource> _questionSounds = new List<AudioSource>();
    private List<AudioSource> _punishSounds = new List<AudioSource>();

    /// <summary>
    /// -1 marks the monkey fade as inactive; otherwise it holds the Time.time of the
    /// PlayMonkeySound call.
    /// </summary>
    private float monkeySoundStartTime = -1;

    public TeacherSoundStates TeacherSoundState
    {
        get
        {
            return _teacherSoundState;
        }
    }

    public static SoundManager Instance { get { return s_instance; } }

    private void Awake()
    {
        s_instance = this;
    }

    private void OnDestroy()
    {
        s_instance = null;
    }

    void Start()
    {
        CacheSound();
    }

    public AudioSource TeacherPlayingSound
    {
        get
        {
            return _teacherPlayingSound;
        }
    }

    void CacheSound()
    {
        Transform trans = transform;
        // Teach, Punish and Monkey children are required, since .gameObject on a null FindChild
        // result throws; Question is optional.
        GameObject obj = trans.FindChild("Teacher/Teach").gameObject;
        obj.GetComponents<AudioSource>(_teachSounds);

        Transform questionTransform = trans.FindChild("Teacher/Question");
        if (questionTransform != null)
        {
            obj = questionTransform.gameObject;
            obj.GetComponents<AudioSource>(_questionSounds);
        }

        obj = trans.FindChild("Teacher/Punish").gameObject;
        obj.GetComponents<AudioSource>(_punishSounds);

        obj = trans.FindChild("Monkey").gameObject;
        _boysSound = obj.GetComponent<AudioSource>();
    }

    public void PlayTeacherSoundTeach(float delay = 0)
    {
        _teacherSoundState = TeacherSoundStates.Teach;
        
		int randomIndex = -1;        
		// Re-rolls until the index differs from the last one unless only one clip exists; with 3
		// clips and last index 1, rolls of 1 repeat until 0 or 2 comes up.
		do {
			randomIndex = Random.Range(0, _teachSounds.Count);
		} while (_teachSounds.Count > 1 && _lastTeachSoundIndex == randomIndex);
		
		_lastTeachSoundIndex = randomIndex;
		
		_teacherPlayingSound = _teachSounds[ randomIndex ];
        _teacherPlayingSound.PlayDelayed(delay);
    }

    public void PlayTeacherSoundQuestion(float delay = 0)
    {
        StopTeacherSound();
        _teacherSoundState = TeacherSoundStates.Question;
        // Without a Question child there is no question sound to play.
        if (_questionSounds.Count == 0)
            return;

        // Integer Random.Range excludes the upper bound, so the index stays inside the list.
        _questionSoundIndex = Random.Range(0, _questionSounds.Count);
        _teacherPlayingSound = _questionSounds[_questionSoundIndex];
        _teacherPlayingSound.PlayDelayed(delay);
    }

    public void PlayTeacherSoundPunish(float delay = 0)
    {
        StopTeacherSound();
        _teacherSoundState = TeacherSoundStates.Punish;

        // Unlike teach, the same punish clip may be picked twice in a row.
        _punishSoundIndex = Random.Range(0, _punishSounds.Count);
        _teacherPlayingSound = _punishSounds[_punishSoundIndex];
        _teacherPlayingSound.PlayDelayed(delay);
    }

    public void StopTeacherSound()
    {
        // The field is nulled after stopping, so a second call returns early.
        if (_teacherPlayingSound == null)
            return;
        _teacherPlayingSound.Stop();
        _teacherPlayingSound = null;
    }

    public void PlayMonkeySound(float delay = 0)
    {
        monkeySoundStartTime = Time.time;
        // Starts silent; the one-second ramp in Update counts from this call, not from the delayed
        // start, so with delay 0.5 playback begins at volume 0.5.
        _boysSound.volume = 0f;
        _boysSound.PlayDelayed(delay);
    }

    public void StopMonkeySound()
    {
        // Resetting to -1 stops Update from changing the volume.
        monkeySoundStartTime = -1;
        _boysSound.Stop();        
    }

    void Update()
    {
        if (monkeySoundStartTime != -1)
        {
            float playingTime = Time.time - monkeySoundStartTime;
            // Volume equals elapsed seconds, e.g. 0.4 s gives 0.4, and holds at 1 afterwards.
            if (playingTime <= 1)
            {
                _boysSound.volume = playingTime;
            }
            else
            {
                _boysSound.volume = 1;
            }
        }
    }
}
