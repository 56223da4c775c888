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
            return url.Substring(url.IndexOf("details?id=") + "details?id=".Length).Split('&')[0];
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
        using WWW www = new WWW(url);
        yield return www;

        if(www.error == null)
        {
            /// the http response is returned in www.text
            /// take up to 30 letters starting at "softwareVersion"
            int idx = www.text.IndexOf("softwareVersion");
            // A page without the marker shows nothing, as a failed request does.
            if (idx < 0)
            {
                yield break;
            }
            // Reads up to 30 characters starting at "softwareVersion"; the version is taken after
            // the first '>' in that window. It is at most one character longer than the local
            // version, then trimmed.
            string temp = www.text.Substring(idx, Math.Min(30, www.text.Length - idx));
            int vidx = temp.IndexOf(">");

            string pvx = temp.Substring(vidx + 1, Math.Min(Application.version.Length + 1, temp.Length - vidx - 1));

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
