using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tuning table for the game, stored as an asset. Unity serializes the plain arrays here, so values
/// saved in the asset can override these initializers. It does not serialize readonly fields, Lists
/// of arrays or Dictionaries, so those always come from the code below. Every per-difficulty table
/// is ordered Normal, Easy, Hard, matching Datas.Difficulty values 0, 1 and 2. Easy is usually half
/// of Normal and Hard 1.5 times Normal: spider walk acceleration {12, 15} becomes {6, 7.5} on Easy
/// and {18, 22.5} on Hard. Spawn gaps and timers run the other way, so spider spawn times {1, 3}
/// become {1.5, 4.5} on Easy and {0.5, 1.5} on Hard. Each two-element range holds the lower bound
/// at [0] and the upper bound at [1].
/// </summary>
[CreateAssetMenu(fileName = "Configs", menuName = "Configs")]
public class Configs : ScriptableObject
{
    /* Player */
    public readonly List<Dictionary<string, string>> characterInfos = new()
    {
        new()
        {
            // Every entry must carry all seven keys, because localeNames, localeStatuses and
            // localeHobbies store these key names. Datas.playerName defaults to the first entry's
            // "name" value. Being readonly only fixes the list reference; the entries can still be
            // changed.
            ["name"] = "Ohajiki_Hajiko_SD",
            ["jName"] = "おはじきはじ子",
            ["eName"] = "Ohajiki Hajiko",
            ["jStatus"] = "フリーター：19歳",
            ["eStatus"] = "Freeter : age 19",
            ["jHobby"] = "おはじき・読書",
            ["eHobby"] = "Ohajiki. Reading"
        },
        new()
        {
            ["name"] = "JK_Reiko_SD",
            ["jName"] = "JK麗子",
            ["eName"] = "JK Reiko",
            ["jStatus"] = "高校生：17歳",
            ["eStatus"] = "HighScool : age 17",
            ["jHobby"] = "ラクロス・カラオケ",
            ["eHobby"] = "Lacrosse. Karaoke"
        },
        new()
        {
            ["name"] = "DK_Takuya_SD",
            ["jName"] = "DK拓哉",
            ["eName"] = "DK Takuya",
            ["jStatus"] = "高校生：17歳",
            ["eStatus"] = "HighSchool : age 17",
            ["jHobby"] = "ゲーム・音楽鑑賞",
            ["eHobby"] = "Game. Listening Music"
        },
        new()
        {
            ["name"] = "Kidori_Yuji_SD",
            ["jName"] = "貴鳥優志",
            ["eName"] = "Kidori Yuji",
            ["jStatus"] = "大学院生：23歳",
            ["eStatus"] = "Graduate : age 23",
            ["jHobby"] = "チェス・乗馬",
            ["eHobby"] = "Chess. Horse Riding"
        },
        new()
        {
            ["name"] = "Sato_Sasara_SD",
            ["jName"] = "さとうささら",
            ["eName"] = "Sato Sasara",
            ["jStatus"] = "自称高校生：自称16歳",
            ["eStatus"] = "HigSchool : age 16",
            ["jHobby"] = "もんじゃ焼き・アイス",
            ["eHobby"] = "Monjyayaki. Icecleam"
        },
        new()
        {
            ["name"] = "Yurinya-",
            ["jName"] = "ゆりニャー",
            ["eName"] = "Yurinya-",
            ["jStatus"] = "女の子：？歳",
            ["eStatus"] = "girl : age ?",
            ["jHobby"] = "ファッション・デザイン",
            ["eHobby"] = "Fashion. Design",
        }
    };

    /* Task */
    public List<string[]> taskTexts = new()
    {
        new string[]
        {
            "1分間なんとかして耐えろ！",
            "制限時間内に宝箱を開けろ！",
            "目玉焼きを作って食べよう！",
            "ラスボスをこっぱみじんにしろ！",
            "船を乗っ取って島から脱出しろ！",
        },
        new string[]
        {
            "Try to survive for 1 minute!",
            "Open the treasure chest within time limit!",
            "Let's make fried eggs and eat them!" ,
            "Break the last boss into pieces!!",
            "Take over the ship and escape from the island!"
        }
    };

    /* Difficulty */
    public string[] difficultyLevels = new string[] { "Normal", "Easy", "Hard" };
    /// <summary>
    /// Holds one "#RRGGBB" colour per difficultyLevels entry at the same index, so both arrays must
    /// stay the same length and order.
    /// </summary>
    public string[] difficultyColors = new string[] { "#008000", "#0000FF", "#B03060" };

