/*
 * Carries one Datas instance across scene loads. Start subscribes to sceneLoaded. On the next
 * load, SceneLoaded gives that same object to the loaded scene's director and then unsubscribes,
 * so each subscription serves one load. OnReturnTo clears the scores, fades out any playing music
 * and loads the title scene, going through the fade manager when one exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using AudioManager;

public class SceneLoader : MonoBehaviour
{
    /* Private Methods */

    [Header("Parameter")]
    [System.NonSerialized] public Datas datas = new();

    private void Start()
    {
        // The handler removes itself after one load, so it only covers the first scene change
        // after Start.
        SceneManager.sceneLoaded += SceneLoaded;
    }

    private void SceneLoaded(Scene next, LoadSceneMode mode)
    {
        // Matching is by scene name. A scene not listed gets nothing but still ends the
        // subscription below.
        switch (next.name)
        {
            case "SelectScene":
                FindAnyObjectByType<Select.SelectDirector>().datas = datas;
                break;
            case "GameScene":
                // Needs an active object named GameDirector in the loaded scene. GameScene also
                // copies the stage number into the director.
                var gameDirector = GameObject.Find("GameDirector").GetComponent<Game.GameDirector>();
                gameDirector.datas = datas;
                gameDirector.stageNo = datas.stageNo;
                break;
            case "RankingScene":
                FindAnyObjectByType<Ranking.RankingDirector>().datas = datas;
                break;
            case "TitleScene":
                FindAnyObjectByType<Title.TitleDirector>().datas = datas;
                break;
            case "ResultScene":
                GameObject.Find("ResultDirector").GetComponent<Result.ResultDirector>().datas = datas;
                break;
            case "EntryScene":
                FindAnyObjectByType<Entry.EntryDirector>().datas = datas;
                break;
            case "EndingScene":
                GameObject.Find("EndingDirector").GetComponent<Ending.EndingDirector>().datas = datas;
                break;
        }

        SceneManager.sceneLoaded -= SceneLoaded;
    }

    /* Public Methods */

    public void OnReturnTo()
    {
        // Reset first so the shared Datas begins the next run at zero while keeping the player's
        // settings.
        datas.ClearScores();

        // タイトル画面に戻るのでBGMがまだ再生中の場合、停止しておく。
        if (BGMManager.Instance.IsPlaying())
        {
            BGMManager.Instance.FadeOut(1.0f);
        }

        // もしフェードマネージャーが存在すればマネージャー経由でシーン遷移する。
        if (GameObject.Find("FadeManager") != null)
        {
            FadeManager.Instance.LoadScene("TitleScene", 1.0f);
        }
        else
        {
            SceneManager.LoadScene("TitleScene");
        }
    }
}
