/*
 * Creates a MobileCore Android plugin object in Awake, passing this GameObject, and publishes the
 * component statically.
 */
using UnityEngine;
using UnityAndroid;
public class MobileCoreController : MonoBehaviour {
    /// <summary>
    /// Set in Awake; a later instance overwrites it.
    /// </summary>
    public static MobileCoreController instance;

    private MobilecoreAndroid mMobileCoreAndroid = null;
	
    void Awake() {
        instance = this;
        mMobileCoreAndroid = new MobilecoreAndroid("YOUR_MOBILECORE_APP_ID", 1, this.gameObject, new string[]{"ALL_UNITS"});
        Debug.Log("Show MobileCore");
    }

    void Start() {

    }

    void Update() {
    }
}