    /* Locale */
    // jName, eName, jStatus, eStatus, jHobby, eHobby
    public string[] localeNames = new string[]
    {
        "jName",
        "eName"
    };

    /// <summary>
    /// Same layout as localeNames: [0] is the Japanese key and [1] the English key into
    /// characterInfos entries.
    /// </summary>
    public string[] localeStatuses = new string[]
    {
        "jStatus",
        "eStatus"
    };

    /// <summary>
    /// Same layout as localeNames: [0] is the Japanese key and [1] the English key into
    /// characterInfos entries.
    /// </summary>
    public string[] localeHobbies = new string[]
    {
        "jHobby",
        "eHobby"
    };

    /* Enemy */

    /* Spider */
    /*          (Normal, Easy, Hard)            */
    public List<float[]> spiderGenTimeRanges = new()
    {
        new float[] {1.0f, 3.0f},       // [0]: (Normal)
        new float[] {1.5f, 4.5f},       // [1]: (Easy)
        new float[] {0.5f, 1.5f}        // [2]: (Hard)
    };

    /*              (Normal, Easy, Hard)               */
    public List<float[]> spiderWalkAccelRanges = new()
    {
        new float[] {12.0f, 15.0f},       // [0]: (Normal)
        new float[] {6.0f, 7.5f},         // [1]: (Easy)
        new float[] {18.0f, 22.5f}        // [2]: (Hard)
    };

    /*                (Normal, Easy, Hard)               */
    public float[] spiderDamagePoints = new float[]
    {
        0.01f,         // [0]: (Normal)
        0.005f,        // [1]: (Easy)
        0.015f         // [2]: (Hard)
    };

    /*           (Normal, Easy, Hard)    */
    public int[] spiderHPs = new int[]
    {
        1,     // [0]: (Normal)
        1,      // [1]: (Easy)
        2       // [2]: (Hard)
    };

    /* Frog */
    /*          (Normal, Easy, Hard)            */
    public List<float[]> frogGenTimeRanges = new()
    {
        new float[] {5.0f, 10.0f},       // [0]: (Normal)
        new float[] {7.5f, 15.0f},       // [1]: (Easy)
        new float[] {2.5f, 5.0f}         // [2]: (Hard)
    };

    /*          (Normal, Easy, Hard)          */
    public List<float[]> frogIdleTimeRanges = new()
    {
        new float[] {3.0f, 7.0f},       // [0]: (Normal)
        new float[] {4.5f, 10.5f},       // [1]: (Easy)
        new float[] {1.5f, 3.5f}         // [2]: (Hard)
    };

    /*            (Normal, Easy, Hard)          */
    public List<float[]> frogMoveTimeRanges = new()
    {
        new float[] {7.0f, 10.0f},       // [0]: (Normal)
        new float[] {10.5f, 15.0f},       // [1]: (Easy)
        new float[] {3.5f, 5.0f}         // [2]: (Hard)
    };

    /*                (Normal, Easy, Hard)               */
    public float[] frogDamagePoints = new float[]
    {
        0.02f,         // [0]: (Normal)
        0.01f,        // [1]: (Easy)
        0.03f         // [2]: (Hard)
    };

    /*           (Normal, Easy, Hard)    */
    public int[] frogHPs = new int[]
    {
        2,     // [0]: (Normal)
        1,      // [1]: (Easy)
        3       // [2]: (Hard)
    };

    /* Ghost */
    /*          (Normal, Easy, Hard)            */
    public List<float[]> ghostGenTimeRanges = new()
    {
        new float[] {2.0f, 4.0f},       // [0]: (Normal)
        new float[] {3.0f, 6.0f},       // [1]: (Easy)
        new float[] {1.0f, 2.0f}        // [2]: (Hard)
    };

    /*              (Normal, Easy, Hard)               */
    public List<float[]> ghostFlyAccelRanges = new()
    {
        new float[] {6.0f, 9.0f},       // [0]: (Normal)
        new float[] {3.0f, 4.5f},       // [1]: (Easy)
        new float[] {9.0f, 13.5f}       // [2]: (Hard)
    };

    /*          (Normal, Easy, Hard)          */
    public List<float[]> ghostIdleTimeRanges = new()
    {
        new float[] {2.0f, 4.0f},       // [0]: (Normal)
        new float[] {3.0f, 6.0f},       // [1]: (Easy)
        new float[] {1.0f, 2.0f}         // [2]: (Hard)
    };

