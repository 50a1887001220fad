/*
 * Keeps the social providers, building a single-entry provider array on a child object in Awake,
 * and initializes them one after another through their Init callbacks. A lazy instance getter
 * finds an existing manager or creates one, and Default exposes the first provider. The manager
 * object persists across scene loads and also hosts the coroutines that SocialJavaModule uses for
 * delayed callbacks.
 */
using UnityEngine;
using Core;

public class SocialManager : MonoBehaviour {

	public delegate void InitCallback();
	
    private bool initialized = false;
    private SocialProvider[] providers;
    
    private void Awake() {
        GameObject providerContainer = new GameObject("SocialDefault");
        providers = new SocialProvider[1];

        // Add provider scripts to this container
		
        SocialFacebookForPC facebook = providerContainer.AddComponent<SocialFacebookForPC>();
        providers[0] = facebook;

        providerContainer.transform.parent = this.gameObject.transform;
        GameObject.DontDestroyOnLoad(this.gameObject);
        
            
    }
    
    /// <summary>
    /// Runs the providers in sequence: each one starts only when the previous one reports back. The
    /// reported error code is ignored, so one failed provider does not stop the chain, and null
    /// slots are skipped.
    /// </summary>
    private void RecurseInitProvider(int index, InitCallback callback) {
        if (index >= providers.Length) {
            callback();
            return;
        }
		

        if (providers[index] != null)
            providers[index].Init((errorCode) => {
                RecurseInitProvider(index + 1, callback);
                return true;
            });
        else
            RecurseInitProvider(index + 1, callback);
    }
    
    /// <summary>
    /// initialized is set only after the whole chain finishes; a call made while a chain is still
    /// running starts a second chain.
    /// </summary>
    public void Init(InitCallback callback) {
        if (initialized) {
            callback();
            return;
        }

        RecurseInitProvider(0, () => {
            initialized = true;
            callback();
        });
    }
    

    
    private static SocialManager mInstance;

    /// <summary>
    /// Instance
    /// </summary>
    public static SocialManager instance {
        // Creating the component here runs Awake at once, so providers exists before Default reads
        // it.
        get
        {
            if (mInstance == null) {
                mInstance = Object.FindObjectOfType(typeof(SocialManager)) as SocialManager;

                if (mInstance == null) {
                    GameObject socialManager = new GameObject("SocialManager");
                    mInstance = socialManager.AddComponent<SocialManager>();
                }
            }

            return mInstance;
        }
    }
    

    
    #region Encapsulated Social Functions
    public static SocialProvider Default {
        get { return instance.providers[0]; }
    }
    #endregion // Encapsulated Social Functions

	
	// Use this for initialization
	void Start () {
	
	}
	
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
