/*
 * Holds the ending credits as one static, ordered list of Staff entries, each setting a display
 * string, a fontSize, an interval, a fontNo and a fontColor hex string. The list is built by a
 * field initializer the first time the class is used and is not rebuilt afterwards. Entries follow
 * a fixed pattern: a heading with fontSize 80 and interval 500, then the entries under it with
 * fontSize 50 and interval 200, each of the two styles with its own fontColor. The data is only a
 * sequence, so an entry's position in the list is the only thing tying it to its heading.
 */
using System.Collections.Generic;
namespace Ending {
/// <summary>
/// Static class with no methods; all it provides is the one field below. Every entry sets all five
/// fields explicitly, so adding a credit means copying fontSize, interval, fontNo and fontColor
/// from a neighbouring entry of the same kind. Nothing here derives one entry's style from another.
/// </summary>
public static class StaffsDatabase {
    /// <summary>
    /// static readonly only pins the field to this List instance. The list itself stays mutable, so
    /// any code can add, remove or reorder entries at runtime, and every reader sees the change
    /// because all of them share this one instance. The style pattern changes only at the end: the
    /// closing heading uses interval 800, and its single entry uses fontSize 70 with interval 110.
    /// Both of those use a fontColor that no other entry uses.
    /// </summary>
    public static readonly List<Staff> staffs = new List<Staff>() {
        new Staff() {
            // Opening entry, styled apart from everything after it. It has the largest fontSize
            // (100), interval 0 and fontNo 1, while every other entry uses fontNo 0 and a nonzero
            // interval.
            name = "スタッフ",
            fontSize = 100f,
            interval = 0f,
            fontNo = 1,
            fontColor = "#FF0B82"
        },
        new Staff() {
            name = "アイデア・発案",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "山田 太郎",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "プロジェクトデザイン",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "山田 太郎",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "3Dキャラモデルデザイン",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "たろう～",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "音楽・BGM",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "たろう～",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "開発ツール",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "Unity",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "VRoid Studio",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "キャラミんスタジオ",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "Filmora",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "メタセコイア",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "DTPツール",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "CLIP STUDIO PAINT EX",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "MediBang Pro",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "DTMツール",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "Cakewalk Sonar",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "Synthesizer V Studio 2 Pro",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "プログラミング",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "山田 太郎",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "デバッグ作業",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "山田 太郎",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "テストプレイ",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "ヒューマンインタフェース研究室の皆さん",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "エンディング曲",
            fontSize = 80f,
            interval = 500f,
            fontNo = 0,
            fontColor = "#6A9D37"
        },
        new Staff() {
            name = "風のユニフォーム",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "作詞・作曲・たろう～",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "歌・小春六花",
            fontSize = 50f,
            interval = 200f,
            fontNo = 0,
            fontColor = "#f8db6e"
        },
        new Staff() {
            name = "制作・監督・総指揮",
            fontSize = 80f,
            interval = 800f,
            fontNo = 0,
            fontColor = "#0CC1FF"
        },
        new Staff() {
            name = "たろう～こと 山田 太郎",
            fontSize = 70f,
            interval = 110f,
            fontNo = 0,
            fontColor = "#0CC1FF"
        }
    };
}
}