    /*            (Normal, Easy, Hard)           */
    public List<float[]> ghostFlyTimeRanges = new()
    {
        new float[] {3.0f, 6.0f},       // [0]: (Normal)
        new float[] {4.5f, 9.0f},       // [1]: (Easy)
        new float[] {1.5f, 3.0f}         // [2]: (Hard)
    };

    /*          (Normal, Easy, Hard)            */
    public List<int[]> ghostSkillBootRanges = new()
    {
        new int[] {1000, 10000},       // [0]: (Normal)
        new int[] {1500, 15000},       // [1]: (Easy)
        new int[] {500, 5000}        // [2]: (Hard)
    };

    /*                (Normal, Easy, Hard)               */
    public float[] ghostDamagePoints = new float[]
    {
        0.03f,         // [0]: (Normal)
        0.015f,       // [1]: (Easy)
        0.045f        // [2]: (Hard)
    };

    /*           (Normal, Easy, Hard)    */
    public int[] ghostHPs = new int[]
    {
        1,     // [0]: (Normal)
        1,      // [1]: (Easy)
        2       // [2]: (Hard)
    };

    /* Skeleton */
    /*          (Normal, Easy, Hard)            */
    public float[] skeletonRunAccelLengths = new float[]
    {
        10.0f,       // [0]: (Normal)
        5.0f,      // [1]: (Easy)
        15.0f,       // [2]: (Hard)
    };

    /// <summary>
    /// The skeleton has both a run and a walk value, and the walk value is the slower one at every
    /// difficulty (7 against 10 on Normal).
    /// </summary>
    public float[] skeletonWalkAccelLengths = new float[]
    {
        7.0f,       // [0]: (Normal)
        3.5f,      // [1]: (Easy)
        10.5f,       // [2]: (Hard)
    };

    /// <summary>
    /// Every skeleton range starts at 0 and only the upper bound scales: 2 on Normal, 3 on Easy, 1
    /// on Hard.
    /// </summary>
    public List<float[]> skeletonIdleTimeRanges = new()
    {
        new float[] {0.0f, 2.0f},       // [0]: (Normal)
        new float[] {0.0f, 3.0f},       // [1]: (Easy)
        new float[] {0.0f, 1.0f}         // [2]: (Hard)
    };

    /// <summary>
    /// Scales the same way, with upper bounds 3 / 4.5 / 1.5.
    /// </summary>
    public List<float[]> skeletonRunTimeRanges = new()
    {
        new float[] {0.0f, 3.0f},       // [0]: (Normal)
        new float[] {0.0f, 4.5f},       // [1]: (Easy)
        new float[] {0.0f, 1.5f}         // [2]: (Hard)
    };

    /// <summary>
    /// This table holds the same numbers as skeletonRunTimeRanges.
    /// </summary>
    public List<float[]> skeletonWalkTimeRanges = new()
    {
        new float[] {0.0f, 3.0f},       // [0]: (Normal)
        new float[] {0.0f, 4.5f},       // [1]: (Easy)
        new float[] {0.0f, 1.5f}         // [2]: (Hard)
    };

    /// <summary>
    /// This table holds the same numbers as skeletonIdleTimeRanges.
    /// </summary>
    public List<float[]> skeletonStandTimeRanges = new()
    {
        new float[] {0.0f, 2.0f},       // [0]: (Normal)
        new float[] {0.0f, 3.0f},       // [1]: (Easy)
        new float[] {0.0f, 1.0f}         // [2]: (Hard)
    };

    /*                (Normal, Easy, Hard)               */
    public float[] skeletonDamagePoints = new float[]
    {
        0.04f,         // [0]: (Normal)
        0.02f,       // [1]: (Easy)
        0.06f        // [2]: (Hard)
    };

    /*           (Normal, Easy, Hard)    */
    public int[] skeletonHPs = new int[]
    {
        3,     // [0]: (Normal)
        2,      // [1]: (Easy)
        5       // [2]: (Hard)
    };

    /* Snake */
    /*          (Normal, Easy, Hard)            */
    public List<float[]> snakeGenTimeRanges = new()
    {
        new float[] {1.0f, 3.0f},       // [0]: (Normal)
        new float[] {1.5f, 4.5f},       // [1]: (Easy)
        new float[] {0.5f, 1.5f}        // [2]: (Hard)
    };

    /*              (Normal, Easy, Hard)               */
    public List<float[]> snakeMoveAccelRanges = new()
    {
        new float[] {12.0f, 15.0f},       // [0]: (Normal)
        new float[] {6.0f, 7.5f},         // [1]: (Easy)
        new float[] {18.0f, 22.5f}        // [2]: (Hard)
    };

