/// <summary>
/// Keeps a particle effect at a fixed world rotation and destroys it when its particles are gone.
/// As a trigger, it sends FireRange or PoisonRange to whatever enters, according to the Fire and
/// Poison flags.
/// </summary>
[System.Serializable]
public class ParticleSystemLookUp : UnityEngine.MonoBehaviour
{
    public UnityEngine.Vector3 Rot = new UnityEngine.Vector3(-90, 0, 0);
    public bool Fire = false;
    public bool Poison = false;
    virtual public void Update()
    {
        if (!particleSystem.IsAlive()) {
            UnityEngine.Object.Destroy(gameObject);
        }
        transform.rotation = UnityEngine.Quaternion.Euler(Rot);
    }

    virtual public void OnTriggerEnter(UnityEngine.Collider animal)
    {
        // Fire takes priority when both flags are set.
        if (Fire == true) {
            animal.transform.SendMessage("FireRange", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
        } else if (Poison == true) {
            animal.transform.SendMessage("PoisonRange", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }
}
