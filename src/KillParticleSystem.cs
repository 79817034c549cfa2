/// <summary>
/// Destroys its object once its particle system has no living particles and has stopped emitting.
/// </summary>
[System.Serializable]
public class KillParticleSystem : UnityEngine.MonoBehaviour
{
    virtual public void Update()
    {
        if (!particleSystem.IsAlive()) {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