    /*          (Normal, Easy, Hard)          */
    public List<float[]> snakeIdleTimeRanges = new()
    {
        new float[] {2.0f, 4.0f},       // [0]: (Normal)
        new float[] {3.0f, 6.0f},       // [1]: (Easy)
        new float[] {1.0f, 2.0f}        // [2]: (Hard)
    };

    /*            (Normal, Easy, Hard)          */
    public List<float[]> snakeMoveTimeRanges = new()
    {
        new float[] {3.0f, 6.0f},       // [0]: (Normal)
        new float[] {4.5f, 9.0f},       // [1]: (Easy)
        new float[] {1.5f, 3.0f}        // [2]: (Hard)
    };

    /*                (Normal, Easy, Hard)               */
    public float[] snakeDamagePoints = new float[]
    {
        0.05f,         // [0]: (Normal)
        0.025f,       // [1]: (Easy)
        0.075f         // [2]: (Hard)
    };

    /*           (Normal, Easy, Hard)    */
    public int[] snakeHPs = new int[]
    {
        2,     // [0]: (Normal)
        1,      // [1]: (Easy)
        3       // [2]: (Hard)
    };

    /* Medusa */
    /*           (Normal, Easy, Hard)     */
    public int[] medusaAppearConditions = new int[]
    {
        10,        // [0]: (Normal)
        5,       // [1]: (Easy)
        15      // [2]: (Hard)
    };

    /*          (Normal, Easy, Hard)            */
    public float[] medusaRunAccelLengths = new float[]
    {
        12.0f,       // [0]: (Normal)
        6.0f,      // [1]: (Easy)
        18.0f,       // [2]: (Hard)
    };

    /// <summary>
    /// The lower bound is 0, and the upper bound is 4 on Normal, 6 on Easy and 2 on Hard.
    /// </summary>
    public List<float[]> medusaIdleTimeRanges = new()
    {
        new float[] {0.0f, 4.0f},       // [0]: (Normal)
        new float[] {0.0f, 6.0f},       // [1]: (Easy)
        new float[] {0.0f, 2.0f}         // [2]: (Hard)
    };

    /// <summary>
    /// The lower bound is 0, and the upper bound is 6 on Normal, 9 on Easy and 3 on Hard.
    /// </summary>
    public List<float[]> medusaRunTimeRanges = new()
    {
        new float[] {0.0f, 6.0f},       // [0]: (Normal)
        new float[] {0.0f, 9.0f},       // [1]: (Easy)
        new float[] {0.0f, 3.0f},       // [2]: (Hard)
    };

    /*          (Normal, Easy, Hard)            */
    public List<int[]> medusaSkillBootRanges = new()
    {
        new int[] {1000, 10000},       // [0]: (Normal)
        new int[] {1500, 15000},       // [1]: (Easy)
        new int[] {500, 5000}        // [2]: (Hard)
    };

    /*                (Normal, Easy, Hard)               */
    public float[] medusaDamagePoints = new float[]
    {
        0.06f,         // [0]: (Normal)
        0.03f,        // [1]: (Easy)
        0.12f        // [2]: (Hard)
    };

    /// <summary>
    /// These values step by 30 around Normal (150 / 180 / 210) instead of scaling by half. By
    /// contrast, medusaDamagePoints on Hard is twice Normal (0.12 against 0.06), not 1.5 times.
    /// </summary>
    public float[] medusaBoundsPowers = new float[]
    {
        180.0f,         // [0]: (Normal)
        150.0f,        // [1]: (Easy)
        210.0f        // [2]: (Hard)
    };

    /*           (Normal, Easy, Hard)    */
    public int[] medusaHPs = new int[]
    {
        8,     // [0]: (Normal)
        4,      // [1]: (Easy)
        12       // [2]: (Hard)
    };

    /* Golem */
    public List<Dictionary<string, int>> golemAppearConditions = new()
    {
        new()       // Normal
        {
            // Keys use the same enemy names as Datas.killCounts and Scores.scoreList, so a
            // spelling change must be made in all three. Normal needs 3 / 2 / 3 / 1 / 2, and Hard
            // raises this to 5 / 3 / 5 / 2 / 3.
            ["Spider"] = 3,
            ["Frog"] = 2,
            ["Ghost"] = 3,
            ["Skeleton"] = 1,
            ["Snake"] = 2
        },
        new()       // Easy
        {
            ["Spider"] = 2,
            ["Frog"] = 1,
            ["Ghost"] = 2,
            ["Skeleton"] = 1,
            ["Snake"] = 1
        },
        new()       // Hard
        {
            ["Spider"] = 5,
            ["Frog"] = 3,
            ["Ghost"] = 5,
            ["Skeleton"] = 2,
            ["Snake"] = 3
        }
    };

