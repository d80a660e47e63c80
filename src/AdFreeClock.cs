using UnityEngine;

/// <summary>
/// Counts the bought ad-free time (GodController.adfreeSeconds) down in real seconds and shows
/// what is left. Kept across scene loads like AudioDirector; the store calls ShowFreeTime through
/// stopwatch right after adding time.
/// </summary>
public class AdFreeClock : MonoBehaviour
{
    public static AdFreeClock stopwatch;

    public TextMesh clockText;      // on a child object: it is hidden while no time is left

    private float nextTick;

    void Awake()
    {
        // if there is another AdFreeClock get rid of it
        if ((stopwatch != null) && (stopwatch != this))
        {
            Destroy(gameObject);
        }
        else if (stopwatch == null)
        {
            stopwatch = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        nextTick = Time.realtimeSinceStartup + 1f;
        ShowFreeTime();
    }

    /// <summary>
    /// Real time is used so the clock keeps running while the game is paused (timeScale 0).
    /// </summary>
    void Update()
    {
        if (Time.realtimeSinceStartup < nextTick)
        {
            return;
        }
        nextTick = Time.realtimeSinceStartup + 1f;

        if (GodController.adfreeSeconds > 0)
        {
            GodController.adfreeSeconds--;
            // Saved under the key StoreDirector writes; flushed to disk once a minute and at zero.
            PlayerPrefs.SetInt("ADfreeSeconds", GodController.adfreeSeconds);
            if (GodController.adfreeSeconds % 60 == 0)
            {
                PlayerPrefs.Save();
            }
            ShowFreeTime();
        }
    }

    /// <summary>
    /// Shows the time left as minutes:seconds, and hides the clock when none is left.
    /// </summary>
    public void ShowFreeTime()
    {
        clockText.gameObject.SetActive(GodController.adfreeSeconds > 0);
        clockText.text = string.Format("Ad Free {0}:{1:00}", GodController.adfreeSeconds / 60, GodController.adfreeSeconds % 60);
    }
}
