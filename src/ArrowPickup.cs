/// <summary>
/// Represents an arrow lying in the world that the player can collect, which may burn or give off
/// poison for a limited time. Start rolls a random amount if asked and scales its sounds and
/// particle emission by the shared GameOptions. setPlayer, setEffects, setEffectsTme and HitRigid
/// configure it from outside. While an effect runs, Update counts its time, sends Flamed or
/// Poisoned to the player when near, and ends the effect once time runs out. Activated moves arrows
/// into the player's equipment, whole or in part, and destroys the pickup when all of them fit;
/// EndArrow destroys it outright.
/// </summary>
[System.Serializable]
public class ArrowPickup : UnityEngine.MonoBehaviour
{
    public UnityEngine.AudioClip[] audioClips;
    public int Amount = 1;
    public bool useRandom = false;
    /// <summary>
    /// Lower and upper bound for the random amount; the integer Random.Range excludes the upper
    /// bound, so {1, 10} yields 1 to 9.
    /// </summary>
    public int[] RandAmount = new []{1, 10};
    public int Type = 0;
    public string collectMessage = "";
    private bool OnFire = false;
    public UnityEngine.Transform Flames;
    public UnityEngine.Light FireLamp;
    private float fireDist = 3;
    private bool Poison = false;
    public UnityEngine.Transform PoisonSmoke;
    private float poisonDist = 3;
    private float effectTme = 0;
    private float effectTmeMax = 0;
    private GameOptions Opts;
    private UnityEngine.Transform Player;
    virtual public void Start()
    {
        if (useRandom) {
            Amount = UnityEngine.Random.Range(RandAmount[0], RandAmount[1]);
        }
        // The scene must hold an object tagged GameController with a GameOptions component, or
        // this lookup fails.
        Opts = (GameOptions)UnityEngine.GameObject.FindWithTag("GameController").GetComponent(typeof(GameOptions));
        audio.volume = Opts.SFXvol;
        audio.Play();
        // Emission is scaled once, so a ParticleDetail of 0.81 turns a rate of 100 into 81.
        Flames.particleSystem.emissionRate = Flames.particleSystem.emissionRate * Opts.ParticleDetail;
        PoisonSmoke.particleSystem.emissionRate = PoisonSmoke.particleSystem.emissionRate * Opts.ParticleDetail;
        Flames.audio.volume = Flames.audio.volume * Opts.SFXvol;
        PoisonSmoke.audio.volume = PoisonSmoke.audio.volume * Opts.SFXvol;
    }

    virtual public void setPlayer(UnityEngine.Transform pl)
    {
        Player = pl;
    }

    virtual public void HitRigid(bool hitAnimal)
    {
        // Landing in an animal always turns off both effect colliders and picks clip 3 rather than
        // clip 2, so audioClips needs at least four entries.
        if (hitAnimal == true) {
            audio.clip = audioClips[3];
            Flames.collider.enabled = false;
            PoisonSmoke.collider.enabled = false;
        } else {
            audio.clip = audioClips[2];
        }
        // Otherwise only the collider of an effect that is not running is turned off, so an active
        // flame or cloud keeps its trigger.
        if (OnFire == false) {
            Flames.collider.enabled = false;
        }
        if (Poison == false) {
            PoisonSmoke.collider.enabled = false;
        }
    }

    virtual public void setEffects(string effect)
    {
        // Only the exact strings Fire and Poison start an effect; any other value is ignored.
        if (effect == "Fire") {
            Flames.particleSystem.Play();
            FireLamp.enabled = true;
            OnFire = true;
            Flames.audio.clip = audioClips[0];
            Flames.audio.Play();
        }
        else if (effect == "Poison") {
            PoisonSmoke.particleSystem.Play();
            Poison = true;
            PoisonSmoke.audio.clip = audioClips[1];
            PoisonSmoke.audio.Play();
        }
    }

    /// <summary>
    /// Effects end once their shared timer reaches this value, so it must be set; left at 0, an
    /// effect ends on the first Update.
    /// </summary>
    virtual public void setEffectsTme(float maxTme)
    {
        effectTmeMax = maxTme;
    }

