using UnityEngine;

public class DDGameConfig : MonoSingleton<DDGameConfig> {
	
	// True if we want to use a server build as a client and point to a local build server (if applicable) instead of the internet build server
	public bool m_bConnectPreviewBuildServer = false;
	
	// True whenever we want to force the use of AssetBundles instead of the local resources
	public bool m_bFullAssetMode = false;
	
	public bool m_BDisableRGObject = false;
	
	public bool m_bDontSendRGA = false;
	public bool m_bRemoveGoogleBillingButton = false;
	
	public bool m_bForceUseLocalDB = false;
	
	public string m_strBuildDate;
	public string m_strBuildVersion;
	
	public bool m_bTestIOSPurchaseData = false;
	public bool m_bTestIOSGameCenter = false;
	
	// Major. Minor. Build. Revision
	public int m_MajorVersion;
	public int m_MinorVersion;
	public int m_BuildVersion;
	public int m_RevisionVersion;

    protected override void Awake() {
        _index++;
        // Counts every Awake; only the first instance survives, and later copies destroy their
        // whole GameObject before base.Awake runs.
        if(_index >1) { Destroy(this.gameObject); return;}
		Application.targetFrameRate = 60;
		DontDestroyOnLoad(gameObject);
		base.Awake();
	    // -1 means the screen never sleeps.
	    Screen.sleepTimeout = -1;
	}
    private static int _index = 0;

    public void ResetGCAchievements() {
    }

	public void SetServerVersion(string serverVersion){
		string[] parts = serverVersion.Split('.');
		m_MajorVersion 		= int.Parse(parts[0]);
		m_MinorVersion 		= int.Parse(parts[1]);
		m_BuildVersion 		= int.Parse(parts[2]);
		m_RevisionVersion 	= int.Parse(parts[3]);
	}
}
