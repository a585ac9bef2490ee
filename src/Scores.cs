/*
 * Asset holding rank titles, their colors and the points earned per kill. cognomens has a Japanese
 * list at index 0 and an English one at index 1, each with ten titles. These line up by index with
 * the ten entries of cognomenColors. scoreList holds one points table per difficulty in Normal,
 * Easy, Hard order, keyed by the same names as Datas.killCounts.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Scores", menuName = "Scores")]
public class Scores : ScriptableObject
{
    /// <summary>
    /// The outer index picks the language and the inner index the title. Datas.cognomenNo defaults
    /// to 2, the third title in each list.
    /// </summary>
    public List<string[]> cognomens = new()
    {
        new string[]
        {
            "うんこ避けれない人",
            "かけだし初心者ぺー",
            "よくいる普通ヲタ",
            "こなれた避けゲーマー",
            "立派な避け新社会人",
            "避けゲー中間管理職",
            "避けゲー社長",
            "避けゲー大統領",
            "避けゲー天使",
            "避けゲー神"
        },
        new string[]
        {
            "People who can't avoid poop",
            "The beginner Pe-!",
            "A typical otaku",
            "A seasoned evasion gamer",
            "A great new member of society",
            "Avoidance Game Middle Management",
            "avoidance game president",
            "avoidance game president",
            "avoidance game angel",
            "Avoidance game god"
        }
    };

    /// <summary>
    /// #RRGGBB hex strings, one per title index.
    /// </summary>
    public string[] cognomenColors = new string[]
    {
        "#B03060",
        "#D2691E",
        "#FFD700",
        "#ADFF2F",
        "#008000",
        "#20B2AA",
        "#0000FF",
        "#6A5ACD",
        "#800080",
        "#C71585"
    };

    /// <summary>
    /// Each Easy value is half the Normal one and each Hard value one and a half times it. Frog,
    /// for example, is 500, 250 and 750, and Structure is 10, 5 and 15.
    /// </summary>
    public List<Dictionary<string, int>> scoreList = new() { 
        new() {
            ["Structure"] = 10,
            ["Spider"] = 100,
            ["Frog"] = 500,
            ["Ghost"] = 200,
            ["Skeleton"] = 1000,
            ["Snake"] = 300,
            ["Medusa"] = 10000,
            ["Golem"] = 30000,
            ["Itounus"] = 50000
        },
        new() {
            ["Structure"] = 5,
            ["Spider"] = 50,
            ["Frog"] = 250,
            ["Ghost"] = 100,
            ["Skeleton"] = 500,
            ["Snake"] = 150,
            ["Medusa"] = 5000,
            ["Golem"] = 15000,
            ["Itounus"] = 25000
        },
        new() {
            ["Structure"] = 15,
            ["Spider"] = 150,
            ["Frog"] = 750,
            ["Ghost"] = 300,
            ["Skeleton"] = 1500,
            ["Snake"] = 450,
            ["Medusa"] = 15000,
            ["Golem"] = 45000,
            ["Itounus"] = 75000
        }
    };
}
