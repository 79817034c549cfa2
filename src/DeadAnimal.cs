/// <summary>
/// Runs fire and poison effects on this object, each with its own timer and maximum set through the
/// public fields. While an effect is active, Update keeps it pointed in a fixed world direction and
/// sends Flamed or Poisoned to the player within 2 units. Once its timer reaches the maximum, the
/// effect stops.
/// </summary>
[System.Serializable]
public class DeadAnimal : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform Flames;
    public UnityEngine.Light FlameLamp;
    public UnityEngine.Transform PoisonSmoke;
    public bool OnFire = false;
    public bool Poisoned = false;
    public float fireTme;
    public float poisonTme;
    public float fireMax;
    public float poisonMax;
    public UnityEngine.Transform Player;
    public UnityEngine.Transform rootBone;
    private UnityEngine.Vector3 FireRot = new UnityEngine.Vector3(-90, 0, 0);
    private UnityEngine.Vector3 PoisonRot = new UnityEngine.Vector3(0, 0, 0);
    virtual public void Update()
    {
        if (OnFire == true) {
            // Rotation is reset every frame so the flames keep one world direction however the
            // body turns.
            Flames.rotation = UnityEngine.Quaternion.Euler(FireRot);
            fireTme += UnityEngine.Time.deltaTime;
            // The frame that ends the fire still runs the distance check below, so the player can
            // be flamed once more.
            if (fireTme >= fireMax) {
                OnFire = false;
                Flames.particleSystem.Stop();
                FlameLamp.enabled = false;
                Flames.audio.Stop();
            }
            if (UnityEngine.Vector3.Distance(Player.position, Flames.position) <= 2) {
                Player.SendMessage ("Flamed", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
        if (Poisoned == true) {
            // Poison runs apart from fire, so both can be active at once with separate timers.
            PoisonSmoke.rotation = UnityEngine.Quaternion.Euler(PoisonRot);
            poisonTme += UnityEngine.Time.deltaTime;
            if (poisonTme >= poisonMax) {
                Poisoned = false;
                PoisonSmoke.particleSystem.Stop();
                PoisonSmoke.audio.Stop();
            }
            if (UnityEngine.Vector3.Distance(Player.position, PoisonSmoke.position) <= 2) {
                Player.SendMessage ("Poisoned", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
