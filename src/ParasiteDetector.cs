/*
 * Shows a timed cut-in warning when the nearest tracked parasite comes within
 * MinDistanceForDisplay, and queues further localized messages through the same panel. Parasites
 * is kept sorted by x, so index 0 is the leftmost. Each Update first drops entries behind the
 * player, then tests the first one and removes it once it passes, whether or not a cut-in was
 * shown. A cut-in stays CutInVisibleTime per message. stopCutIn then hides it and restarts the
 * TimeBeforeNewDisplay wait that proximity cut-ins must sit out. Loaded levels with
 * totalLevelIndex above zero show a stronger-warning message.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParasiteDetector : MonoBehaviour
{
    public float CutInVisibleTime = 1.0f;
    public float MinDistanceForDisplay = 50.0f;
    public float TimeBeforeNewDisplay = 3.0f;
    public bool DEBUG_Display;
    public int MaxDisplay = 4;

    public GameObject CutInObject;
    public UILabel CutInLabel;
    public UITexture MigiIcon;
    public Texture[] MigiIconsStrongerWarning;
    public Texture[] MigiIconsCloseWarning;

    public bool IsCutInVisible
    {
        get;
        private set;
    }

    Transform localTransform;
    float cutInTimer = 0;
    float timeSinceLastDeactivate = 0;

    public List<Transform> Parasites = new List<Transform>();
    
    List<string> toDisplay = new List<string>();

    public void AddParasite(Transform transform)
    {
        Parasites.Add(transform);
        // Re-sorted on each add by current x; the order is not refreshed as parasites move.
        Parasites.Sort((x, y) => x.position.x.CompareTo(y.position.x));
    }

    bool shouldDisplayCutIn()
    {
        if (TutorialManager.IsInTutorialMode)
        {
            return false;
        }

        if (LevelBuilderFromFile.GetInstance.IsInBossMode)
        {
            return false;
        }

        if (Parasites.Count > 0)
        {
            Vector3 posMiniGap = Parasites[0].position - localTransform.position;

            // Squared distance signed by direction: a parasite behind gives a negative value and
            // always passes. Example: MinDistanceForDisplay 50 gives a limit of 2500, and an
            // offset of (30, 40) gives exactly 2500, which counts as close.
            float minGap = posMiniGap.sqrMagnitude * (posMiniGap.x >= 0 ? 1 : -1);

            if (minGap <= MinDistanceForDisplay * MinDistanceForDisplay)
            {
                return true;
            }
        }

        return false;
    }

    void OnLevelWasLoaded(int level)
    {
        if (StageTheme.Instance.totalLevelIndex > 0)
        {
            launchStrongerWarningCutIn();
        }
    }

    public void DisplayCutIn(string text, Texture texture)
    {
        IsCutInVisible = true;
        // Restarting the timer gives the new text a full CutInVisibleTime.
        cutInTimer = 0;

        // IsCutInVisible is set even without a panel, so the timing and queue still run.
        if (CutInObject != null)
        {
            CutInLabel.text = text;
            MigiIcon.mainTexture = texture;

            CutInObject.SetActive(true);
            CutInObject.GetComponent<TweenAlpha>().PlayForward();
            CutInObject.GetComponent<TweenAnchorOffset>().PlayForward();
            CutInObject.GetComponent<AutoDisable>().AutoDisableObject = false;
        }
    }

    void launchStrongerWarningCutIn()
    {
        Texture tex = null;
        if (MigiIconsStrongerWarning.Length > 0)
        {
            // Integer Random.Range excludes the upper bound, so the index is always valid; with no
            // icons the texture stays null.
            int iconIndex = UnityEngine.Random.Range(0, MigiIconsStrongerWarning.Length);

            tex = MigiIconsStrongerWarning[iconIndex];
        }

		DisplayCutIn(Localization.instance.Get("BattleScreen_MigiCutIn_EnemyPowerUp"), tex);
    }

    void launchCutIn()
    {
        Texture tex = null;
        if (MigiIconsCloseWarning.Length > 0)
        {
            int iconIndex = UnityEngine.Random.Range(0, MigiIconsCloseWarning.Length);

            tex = MigiIconsCloseWarning[iconIndex];
        }

		DisplayCutIn(Localization.instance.Get("BattleScreen_MigiCutIn_EnemyClose"), tex);
    }

    public void LaunchListWarning(string[] texts)
    {
        // Entries are localization keys; while a cut-in is showing they wait, and updateCutIn
        // shows them in order.
        toDisplay.AddRange(texts);

        if (!IsCutInVisible)
        {
            Texture tex = null;
            if (MigiIconsCloseWarning.Length > 0)
            {
                int iconIndex = UnityEngine.Random.Range(0, MigiIconsCloseWarning.Length);

                tex = MigiIconsCloseWarning[iconIndex];
            }

            DisplayCutIn(Localization.instance.Get(toDisplay[0]), tex);

            toDisplay.RemoveAt(0);
        }
    }

    void updateCutIn()
    {
        cutInTimer += Time.deltaTime;

        if (cutInTimer >= CutInVisibleTime)
        {
            // Queued messages replace only the label text; the icon from the first message
            // remains.
            if (toDisplay.Count > 0)
            {
                CutInLabel.text = Localization.instance.Get(toDisplay[0]);
                toDisplay.RemoveAt(0);
                cutInTimer = 0;
            }
            else
            {
                stopCutIn();
            }
        }
    }

    void stopCutIn()
    {
        // Restarts the wait that Update compares against TimeBeforeNewDisplay.
        timeSinceLastDeactivate = 0;
        IsCutInVisible = false;

        if (CutInObject != null)
        {
            CutInObject.GetComponent<TweenAlpha>().PlayReverse();
            CutInObject.GetComponent<TweenAnchorOffset>().PlayReverse();
            CutInObject.GetComponent<AutoDisable>().SetTimedDisable(0.3f);
        }
    }

    void clearParasiteBehind()
    {
        // Only the first MaxDisplay entries are checked; they are nulled rather than removed so
        // indices stay valid during the loop, and RemoveAll compacts afterwards.
        for (int i = 0; i < Parasites.Count && i < MaxDisplay; i++)
        {
            if (Parasites[i] != null)
            {
                if ((Parasites[i].position - localTransform.position).x < 0)
                {
                    Parasites[i] = null;
                }
            }
        }

        Parasites.RemoveAll(x => x == null);
    }

    // Use this for initialization
    void Awake()
    {
        // Starting at TimeBeforeNewDisplay lets the first proximity cut-in appear without waiting.
        timeSinceLastDeactivate = TimeBeforeNewDisplay;
        localTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        timeSinceLastDeactivate += Time.deltaTime;

        clearParasiteBehind();

        if (shouldDisplayCutIn())
        {
            // Cut-In currently displaying -> do nothing					
            if (!IsCutInVisible && timeSinceLastDeactivate > TimeBeforeNewDisplay)
            {
                launchCutIn();
            }
            // The nearest parasite is dropped after passing the test, so a parasite that arrives
            // while a cut-in is showing or the wait is running never gets its own warning.
            Parasites.RemoveAt(0);
        }

        if (IsCutInVisible)
        {
            updateCutIn();
        }
    }
}
