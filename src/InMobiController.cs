/*
 * Initialises the InMobi Android plugin in Awake and exposes the instance statically.
 */
using UnityEngine;

public class InMobiController : MonoBehaviour {
    public static InMobiController instance;

    void Awake() {
        instance = this;
        InMobiAndroid.init(PluginsConfiguration.InMobiAppID, null);
    }

    void Update() {
    }
}
