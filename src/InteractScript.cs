/// <summary>
/// Stores one public text, HUDtext, per object; it has no behaviour.
/// </summary>
[System.Serializable]
public class InteractScript : UnityEngine.MonoBehaviour
{
    public string HUDtext = "";
}
