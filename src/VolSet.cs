/// <summary>
/// Sets its audio source to the music volume from GameOptions, optionally fading in over the first
/// second and out over one second after FadeOut.
/// </summary>
[System.Serializable]
public class VolSet : UnityEngine.MonoBehaviour
{
    public bool Fade = false;
    private GameOptions Opts;
    private float StrtTme = 0;
    private float EndTme = 0;
    virtual public void Start()
    {
        Opts = (GameOptions)UnityEngine.GameObject.FindWithTag("GameController").GetComponent(typeof(GameOptions));
        SetVolume();
        StrtTme = UnityEngine.Time.time;
    }

    /// <summary>
    /// Reads Opts.Vol once; without Fade, nothing else updates the volume, so this must be called
    /// again after it changes.
    /// </summary>
    virtual public void SetVolume()
    {
        audio.volume = Opts.Vol;
    }

    virtual public void FadeOut()
    {
        EndTme = UnityEngine.Time.time;
    }

    virtual public void Update()
    {
        if (Fade == true) {
            audio.volume = UnityEngine.Mathf.Lerp(0, Opts.Vol, UnityEngine.Time.time - StrtTme);
            // EndTme stays 0 until FadeOut, so the fade out replaces the fade in only after that
            // call; Lerp clamps, so the volume ends at 0.
            if (EndTme > 0) {
                audio.volume = UnityEngine.Mathf.Lerp(Opts.Vol, 0, UnityEngine.Time.time - EndTme);
            } 
        }
    }
}
