/*
 * Drives the whole game through the example's Scene in xUnit tests and checks what it prints and
 * shows. Each test starts from a fresh scene built in the constructor, with PlayerPrefs in a new
 * temporary folder and the console captured, so no best score or output carries over between
 * tests. The helpers read the current question off the newest cloud and work out its answer and
 * points from its text. They then tap a button holding a right or a wrong answer. Printed returns
 * what was printed since its last call and clears it, so each assertion sees only the output of
 * the steps just before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // A new random folder holds no highscore file, so each test starts without a saved best
        // score unless it sets one itself.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // Redirected before Scene.Load, so the start-up lines from the ads and social sign-in are
        // caught for the launch test.
        Console.SetOut(output);
        Scene.Load();
    }

    private string Printed()
    {
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<TextMesh>().text;
    }

    private static TextMesh Question()
    {
        // The cloud prefab's own "text" sits under an inactive object and is never found. A cloud
        // that is being removed stays in the scene for a while, but a copy is appended last to the
        // roots, so the last "text" found belongs to the newest cloud.
        return Object.FindObjectsOfType<TextMesh>().Last(text => text.gameObject.name == "text");
    }

    private static int Answer(string question)
    {
        // Trailing '=' and '?' are trimmed before splitting, so "7x3=?" gives 7 and 3 and the
        // answer 21, and "12/3=?" gives 4.
        int[] n = question.TrimEnd('=', '?').Split('x', '/').Select(int.Parse).ToArray();
        return question.Contains("x") ? n[0] * n[1] : n[0] / n[1];
    }

    private static int Points(string question)
    {
        // The scoring rule the tests expect: a division is worth 8, and a product under 10 is
        // worth 4, under 20 is worth 8, and otherwise 10. For example, "3x4" gives 12, worth 8.
        return question.Contains("/") ? 8 : Answer(question) < 10 ? 4 : Answer(question) < 20 ? 8 : 10;
    }

    private static string[] Buttons()
    {
        return Object.FindObjectsOfType<TextMesh>().Where(text => text.gameObject.tag == "AnswerButton").Select(text => text.text).ToArray();
    }

    private static void TapAnswer(bool right)
    {
        // FindIndex picks the first button whose match with the answer equals right, and +1 turns
        // that index into the name, since Buttons lists ButtonPrefab1 to 5 in creation order. With
        // no such button, the -1 gives ButtonPrefab0, which Tap reports as not seen.
        Scene.Tap("ButtonPrefab" + (Array.FindIndex(Buttons(), button => (button == Answer(Question().text).ToString()) == right) + 1));
    }

    private static void Play()
    {
        Scene.Tap("Play");
        Scene.Wait(1);
    }

    [Fact]
    public void LaunchShowsTheLocalizedMenuUnderTheBannerAndResendsTheBestScore()
    {
        // (?s) lets .* span lines, so this checks the order of the start-up lines, not that they
        // are adjacent.
        Assert.Matches("(?s)Unity Ads: started.*AdColony: started.*AdMob: banner shown.*Heyzap: started", Printed());
        // While ads show, the camera gives up the top tenth of the screen to the banner.
        Assert.Equal(0.9f, Camera.main.rect.height);
        Assert.Equal("Please wait|Remove\nads|- ads place -", Text("PlzWait") + "|" + Text("RemoveAds") + "|" + Text("BannerPlugText"));
        // Find skips inactive objects, so with no saved best score the high-score line is not
        // shown; after SetInt and a reload, both it and its shadow show the score, which is also
        // sent to the leaderboard again.
        Assert.Null(GameObject.Find("HighScore"));
        PlayerPrefs.SetInt("highscore", 42);
        Scene.Load();
        Assert.Equal("Highscore: 42|Highscore: 42", Text("HighScore") + "|" + Text("Shadow"));
        Assert.Contains("score 42 sent to LEADERBOARD_ID", Printed());
    }

    [Fact]
    public void PlayAsksAQuestionOnACloudAndShowsTheFiveAnswers()
    {
        Play();
        string question = Question().text;
        // The first cloud's second factor is the lowest of its range: Ax1 or C/D=2.
        Assert.Equal(question.Contains("x") ? question[0] - '0' : 2, Answer(question));
        // The buttons start far below the camera's view, so five of them in View means that
        // playing brought them all into sight.
        Assert.Equal(5, Scene.View().Count(line => line.StartsWith("ButtonPrefab")));
    }

    [Fact]
    public void RightAnswersScoreByKindAndUnlockAchievementsBeforeTheirPoints()
    {
        Play();
        int score = 0;
        HashSet<int> kinds = new HashSet<int>();
        // Answers until all four kinds of question have been seen (divisions are counted as kind
        // 0, so they are not confused with products worth 8) and the total has passed 50.
        while (kinds.Count < 4 || score < 60)
        {
            TextMesh question = Question();
            float height = question.transform.position.y;
            TapAnswer(true);
            string printed = Printed();
            Assert.Contains("sound: correctSound", printed);
            // score is still the total before this answer, so the 50-point achievement is expected
            // only once the total already stands at 50 or more, never on the answer that reaches
            // it.
            Assert.Equal(score >= 50, printed.Contains("ACHIEVEMENT_SCORE_50_ID"));
            score += Points(question.text);
            kinds.Add(question.text.Contains("/") ? 0 : Points(question.text));
            Scene.Wait(0.5f);
            Assert.NotSame(question, Question());
            // Half a second after a right answer a new question is current, and the consumed cloud
            // has risen.
            Assert.True(question.transform.position.y > height);
        }
        Scene.Wait(62);
        Assert.Equal(score.ToString(), Text("ScoreNum"));
    }

    [Fact]
    public void AWrongAnswerCostsHalfTheCloudNeverBelowZeroAndLocksTheButtonsForTwoSeconds()
    {
        Play();
        TextMesh question = Question();
        float x = question.transform.position.x;
        TapAnswer(false);
        Assert.Contains("sound: wrongSound", Printed());
        // After a wrong answer, exactly one button is drawn with the wrong material and the right
        // answer's button with the correct one; Scene.Load named each material after Main's field.
        Assert.Single(Scene.View(), line => line.EndsWith("(buttonWrong)"));
        Assert.Single(Scene.View(), line => line.EndsWith(": " + Answer(question.text) + " (buttonCorrect)"));
        Scene.Wait(0.25f);
        // The cloud is shaking, so its x has moved from where it rested.
        Assert.NotEqual(x, question.transform.position.x);
        TapAnswer(true);
        // A right answer during the lock is ignored: no sound at all.
        Assert.DoesNotContain("sound:", Printed());
        Scene.Wait(2.5f);
        Assert.NotSame(question, Question());

        int score = Points(Question().text);
        TapAnswer(true);
        Scene.Wait(0.5f);
        // The first wrong answer came at a score of zero and left it there. Here, one right answer
        // adds its points and a wrong one takes half of the next cloud's points, rounded down: for
        // example, 8 for "3x4", minus 4 for a division, leaves 4.
        score -= Points(Question().text) / 2;
        TapAnswer(false);
        Scene.Wait(62);
        Assert.Equal(score.ToString(), Text("ScoreNum"));
    }

    [Fact]
    public void RoundEndKeepsOnlyAHigherScoreAsTheBestAcrossARestart()
    {
        Play();
        int score = Points(Question().text);
        TapAnswer(true);
        Printed();
        Scene.Wait(62);
        Assert.Equal("New high score: " + score, Text("Score") + ": " + Text("ScoreNum"));
        // Waiting 62 seconds ends the round; the end screen then names the score a new best and
        // draws the high-score medal.
        Assert.Contains("Medal (medalHighScore)", Scene.View());
        // The high-score sound comes before the score is sent, and the banner is requested again
        // after that.
        Assert.Matches("(?s)winHighscoreSound.*score " + score + " sent to.*AdMob: banner loaded", Printed());
        Scene.Load();
        Play();
        Scene.Wait(61);
        Assert.Equal("Score", Text("Score"));
        // With no answers, the second round scores 0, which is not higher, so the plain title,
        // medal and sound appear and the saved best stays.
        Assert.Contains("Medal (medalNormal)", Scene.View());
        Assert.Contains("sound: winSound", Printed());
        Assert.Equal("Highscore: " + score, Text("HighScore"));
    }

    [Fact]
    public void RepeatShowsAtMostOneAdEveryThirtySecondsFromTheFirstReadyNetwork()
    {
        Scene.Tap("Play");
        Repeat("AdMob: interstitial shown");
        // These ready flags are static, but the next test's Scene.Load sets them again when the
        // networks start and the interstitial loads. Showing an interstitial requests the next one
        // at once, so AdMob must be cleared by hand to reach AdColony.
        InterstitialAd.ready = false;
        Repeat("AdColony: video shown");
        AdColony.ready = false;
        Repeat("Unity Ads: video shown");
        Advertisement.ready = false;
        Repeat(null);
    }

    /// <summary>
    /// After a full round, a Repeat that shows an ad leaves no cloud in play, and a second Repeat
    /// starts the round; with no network ready, one Repeat starts it.
    /// </summary>
    private void Repeat(string ad)
    {
        Scene.Wait(61);
        Printed();
        Scene.Tap("Repeat");
        if (ad != null)
        {
            Assert.Contains(ad, Printed());
            Assert.Empty(Object.FindObjectsOfType<Cloud>());
            Scene.Tap("Repeat");
        }
        Assert.NotEmpty(Object.FindObjectsOfType<Cloud>());
    }

    [Fact]
    public void BackAndMenuReturnToTheMenuAndBackOnTheMenuQuits()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Play();
        TapAnswer(false);
        Scene.Back();
        Scene.Wait(3);
        // Back in the middle of a round returns to the menu and clears every cloud.
        Assert.Empty(Object.FindObjectsOfType<Cloud>());
        Play();
        TapAnswer(false);
        Scene.Back();
        Scene.Wait(1);
        Scene.Tap("Play");
        TextMesh question = Question();
        Scene.Wait(2);
        Assert.Same(question, Question());
        Scene.Wait(59);
        Scene.Tap("Menu");
        Scene.Wait(1);
        Assert.Contains("Play", Scene.View());
        Assert.False(quit);
        Scene.Back();
        // Menu on the end screen leads back to the menu, and only Back there raises quitting.
        Assert.True(quit);
    }

    [Fact]
    public void RemoveAdsWaitsForTheStoreAndOnlyAPaidAnswerRemovesTheAds()
    {
        Scene.Tap("Baloon");
        Scene.Wait(1);
        Scene.Back();
        // Back during the purchase leaves the wait screen showing.
        Assert.Contains("PlzWait: Please wait", Scene.View());
        Scene.Wait(2);
        Assert.Contains("Store: remove_ads not bought", Printed());
        Assert.Contains("Baloon", Scene.View());

        Store.answerPaid = true;
        Scene.Tap("Baloon");
        // Store reads answerPaid when asked, so clearing it right after the tap does not change
        // this answer.
        Store.answerPaid = false;
        Scene.Wait(3);
        Assert.Contains("AdMob: banner hidden", Printed());
        Assert.Null(GameObject.Find("Baloon"));
        Scene.Load();
        // After a reload, the balloon stays gone, the camera takes the whole screen, and the
        // banner is not shown again.
        Assert.Null(GameObject.Find("Baloon"));
        Assert.Equal(1f, Camera.main.rect.height);
        Assert.DoesNotContain("AdMob: banner shown", Printed());
    }

    [Fact]
    public void TheFiveAnswersHoldTheRightOneOnceAtEveryPlaceInTheTimesTable()
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
        foreach (int answer in (int[])typeof(Main).GetField("allAnswers", flags).GetValue(Main.Instance))
        {
            typeof(Main).GetField("trueAnswer", flags).SetValue(Main.Instance, answer);
            // Sets each value of allAnswers as the right answer and rebuilds the labels directly,
            // without playing a round.
            typeof(Main).GetMethod("UpdateButtonsText", flags).Invoke(Main.Instance, null);
            Assert.Equal(5, Buttons().Distinct().Count());
            // Five different labels, with the right answer among them exactly once.
            Assert.Single(Buttons(), answer.ToString());
        }
    }
}
