/// <summary>
/// Plays random clips back to back on two audio sources, crossfading over fadeTme seconds as each
/// clip nears its end. CurrentVol is the music volume from GameOptions, optionally faded in at
/// start and out after FadeOut. aud needs two sources, and Clips needs at least one clip.
/// </summary>
[System.Serializable]
public class RndAudio : UnityEngine.MonoBehaviour
{
    public bool Fade = false;
    public UnityEngine.AudioClip[] Clips;
    public float fadeTme = 1;
    private GameOptions Opts;
    private float StrtTme = 0;
    private float EndTme = 0;
    private float CurrentVol = 0;
    public UnityEngine.AudioSource[] aud;
    private int cAud = 0;
    private int oAud = 1;
    private float[] StrtTmes = new float[2];
    private float[] EndTmes = new float[2];
    virtual public void Start()
    {
        Opts = (GameOptions)UnityEngine.GameObject.FindWithTag("GameController").GetComponent(typeof(GameOptions));
        SetVolume();
        StrtTme = UnityEngine.Time.time;
        aud[cAud].clip = Clips[UnityEngine.Random.Range(0, Clips.Length)];
        aud[cAud].Play();
    }

    virtual public void SetVolume()
    {
        CurrentVol = Opts.Vol;
    }

    virtual public void FadeOut()
    {
        EndTme = UnityEngine.Time.time;
    }

    virtual public void Update()
    {
        if (Fade == true) {
            // Lerp clamps its factor, so the fade in takes one second; once EndTme is set, a
            // one-second fade out overrides it.
            CurrentVol = UnityEngine.Mathf.Lerp(0, Opts.Vol, UnityEngine.Time.time - StrtTme);
            if (EndTme > 0) {
                CurrentVol = UnityEngine.Mathf.Lerp(Opts.Vol, 0, UnityEngine.Time.time - EndTme);
            } 
        }
        // When fadeTme or less remains, cAud and oAud swap: a new random clip starts on the other
        // source while the old one fades out. With fadeTme 1, a 30 s clip triggers the swap at 29
        // s.
        if (aud[cAud].clip.length - aud[cAud].time <= fadeTme) {
            if (cAud == 0) {
                cAud = 1;
                oAud = 0;
            } else {
                cAud = 0;
                oAud = 1;
            }
            StrtTmes[cAud] = UnityEngine.Time.time;
            EndTmes[oAud] = UnityEngine.Time.time;
            aud[cAud].clip = Clips[UnityEngine.Random.Range(0, Clips.Length)];
            aud[cAud].Play();
        }
        aud[cAud].volume = UnityEngine.Mathf.Lerp(0, CurrentVol, (UnityEngine.Time.time - StrtTmes[cAud]) / fadeTme);
        aud[oAud].volume = UnityEngine.Mathf.Lerp(CurrentVol, 0, (UnityEngine.Time.time - EndTmes[oAud]) / fadeTme);
    }
}
