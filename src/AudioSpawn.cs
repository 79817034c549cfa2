/// <summary>
/// Plays its audio source once, optionally at a random pitch between rndPitch's two bounds, and
/// destroys its object as soon as the sound stops.
/// </summary>
[System.Serializable]
public class AudioSpawn : UnityEngine.MonoBehaviour
{
    public bool UseRndPitch;
    public float[] rndPitch = new []{0.9f, 1.1f};
    private bool Started = false;
    virtual public void Start()
    {
        if (UseRndPitch == true) {
            audio.pitch = UnityEngine.Random.Range(rndPitch[0], rndPitch[1]);
        }
    }

    virtual public void Update()
    {
        if (Started == false) {
            audio.Play();
            Started = true;
        }
        if (audio.isPlaying == false) {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