    /*          (Normal, Easy, Hard)       */
    public float[] golemWalkingAccelLengths = new float[]
    {
        13.0f,       // [0]: (Normal)
        6.5f,      // [1]: (Easy)
        19.5f,      // [2]: (Hard)
    };

    /*          (Normal, Easy, Hard)          */
    public List<float[]> golemIdleTimeRanges = new()
    {
        new float[] {0.0f, 4.0f},       // [0]: (Normal)
        new float[] {0.0f, 6.0f},       // [1]: (Easy)
        new float[] {0.0f, 2.0f},        // [2]: (Hard)
    };

    /*            (Normal, Easy, Hard)          */
    public List<float[]> golemWalkTimeRanges = new()
    {
        new float[] {0.0f, 6.0f},       // [0]: (Normal)
        new float[] {0.0f, 9.0f},       // [1]: (Easy)
        new float[] {0.0f, 3.0f},       // [2]: (Hard)
    };

    /*                (Normal, Easy, Hard)               */
    public float[] golemDamagePoints = new float[]
    {
        0.07f,         // [0]: (Normal)
        0.035f,       // [1]: (Easy)
        0.105f        // [2]: (Hard)
    };

    /// <summary>
    /// Steps by 30 like medusaBoundsPowers and sits 30 above it at every difficulty (210 against
    /// 180 on Normal).
    /// </summary>
    public float[] golemBoundsPowers = new float[]
    {
        210.0f,         // [0]: (Normal)
        180.0f,        // [1]: (Easy)
        240.0f        // [2]: (Hard)
    };

    /*           (Normal, Easy, Hard)    */
    public int[] golemHPs = new int[]
    {
        12,     // [0]: (Normal)
        6,      // [1]: (Easy)
        18       // [2]: (Hard)
    };

    /* Itounus */
    /*          (Normal, Easy, Hard)          */
    public List<float[]> itounusIdleTimeRanges = new()
    {
        new float[] {0.0f, 0.5f},       // [0]: (Normal)
        new float[] {0.0f, 0.75f},       // [1]: (Easy)
        new float[] {0.0f, 0.25f},        // [2]: (Hard)
    };

    /*          (Normal, Easy, Hard)       */
    public float[] itounusRunAccelLengths = new float[]
    {
        200.0f,       // [0]: (Normal)
        100.0f,      // [1]: (Easy)
        300.0f,      // [2]: (Hard)
    };

    /*            (Normal, Easy, Hard)          */
    public List<float[]> itounusRunTimeRanges = new()
    {
        new float[] {0.0f, 1.0f},       // [0]: (Normal)
        new float[] {0.0f, 1.5f},       // [1]: (Easy)
        new float[] {0.0f, 0.5f},       // [2]: (Hard)
    };

    /// <summary>
    /// Unlike the other time ranges, Easy has the shortest upper bound here (0.5) and Hard the
    /// longest (1.5).
    /// </summary>
    public List<float[]> itounusShotTimeRanges = new()
    {
        new float[] {0.0f, 1.0f},       // [0]: (Normal)
        new float[] {0.0f, 0.5f},       // [1]: (Easy)
        new float[] {0.0f, 1.5f},        // [2]: (Hard)
    };

    /*          (Normal, Easy, Hard)       */
    public float[] itounusEscapeAccelLengths = new float[]
    {
        0.1f,       // [0]: (Normal)
        0.05f,      // [1]: (Easy)
        0.15f,      // [2]: (Hard)
    };

    /*           (Normal, Easy, Hard)    */
    public int[] itounusHPs = new int[]
    {
        8,     // [0]: (Normal)
        4,      // [1]: (Easy)
        12       // [2]: (Hard)
    };

    /* Bullet */
    /*          (Normal, Easy, Hard)            */
    public float[] bulletAccelLengths = new float[]
    {
        10.0f,       // [0]: (Normal)
        5.0f,      // [1]: (Easy)
        15.0f,       // [2]: (Hard)
    };

    /*           (Normal, Easy, Hard)    */
    public float[] bulletDamagePoints = new float[]
    {
        0.04f,     // [0]: (Normal)
        0.02f,      // [1]: (Easy)
        0.06f       // [2]: (Hard)
    };

    /* Stage */
    public int[] smallEnemyMaxCounts = new int[]
    {
        12,      // (Normal)
        6,      // (Easy)
        18        // (Hard)
    };
}
