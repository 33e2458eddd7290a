using UnityEngine;

public class InMobiController : MonoBehaviour {
    public static InMobiController instance;

    void Awake() {
        instance = null;
        instance = this;
        InMobiAndroid.init(PluginsConfiguration.InMobiAppID, null);
    }

    void Update() {
    }
}
