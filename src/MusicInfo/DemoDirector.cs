/*
 * On start, fills the music info panel with a fixed title and credit line, then calls InOut to
 * animate it.
 */
using UnityEngine;

namespace MusicInfo
{
    public class DemoDirector : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private MusicInfo musicInfo;


        private void Start()
        {
            // 演奏曲目情報の取得
            string title   = "いつか見上げてた遠い空";
            string artists = "作詞・作曲：やまだ たろう";

            // 初期化処理
            musicInfo.Init(title, artists);

            // 演出実行
            musicInfo.InOut();
        }
    }
}
