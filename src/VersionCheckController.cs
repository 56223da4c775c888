using UnityEngine;
using System;
using System.Collections;

public class VersionCheckController : MonoBehaviour {
    public string url;              //play url;
    public string andMarket;
    public GameObject VersionPanel;

    private static VersionCheckController instance;

    [HideInInspector]
    public bool isSamePlayStoreVersion;
    public bool isTestMode;

    public string _bundleIdentifier
    {
        get
        {
            return url.Substring(url.IndexOf("details"), url.LastIndexOf("details") + 1);
        }
    }

    void Start()
    {
        instance = this;

        // Test mode skips the store request and treats the version as current.
        if (isTestMode == false)
        {
            StartCoroutine(PlayStoreVersionCheck());
        }
        else 
        {
            isSamePlayStoreVersion = true;
        }
    }

    void OnDestroy()
    {
        instance = null;
        VersionPanel = null;
    }

    IEnumerator PlayStoreVersionCheck()
    {
        WWW www = new WWW(url);
        yield return www;

        if(www.error == null)
        {
            /// the http response is returned in www.text
            /// take the 30 letters starting at "softwareVersion"
            int idx = www.text.IndexOf("softwareVersion");
            // Reads the 30 characters starting at "softwareVersion"; the version is taken after
            // the first '>' in that window. It is one character longer than the local version,
            // then trimmed.
            string temp = www.text.Substring(idx, 30);
            int vidx = temp.IndexOf(">");

            string pvx = temp.Substring(vidx + 1, (Application.version.Length + 1));

            /// check if the local version is the same as the play store version
            if (pvx.Trim().Equals(Application.version))
            {
                isSamePlayStoreVersion = true;
            }
            else
            {
                // Any mismatch shows the update panel; a failed request shows nothing.
                VersionPanel.SetActive(true);
            }
        }
    }

    public void goToUpdate()
    {
        // Opens the andMarket address, not url.
        Application.OpenURL(andMarket);
    }
}