    virtual public void Activated(PlayerEquipment Equip)
    {
        // Three cases by free quiver space. With ArrowMax 30 and 25 arrows held, an Amount of 4
        // fits whole. An Amount of 8 gives 5 now and leaves 3 on the pickup. With 30 held, only
        // the full message appears.
        if (Equip.Ammo[0] + Equip.Ammo[1] + Equip.Ammo[2] + Amount <= Equip.ArrowMax)
        {
            Equip.ArrowPickedUp(new []{Type, Amount});
            Equip.AddMessage(("+" + Amount) + collectMessage, UnityEngine.Time.time);
            if (transform.parent.rigidbody) {
                // The parent rigidbody gets an impulse along the line from its own position to the
                // pickup, applied at the pickup's position.
                transform.parent.rigidbody.AddForceAtPosition((transform.position - transform.parent.rigidbody.position).normalized * 21.5879f, transform.position, UnityEngine.ForceMode.Impulse);
            }
            endEffects();
            // Collecting the arrow moves tutorial section 5 on to 6 and records when that
            // happened.
            if ((Equip.hud.TutorialMode == true) && (Equip.hud.TutScript.TutorialSection == 5)) {
                Equip.hud.TutScript.TutorialSection = 6;
                Equip.hud.TutScript.Stme = UnityEngine.Time.time;
            }
            UnityEngine.Object.Destroy(gameObject);
        } else if ((Equip.Ammo[0] + Equip.Ammo[1] + Equip.Ammo[2]) < Equip.ArrowMax) {
            // Partial pickup: the free space is taken off Amount, and the same space is passed on.
            // The pickup stays in the world with the rest.
            Amount -= Equip.ArrowMax - (Equip.Ammo[0] + Equip.Ammo[1] + Equip.Ammo[2]);
            Equip.AddMessage(("+" + (Equip.ArrowMax - (Equip.Ammo[0] + Equip.Ammo[1] + Equip.Ammo[2]))) + collectMessage,
                             UnityEngine.Time.time);
            Equip.ArrowPickedUp(new []{Type, Equip.ArrowMax - (Equip.Ammo[0] + Equip.Ammo[1] + Equip.Ammo[2])});
        } else {
            Equip.AddMessage("Quiver is full", UnityEngine.Time.time);
        }
    }

    virtual public void endEffects()
    {
        // Because of else-if, one call ends only the fire when both effects run; the timer, still
        // past its maximum, makes Update end the poison on the next frame.
        if (OnFire == true) {
            // Detaching the flames keeps them from being destroyed with the arrow, so the stopped
            // particles can die out on their own.
            Flames.parent = null;
            Flames.particleSystem.Stop();
            FireLamp.enabled = false;
            OnFire = false;
            Flames.audio.Stop();
        } else if (Poison == true) {
            PoisonSmoke.particleSystem.Stop();
            PoisonSmoke.transform.parent = null;
            Poison = false;
            PoisonSmoke.audio.Stop();
        }
    }

    /// <summary>
    /// Stops the fire alone and leaves any poison running; noPoison does the same for poison.
    /// </summary>
    virtual public void noFire()
    {
        if (OnFire == true) {
            Flames.parent = null;
            Flames.particleSystem.Stop();
            FireLamp.enabled = false;
            OnFire = false;
            Flames.audio.Stop();
        }
    }

    virtual public void noPoison()
    {
        if (Poison == true) {
            PoisonSmoke.particleSystem.Stop();
            PoisonSmoke.transform.parent = null;
            Poison = false;
            PoisonSmoke.audio.Stop();
        }
    }

    virtual public void EndArrow()
    {
        endEffects();
        UnityEngine.Object.Destroy(gameObject);
    }

    virtual public void Update()
    {
        if (OnFire == true || Poison == true) {
            // effectTme is never reset, so fire and poison share one clock counted from the first
            // active frame.
            effectTme += UnityEngine.Time.deltaTime;
            if (effectTme >= effectTmeMax) {
                endEffects();
            }
            if (OnFire == true) {
                // Player must be set through setPlayer before an effect starts, since it is read
                // every frame while one runs.
                if (UnityEngine.Vector3.Distance(Player.position, transform.position) <= fireDist) {
                    Player.SendMessage("Flamed", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
                }
            } else if (Poison == true) {
                if (UnityEngine.Vector3.Distance(Player.position, transform.position) <= poisonDist) {
                    Player.SendMessage("Poisoned", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
