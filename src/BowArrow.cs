/// <summary>
/// Controls an arrow object's fire look: PDetail scales its flame emission and stores the
/// GameOptions, setEffects lights it with sound, and Fired removes it.
/// </summary>
[System.Serializable]
public class BowArrow : UnityEngine.MonoBehaviour
{
    private bool OnFire = false;
    private bool Poison = false;
    public UnityEngine.Transform Flame;
    public UnityEngine.Light fireLamp;
    private float fxDetail = 1;
    private GameOptions Opts;
    /// <summary>
    /// Must be called before setEffects, which reads Opts for the sound volume.
    /// </summary>
    virtual public void PDetail(GameOptions Op)
    {
        fxDetail = Op.ParticleDetail;
        Opts = Op;
        Flame.particleSystem.emissionRate = Flame.particleSystem.emissionRate * fxDetail;
    }

    virtual public void setEffects(string effect)
    {
        if (effect == "Fire") {
            OnFire = true;
            Flame.particleSystem.Play();
            fireLamp.enabled = true;
            fireLamp.audio.volume = fireLamp.audio.volume * Opts.SFXvol;
            fireLamp.audio.Play();
            transform.audio.volume = transform.audio.volume * Opts.SFXvol;
            transform.audio.Play();
        }
    }

    virtual public void Fired()
    {
        if (OnFire == true) {
            // The flame is detached before the arrow is destroyed so its stopped particles outlive
            // it.
            Flame.parent = null;
            Flame.particleSystem.Stop();
        }
        UnityEngine.Object.Destroy(gameObject);
    }
}
