/*
 * Holds the player's settings and run state as a plain class, not a Unity component. ClearScores
 * resets the score, the combo list and every kill counter, and leaves the name, locale, difficulty
 * and stage alone.
 */
using System.Collections.Generic;
using System.Linq;
using LocaleManager;

public class Datas
{
    /// <summary>
    /// Values are 0, 1, 2 in the order Normal, Easy, Hard, the same order as the per-difficulty
    /// arrays in Configs and Scores.
    /// </summary>
    public enum Difficulty : int
    {
        Normal,
        Easy,
        Hard
    }

    public string userName = "名無しさん";
    public string playerName = "Ohajiki_Hajiko_SD";
    public LocaleManager.LocaleManager.Locale locale;
    public bool isHeatmap = true;
    public Difficulty difficulty;
    public int playerNo;
    public int score;
    public List<int> comboCounts = new();
    public Dictionary<string, int> killCounts = new()
    {
        ["Structure"] = 0,
        ["Spider"] = 0,
        ["Frog"] = 0,
        ["Ghost"] = 0,
        ["Skeleton"] = 0,
        ["Snake"] = 0,
        ["Medusa"] = 0,
        ["Golem"] = 0,
        ["Itounus"] = 0
    };
    public int smallEnemyCount;
    public int stageNo = 1;
    public int cognomenNo = 2;
    public bool isBooted;
    public string dataDir = "YOUR_DATA";

    public void ClearScores()
    {
        score = 0;
        comboCounts.Clear();

        // Keys are copied to a list first so the loop does not enumerate the dictionary it writes
        // to.
        foreach (var key in killCounts.Keys.ToList())
        {
            killCounts[key] = 0;
        }
    }
}
