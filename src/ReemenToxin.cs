/// <summary>
/// Spawns a growing poison cloud. Start raises it slightly above its spawn point, and from then on
/// it sends Poisoned to the player whenever they are within a radius that widens over time.
/// </summary>
[System.Serializable]
public class ReemenToxin : UnityEngine.MonoBehaviour
{
    private UnityEngine.SphereCollider col;
    private float Tme = 0;
    private float toxDist = 1;
    public UnityEngine.Transform Player;
    public float vol = 1;
    virtual public void Start()
    {
        var pos = transform.position;
        pos.y = transform.position.y + 0.52532f;
        transform.position = pos;
        Tme = UnityEngine.Time.time;
        col = (UnityEngine.SphereCollider)collider;
        col.radius = 1;
        GameOptions Opts = (GameOptions)UnityEngine.GameObject.FindWithTag("GameController").GetComponent(typeof(GameOptions));
        transform.particleEmitter.minEmission = transform.particleEmitter.minEmission * Opts.ParticleDetail;
        transform.particleEmitter.maxEmission = transform.particleEmitter.maxEmission * Opts.ParticleDetail;
        audio.volume = Opts.SFXvol;
    }

    virtual public void Update()
    {
        // The radius eases from 1 to 9 over about 3 s, since the factor 0.33 reaches 1 after 3.03
        // s. At 1.5 s it is about 4.9, and it stays at 9 afterwards.
        toxDist = UnityEngine.Mathf.SmoothStep(1, 9, (UnityEngine.Time.time - Tme) * 0.33f);
        if (UnityEngine.Vector3.Distance(Player.position, transform.position) <= toxDist) {
            Player.SendMessage("Poisoned", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }
}
