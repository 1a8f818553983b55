/*
 * Holds startup on Android until the main expansion (OBB) file is present, then loads scene 1; on
 * other platforms it loads scene 1 at once. After a 0.1 s wait, Update looks up the expansion
 * path. With no path it shows the external-storage message and stops. With no main OBB it shows
 * the download button, waits for onFetchClicked, starts the fetch, and polls once a second while
 * cycling the dots in the text. Once the main OBB is found, the scene is loaded a single time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class OBBChecker : MonoBehaviour
{
    int phase = -1;
    float dt;
    float gptimer;

    string expPath;
    string mainPath;

    public TextMeshProUGUI tmptExternalStorage;
    public TextMeshProUGUI tmptExpansionFile;
    public TextMeshProUGUI tmptDownloading;
    public Button btnDownload;

    /// <summary>
    /// Cycled through by curdlind while polling for the download.
    /// </summary>
    string[] downloading = new string[] { "Downloading.", "Downloading..", "Downloading..." };
    int curdlind = 0;

    /// <summary>
    /// Set by the button callback and read in phase 1, so the fetch starts from Update.
    /// </summary>
    bool FetchClicked = false;

    void Start()
    {
        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            SceneManager.LoadScene(1);
            return;
        }

        gptimer = 0.1f;
        phase = 0;
    }

    void Update()
    {
        dt = Time.deltaTime;

        if (phase == 0) // see if obb file(s) exist
        {
            gptimer -= dt;
            if (gptimer <= 0f)
            {
                expPath = GooglePlayDownloader.GetExpansionFilePath();
                // With no expansion path, phase -1 ends all further checks and the message stays
                // on screen.
                if (expPath == null)
                {
                    tmptExternalStorage.gameObject.SetActive(true);
                    phase = -1;
                    return;
                }

                mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                if (mainPath == null)
                {
                    tmptExpansionFile.gameObject.SetActive(true);
                    btnDownload.gameObject.SetActive(true);
                    phase++;
                }
                else
                {
                    phase = 10;
                }
            }
        }
        else if (phase == 1) // check in obb fetch is clicked
        {
            if (FetchClicked)
            {
                btnDownload.gameObject.SetActive(false);
                tmptDownloading.gameObject.SetActive(true);
                curdlind = 0;
                GooglePlayDownloader.FetchOBB();
                phase++;
            }
        }
        else if (phase == 2)
        {
            tmptDownloading.text = downloading[curdlind];
            // Phases 2 and 3 form a one-second loop: set the text, wait, then check again.
            gptimer = 1f;
            phase++;
        }
        else if (phase == 3)
        {
            gptimer -= dt;
            if (gptimer <= 0f)
            {
                mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                if (mainPath == null)
                {
                    // The index wraps around; for example, 2 becomes 0.
                    curdlind = (curdlind + 1) % 3;
                    phase = 2;
                }
                else
                {
                    tmptExpansionFile.gameObject.SetActive(false);
                    tmptDownloading.gameObject.SetActive(false);

                    phase = 10; // downloaded...
                }
            }
        }
        else if (phase == 10)
        {
            SceneManager.LoadScene(1);
            // Moving on to phase 11 keeps LoadScene from being called again on later frames.
            phase++;
        }
    }

    public void onFetchClicked()
    {
        FetchClicked = true;
    }
}
