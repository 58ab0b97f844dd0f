/*
 * Runs a timed arithmetic quiz as a Unity component on an object that carries a camera. Touches
 * are raycast and dispatched by collider tag. StartGame begins a 60-second round, and each
 * SpawnNextCloud places a cloud with a multiplication or division question while UpdateButtonsText
 * fills five answer buttons from a table built in Start, so Start must run before any round. A
 * phase field decides where Update glides the camera and when the round ends. Score, high score
 * and the ads flag are kept in PlayerPrefs behind lazily loaded caches.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;

public class Main : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the component that woke; reached through Instance.
    /// </summary>
    private static Main instance;
    public static Main Instance { get { return instance; } }

    public GameObject cloudPrefab;
    public Material buttonGood;
    public Material buttonCorrect;
    public Material buttonWrong;
    public Material medalNormal;
    public Material medalHighScore;
    public AudioClip clickSound;
    public AudioClip wrongSound;
    public AudioClip correctSound;
    public AudioClip winSound;
    public AudioClip winHighscoreSound;

    private AudioSource audioSource;
    private GameObject buttons;
    private TextMesh highScoreGo;
    /// <summary>
    /// -1 marks "not yet read"; the HighScore getter loads PlayerPrefs on first use.
    /// </summary>
    private int highScoreCache = -1;
    /// <summary>
    /// Same sentinel scheme as highScoreCache, backing AdsShow.
    /// </summary>
    private int adsShowCache = -1;
    private bool adMobHeyzap = true;

    /// <summary>
    /// Selects what Update animates and whether a delayed spawn still acts; it is changed only in
    /// StartGame, EndGame, GoMainMenu and GoWait.
    /// </summary>
    private PhaseEnum phase;
    private int score;
    /// <summary>
    /// Points the current question is worth: added on a right answer, half of it subtracted on a
    /// wrong one.
    /// </summary>
    private int nextScore;

    /// <summary>
    /// Random spot near the camera where the current cloud sits; Update moves the camera toward it.
    /// </summary>
    private Vector3 nextPoint;
    private GameObject nextCloud;

    /// <summary>
    /// Correct answer for the current cloud; it is always one of allAnswers, since factors and
    /// quotients come from 1 to 9.
    /// </summary>
    private int trueAnswer;
    /// <summary>
    /// The 36 distinct products of 1..9 by 1..9, built in Start; the buttons show five neighbouring
    /// entries.
    /// </summary>
    private int[] allAnswers;
    private int[] currentAnswers;
    /// <summary>
    /// Set after a wrong answer so further answer taps are ignored until UpdateButtonsText clears
    /// it for the next cloud.
    /// </summary>
    private bool lockButtons;

    /// <summary>
    /// realtimeSinceStartup at the last phase change; drives the round timer and the end-screen
    /// count-up.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Clouds spawned this round; widens the range of the second factor as the round goes on.
    /// </summary>
    private int cloudNum;

    /// <summary>
    /// Time.time of the last ad shown; ShowAd waits 30 seconds after it.
    /// </summary>
    private float lastTimeShow;

    private Mode currentMode;

    void UpdateMode()
    {
        // Random.Range(0, 10) yields 0 to 9, so values 0 to 4 pick division: an even split.
        currentMode = (Random.Range(0, 10) < 5) ? Mode.Divide : Mode.Multiply;
    }

    private enum Mode
    {
        Divide,
        Multiply
    }

    private enum PhaseEnum
    {
        Menu,
        Game,
        EndGame,
        Wait
    }

    /// <summary>
    /// Sets the shared instance and configures the ad providers before Start runs.
    /// </summary>
    void Awake()
    {
        instance = this;
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize("UNITY_ADS_GAME_ID");
        }
        AdColony.Configure("1", "ADCOLONY_APP_ID", new string[] { "ADCOLONY_ZONE_ID" });
    }

    // Use this for initialization
    void Start()
    {
        Localization.Init();
        ApplyLocalization();

        // Touches reach ObjectTouched through this handler.
        TouchHelper.Instance.OnTouchDown += Instance_OnTouchDown;
        audioSource = GetComponent<AudioSource>();
        buttons = transform.Find("buttons").gameObject;
        // Looked up before CheckHighScoreVisible, which writes into it.
        highScoreGo = GameObject.Find("HighScore").GetComponent<TextMesh>();
        CheckHighScoreVisible();

        // With ads on the banner is shown; otherwise the "Baloon" object is hidden.
        if (AdsShow)
        {
            AdMobSelector.Instance.Show();
        }
        else
        {
            GameObject.Find("Baloon").SetActive(false);
        }
        UpdateScreenViewport();

        // init all answers
        List<int> _allAnswers = new List<int>();
        // Products are added in first-seen order, so the array is only roughly ascending: after
        // 1..9 and 10, 12, 14, 16, 18 from the 2 row, the 3 row adds 15, 21, 24, 27. Repeats such
        // as 12 (2x6, 3x4) are skipped, leaving 36 entries.
        for (int n1 = 1; n1 < 10; n1++)
        {
            for (int n2 = 1; n2 < 10; n2++)
            {
                if (!_allAnswers.Contains(n1 * n2)) _allAnswers.Add(n1 * n2);
            }
        }

        allAnswers = _allAnswers.ToArray();

        Heyzap.HeyzapAds.Start("HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
    }

    private void ApplyLocalization()
    {
        foreach (TextMesh t in GameObject.Find("PlzWait").GetComponentsInChildren<TextMesh>())
        {
            t.text = L._("please_wait");
        }
        // Localized strings hold a literal backslash-n, turned into a real line break for the
        // TextMesh.
        GameObject.Find("RemoveAds").GetComponentInChildren<TextMesh>().text = L._("remove_ads").Replace("\\n", "\n");
        GameObject.Find("BannerPlugText").GetComponentInChildren<TextMesh>().text = "- " + L._("ads_place").Replace("\\n", "\n") + " -";
    }

    /// <summary>
    /// Cached in highScoreCache; the setter writes and saves PlayerPrefs at once.
    /// </summary>
    int HighScore
    {
        get
        {
            if (highScoreCache < 0)
            {
                highScoreCache = PlayerPrefs.GetInt("highscore", 0);
            }
            return highScoreCache;
        }
        set
        {
            highScoreCache = value;
            PlayerPrefs.SetInt("highscore", value);
            PlayerPrefs.Save();
        }
    }
    private void UpdateScreenViewport()
    {
        // With ads on the camera draws only the lower 90% of the screen, leaving the top tenth
        // outside its viewport.
        if (AdsShow)
        {
            GetComponent<Camera>().rect = new Rect(0, 0, 1, 0.9f);
        }
        else
        {
            GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);
        }
    }

    /// <summary>
    /// Defaults to true when the "ads" key is missing; the setter persists the choice, resizes the
    /// viewport and shows or hides the banner.
    /// </summary>
    public bool AdsShow
    {
        get
        {
            if (adsShowCache < 0)
            {
                adsShowCache = PlayerPrefs.GetInt("ads", 1);
            }
            return adsShowCache != 0;
        }
        set
        {
            adsShowCache = value ? 1 : 0;
            PlayerPrefs.SetInt("ads", adsShowCache);
            PlayerPrefs.Save();
            UpdateScreenViewport();
            if (value)
            {
                AdMobSelector.Instance.Show();
            }
            else
            {
                GameObject.Find("Baloon").SetActive(false);
                AdMobSelector.Instance.Hide();
            }
        }
    }

    private void CheckHighScoreVisible()
    {
        // A high score of 0 means none is recorded, so the label stays hidden; otherwise the text
        // and its "Shadow" copy get the same string and the score is reported to the leaderboard
        // on every call.
        if (HighScore == 0)
        {
            highScoreGo.gameObject.SetActive(false);
        }
        else
        {
            highScoreGo.gameObject.SetActive(true);
            highScoreGo.text = L._("highscore") + ": " + HighScore.ToString();
            highScoreGo.transform.FindChild("Shadow").GetComponent<TextMesh>().text = L._("highscore") + ": " + HighScore.ToString();
            GPServicesHelper.Instance.ReportScore("LEADERBOARD_ID", HighScore);
        }
    }

    void Instance_OnTouchDown(Vector2 pos, int finger)
    {
        // The ray comes from Camera.main; only the nearest collider hit is handled.
        Ray r = Camera.main.ScreenPointToRay(new Vector3(pos.x, pos.y));
        RaycastHit hit;

        if (Physics.Raycast(r, out hit))
        {
            Debug.DrawRay(r.origin, r.direction);
            ObjectTouched(hit.collider.gameObject);
        }


    }

    void ObjectTouched(GameObject obj)
    {
        Debug.Log("Object touched: " + obj.name);

        // Each branch is keyed on the collider's tag; an object has one tag, so at most one branch
        // runs.
        if (obj.tag == "Play")
        {
            audioSource.PlayOneShot(clickSound);
            StartGame();
        }
        if (obj.tag == "AnswerButton" && !lockButtons)
        {
            // The button's value is read back from its label text, so labels must be plain
            // integers, as UpdateButtonsText writes them.
            if (int.Parse(obj.transform.GetComponentInChildren<TextMesh>().text) != trueAnswer)
            {
                audioSource.PlayOneShot(wrongSound);
                // On a wrong answer taps lock, the next cloud comes two seconds later via the
                // coroutine, and every button holding trueAnswer is given the correct material.
                lockButtons = true;
                StartCoroutine("SpawnNextCloudDelay", 2.0f);
                nextCloud.SendMessage("Shake");
                obj.renderer.sharedMaterial = buttonWrong;

                for (int i = 0; i < 5; i++)
                {
                    if (currentAnswers[i] == trueAnswer)
                    {
                        buttons.transform.GetChild(i).renderer.sharedMaterial = buttonCorrect;
                    }
                }
                // Half the question's value is lost, truncated and floored at zero: worth 10 with
                // score 3 gives 3 − 5, clamped to 0.
                score = Mathf.Max(0, score - (int)(nextScore * 0.5f));

            }
            else
            {
                // Runs on the score before this answer is added; the final score is checked again
                // in EndGame.
                CheckAchievements(score);

                audioSource.PlayOneShot(correctSound);
                score += nextScore;
                nextCloud.SendMessage("Consume");
                SpawnNextCloud();
            }
        }
        if (obj.tag == "RepeatButton")
        {
            audioSource.PlayOneShot(clickSound);
            // A new round starts only if no ad was shown.
            if (!ShowAd())
            {
                StartGame();
            }
        }
        if (obj.tag == "MenuButton")
        {
            audioSource.PlayOneShot(clickSound);
            GoMainMenu();
        }
        if (obj.tag == "BaloonButton")
        {
            audioSource.PlayOneShot(clickSound);
            // The wait phase holds until IAPManager reports it is no longer busy, then Update
            // returns to the menu.
            IAPManager.Instance.RemoveBanner();
            GoWait();


        }
    }

    #region adcolony

    /// <summary>
    /// Shows at most one ad per 30 seconds of Time.time, trying the AdMob interstitial, then the
    /// AdColony video, then Unity Ads, and returns true only if one was shown; lastTimeShow starts
    /// at 0, so no ad appears in the first 30 seconds.
    /// </summary>
    private bool ShowAd()
    {
        if (Time.time > lastTimeShow + 30 /* sec */)
        {
            if (AdMobSelector.Instance.InterstitalReady())
            {
                lastTimeShow = Time.time;
                AdMobSelector.Instance.ShowInterstital();
                return true;
            }
            else if (AdColony.IsVideoAvailable("ADCOLONY_ZONE_ID"))
            {
                lastTimeShow = Time.time;
                AdColony.ShowVideoAd("ADCOLONY_ZONE_ID");
                return true;
            }
            else if (Advertisement.IsReady())
            {
                lastTimeShow = Time.time;
                Advertisement.Show();
                return true;
            }

        }
        return false;
    }

    #endregion

    /// <summary>
    /// Like GoMainMenu and EndGame, it drops the buttons to y -5 and resets the camera, and Update
    /// then glides it toward this phase's target at y 40.
    /// </summary>
    public void GoWait()
    {
        phase = PhaseEnum.Wait;
        startTime = Time.realtimeSinceStartup;
        buttons.transform.localPosition = new Vector3(0, -5, 0);
        transform.localPosition = new Vector3(0, 35, 0);
        transform.rotation = Quaternion.identity;

    }
    public void GoMainMenu()
    {
        // Leaving a round removes its current cloud immediately.
        if (nextCloud != null)
        {
            Destroy(nextCloud);
        }
        phase = PhaseEnum.Menu;
        startTime = Time.realtimeSinceStartup;
        buttons.transform.localPosition = new Vector3(0, -5, 0);
        transform.localPosition = new Vector3(0, -5, 0);
        transform.rotation = Quaternion.identity;
    }

    private void StartGame()
    {
        // A delayed spawn left over from a wrong answer in the last round would otherwise add a
        // second cloud, since the phase is Game again.
        StopCoroutine("SpawnNextCloudDelay");
        phase = PhaseEnum.Game;
        startTime = Time.realtimeSinceStartup;
        score = 0;
        cloudNum = 0;
        transform.localPosition = new Vector3(0, 0, 5);
        transform.rotation = Quaternion.identity;
        SpawnNextCloud();
    }

    /// <summary>
    /// Thresholds are checked independently, so reaching 160 unlocks the 50 through 150
    /// achievements together, and already unlocked ones are requested again on each call.
    /// </summary>
    private void CheckAchievements(int score)
    {
        if (score >= 50)
        {
            Achievements.Unlock("ACHIEVEMENT_SCORE_50_ID");
        }
        if (score >= 100)
        {
            Achievements.Unlock("ACHIEVEMENT_SCORE_100_ID");
        }
        if (score >= 150)
        {
            Achievements.Unlock("ACHIEVEMENT_SCORE_150_ID");
        }
        if (score >= 200)
        {
            Achievements.Unlock("ACHIEVEMENT_SCORE_200_ID");
        }
        if (score >= 250)
        {
            Achievements.Unlock("ACHIEVEMENT_SCORE_250_ID");
        }
        if (score >= 300)
        {
            Achievements.Unlock("ACHIEVEMENT_SCORE_300_ID");
        }
        if (score >= 350)
        {
            Achievements.Unlock("ACHIEVEMENT_SCORE_350_ID");
        }


    }

    private void EndGame()
    {
        if (nextCloud != null)
        {
            Destroy(nextCloud);
        }
        phase = PhaseEnum.EndGame;
        startTime = Time.realtimeSinceStartup;
        buttons.transform.localPosition = new Vector3(0, -5, 0);
        transform.localPosition = new Vector3(0, 15, 0);
        transform.rotation = Quaternion.identity;

        CheckAchievements(score);

        string scoreText = L._("score");
        // Only a strictly higher score counts; matching the record plays the normal sound and
        // shows the normal medal.
        if (score > HighScore)
        {
            audioSource.PlayOneShot(winHighscoreSound);
            HighScore = score;
            CheckHighScoreVisible();
            GameObject.Find("Medal").renderer.sharedMaterial = medalHighScore;
            scoreText = L._("new_highscore");
            GPServicesHelper.Instance.ReportScore("LEADERBOARD_ID", score);
        }
        else
        {
            audioSource.PlayOneShot(winSound);
            GameObject.Find("Medal").renderer.sharedMaterial = medalNormal;
        }
        foreach (TextMesh t in GameObject.Find("Score").GetComponentsInChildren<TextMesh>())
        {
            t.text = scoreText;
        }

        AdMobSelector.Instance.RefreshAd();

    }

    /// <summary>
    /// Whole seconds left of a 60-second round, truncated and floored at 0: 12.7 s after the start
    /// gives 60 − 12 = 48.
    /// </summary>
    int GetLevelTimeLeft()
    {
        int maxLevelTime = 60; /* sec */
        return Mathf.Max(0, maxLevelTime - (int)(Time.realtimeSinceStartup - startTime));
    }

    IEnumerator SpawnNextCloudDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Checking the phase means a pending spawn does nothing once the round has ended or the
        // menu is open.
        if (phase == PhaseEnum.Game)
        {
            SpawnNextCloud();
        }
    }

    void SpawnNextCloud()
    {

        UpdateMode();
        // The previous cloud is destroyed after one second rather than at once, so it lingers
        // while the next one is built.
        if (nextCloud != null)
        {
            Destroy(nextCloud, 1);
        }
        // Each cloud lands within ±2 units on each axis of a point 5 units ahead in z of the
        // camera's current position.
        nextPoint = new Vector3(
            transform.position.x + Random.Range(-2f, 2f),
            transform.position.y + Random.Range(-2f, 2f),
            transform.position.z + 5 + Random.Range(-2f, 2f));

        nextCloud = Instantiate(cloudPrefab, nextPoint + new Vector3(0, 0.35f, 1.2f), Quaternion.identity) as GameObject;

        int result = 0;
        int mul1 = 0, mul2 = 0;

        if (currentMode == Mode.Multiply)
        {
            // Int Random.Range excludes its upper bound: mul1 is 2..9, and mul2 is
            // 1..min(cloudNum+1, 9), so the first cloud is always N x 1 and from the ninth cloud
            // on the full table is used.
            mul1 = Random.Range(2, 10);
            mul2 = Random.Range(1, Mathf.Min(cloudNum + 2, 10));
            result = mul1 * mul2;
            trueAnswer = mul1 * mul2;

            // Points scale with the product: 7 gives 4, 18 gives 8, 20 and above give 10.
            if (trueAnswer < 10)
                nextScore = 4;
            else if (trueAnswer < 20)
                nextScore = 8;
            else
                nextScore = 10;
        }
        else
        {
            int divisor = Random.Range(2, 10);
            // Division is built from a product: divisor * mul2 / divisor = mul2. The quotient is
            // always between 2 and 9, so it is in allAnswers.
            mul2 = Random.Range(2, Mathf.Min(cloudNum + 2, 10));

            Debug.Log(divisor + " " + mul2);
            result = divisor * mul2;
            mul1 = divisor;
            trueAnswer = mul2;
            // Every division question is worth 8 points, whatever its size.
            nextScore = 8;
        }

        Debug.Log("true answer: " + trueAnswer + " " + currentMode);
        string text = string.Empty;
        if (currentMode == Mode.Multiply)
        {
            text = string.Format("{0}x{1}=?", mul1, mul2);
        }
        else
        {
            // Division shows the product over the divisor, e.g. 24/6=? with trueAnswer 4.
            text = string.Format("{0}/{1}=?", result, mul1);
        }
        nextCloud.transform.Find("text").GetComponent<TextMesh>().text = text;

        // Buttons drop out of view, and Update slides them back to y 0.
        buttons.transform.localPosition = new Vector3(0, -5, 0);
        UpdateButtonsText();

        // Incremented after use, so the first cloud of a round sees cloudNum 0.
        cloudNum++;
    }

    private void UpdateButtonsText()
    {
        // trueAnswer is always in allAnswers, so the search finds it; its position anchors a
        // five-entry window.
        int trueAnswerIndex = 0;
        for (int i = 0; i < allAnswers.Length; i++)
        {
            if (allAnswers[i] == trueAnswer)
            {
                trueAnswerIndex = i;
                break;
            }
        }

        // The window starts two entries before the answer, kept inside the array: for 2 at index 1
        // it starts at 0 (1, 2, 3, 4, 5); for 81 at index 35 of 36 it starts at 33 and is pulled
        // back by 2 to 31.
        int startDataChunk = trueAnswerIndex - 2;
        if (startDataChunk < 0) startDataChunk = 0;
        if ((startDataChunk + 5) >= (allAnswers.Length))
        {
            startDataChunk -= (startDataChunk + 5) - allAnswers.Length;
        }

        currentAnswers = new int[5];
        for (int i = 0; i < 5; i++)
        {
            currentAnswers[i] = allAnswers[startDataChunk + i];
        }

        // Without shuffling, the answer would usually sit on the third button.
        Shuffle(currentAnswers);

        for (int i = 0; i < 5; i++)
        {
            foreach (TextMesh t in
                 buttons.transform.FindChild("ButtonPrefab" + (i + 1)).GetComponentsInChildren<TextMesh>())
            {
                t.text = currentAnswers[i].ToString();
            }
        }

        foreach (Transform t in buttons.transform)
        {
            t.renderer.sharedMaterial = buttonGood;
        }

        lockButtons = false;

    }

    /// <summary>
    /// Makes 2n − 1 random swaps, 9 for five answers; both picks may land on the same index, making
    /// that swap a no-op.
    /// </summary>
    private void Shuffle<T>(T[] array)
    {
        for (int i = array.Length * 2; i > 1; i--)
        {
            int n1 = Random.Range(0, array.Length);
            int n2 = Random.Range(0, array.Length);

            var tmp = array[n1];
            array[n1] = array[n2];
            array[n2] = tmp;
        }
    }

    void Update()
    {
        // In the menu this quits; during a purchase wait it is ignored; otherwise it returns to
        // the menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (phase == PhaseEnum.Menu)
            {
                Application.Quit();
            }
            else if (phase != PhaseEnum.Wait)
            {
                GoMainMenu();
            }
        }


        if (phase == PhaseEnum.Menu)
        {
            // Lerp by deltaTime*5 each frame moves the camera a fixed fraction of the remaining
            // distance, easing it toward the target.
            transform.position = Vector3.Lerp(transform.position, new Vector3(0, 0, 0), Time.deltaTime * 5);
        }
        else if (phase == PhaseEnum.Wait)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(0, 40, 0), Time.deltaTime * 5);
            if (!IAPManager.Instance.IsBusy)
            {
                GoMainMenu();
            }
        }
        else if (phase == PhaseEnum.EndGame)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(0, 10, 0), Time.deltaTime * 3);
            // The shown score counts up over two seconds: a score of 40 shows 20 after one second
            // and 40 from two seconds on.
            float t = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / 2);
            foreach (TextMesh tm in GameObject.Find("ScoreNum").GetComponentsInChildren<TextMesh>())
            {
                tm.text = ((int)(score * t)).ToString();
            }
        }
        else if (phase == PhaseEnum.Game)
        {

            int gameTimeLeft = GetLevelTimeLeft();
            // EndGame runs once because it changes the phase; returning skips the code below,
            // which reads nextCloud after EndGame has destroyed it.
            if (gameTimeLeft == 0)
            {
                EndGame();
                return;
            }
            // The camera drifts to nextPoint with a small, slow sine bob and turns toward a point
            // 0.3 below the cloud.
            transform.position = Vector3.Lerp(transform.position, nextPoint +
                                              new Vector3(Mathf.Cos(Time.timeSinceLevelLoad * 0.3f) * 0.04f,
                                                   Mathf.Sin(Time.timeSinceLevelLoad * 0.25f) * 0.05f), Time.deltaTime * 3);

            Vector3 shakePoint = nextCloud.transform.position + Vector3.down * 0.3f;
            transform.rotation = Quaternion.Lerp(transform.rotation,
                Quaternion.LookRotation((shakePoint - transform.position).normalized), Time.deltaTime * 2);
            buttons.transform.localPosition = Vector3.Lerp(buttons.transform.localPosition, new Vector3(0, 0, 0), Time.deltaTime * 5);
        }
    }
}
