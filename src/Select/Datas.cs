using UnityEngine;

namespace Select
{
    public class Datas
    {
        public enum Locale { ja, en };

        public enum Difficulty { Easy, Normal, Hard };

        /// <summary>
        /// 言語
        /// </summary>
        public Locale locale;

        /// <summary>
        /// 難易度
        /// </summary>
        public Difficulty difficulty;

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string userName;

        /// <summary>
        /// プレーヤー名
        /// </summary>
        public string playerName;

        /// <summary>
        /// プレーヤー番号
        /// </summary>
        public int playerNo;

        /// <summary>
        /// データフォルダ
        /// </summary>
        public string dataDir;
    }
}
