/*
 * Adds points for each defeated enemy to the shared score in gameDirector.datas, multiplies them
 * for combos, and pops up fading labels on the canvas near the enemy. SetScore adds an enemy's
 * base points and returns them, and SetCombo takes a point value, a combo count and the enemy
 * positions and adds the combo bonus. Both refresh the score text and spawn a prefab label that
 * fades after one second and destroys itself.
 */
using System.Collections.Generic;
using Game;
using DG.Tweening;
using UnityEngine;
using TMPro;

namespace Scoring
{
    /// <summary>
    /// 得点表示とコンボチェック
    /// </summary>
    public class Scoring : MonoBehaviour
    {
        #region param
        [Header("Assets")]
        [SerializeField] private GameDirector gameDirector;
        [SerializeField] private TextMeshProUGUI scoreText;
        [SerializeField] private GameObject scorePrefab;
        [SerializeField] private GameObject comboPrefab;
        [SerializeField] private GameObject canvas;
        [SerializeField] private Scores scores;
        
        [Header("Parameter")] 
        [SerializeField] private float[] posAdjustRatios = { 0.02f, 0.03f };
        #endregion

        
        // Start is called before the first frame update
        private void Start()
        {
            scoreText.text = $"Score: {gameDirector.datas.score}";
        }

        #region プライベートメソッド
        /// <summary>
        /// Canvas上に点数を表示する
        /// </summary>
        /// <param name="name">グリップ名</param>
        /// <param name="position">表示座標</param>
        /// <returns>敵におかれた点</returns>
        public int SetScore(string name, Vector3 position)
        {
            // The score list is indexed by difficulty and then by enemy name, so an unknown name
            // throws KeyNotFoundException before the score changes.
            var diff = (int)gameDirector.datas.difficulty;
            var point = scores.scoreList[diff][name];
            gameDirector.datas.score += point;
            
            // Maps points linearly onto font size: 10 points give 60, 505 give 90 and 1000 give
            // 120, and the clamp holds anything outside that range to 60–120.
            var fontSize = 60f / 990 * (point - 10) + 60;
            fontSize = Mathf.Clamp(fontSize, 60f, 120f);
            
            scoreText.text = $"Score: {gameDirector.datas.score}";

            // 敵位置からカメラまでの方向に調整する
            var adjustedPosition = CalcPointInCanvas(position, fontSize, 0);
            var pointObj = Instantiate(scorePrefab, adjustedPosition, Quaternion.identity, canvas.transform);
            var textMesh = pointObj.GetComponent<TextMeshProUGUI>();
            textMesh.text = point.ToString();
            textMesh.fontSize = fontSize;
            // The label stays for one second, fades over half a second and is then destroyed;
            // SetLink kills the fade if the label is removed first.
            textMesh.DOFade(0, 0.5f).SetDelay(1).SetLink(pointObj).OnComplete((() => { Destroy(textMesh.gameObject); }));
            
            return point;
        }

        /// <summary>
        /// コンボ表示して加算点の計算
        /// </summary>
        /// <param name="comboCount">コンボカウント</param>
        /// <param name="point">得点</param>
        /// <param name="positions">コンボした全ての敵の座標</param>
        public void SetCombo(int comboCount, int point, List<Vector3> positions)
        {
            // A count of one or less is not a combo, so nothing is added or shown.
            if (comboCount <= 1) return;
            
            // 最大コンボ数の計算用
            gameDirector.datas.comboCounts.Add(comboCount);
            // The score rises by point × (comboCount² − 1); for example, with point 100 and
            // comboCount 3, compPoint is 900 and the score grows by 800.
            var compPoint = point * (int)Mathf.Pow(comboCount, 2);
            gameDirector.datas.score += compPoint - point;
            
            // コンボした地点の重心
            var centroid = Functions.CalculateCentroid(positions);

            // A combo of 2 gives size 80 and 3 gives 120, and 4 or more is clamped to 160.
            var fontSize = 40f * (comboCount - 2) + 80;
            fontSize = Mathf.Clamp(fontSize, 80f, 160f);
            
            scoreText.text = $"Score: {gameDirector.datas.score}";

            var adjustedPosition = CalcPointInCanvas(centroid, fontSize, 1);
            var pointObj = Instantiate(comboPrefab, adjustedPosition, Quaternion.identity, canvas.transform);
            var textMesh = pointObj.GetComponent<TextMeshProUGUI>();
            textMesh.text = $"×{comboCount} Combo";
            textMesh.fontSize = fontSize;
            textMesh.DOFade(0, 0.5f).SetDelay(1).SetLink(pointObj).OnComplete((() =>
            {
                Destroy(textMesh.gameObject);
            }));
        }

        /// <summary>
        /// 敵位置から移動してCanvas上での表示位置を決める
        /// </summary>
        /// <param name="position">敵位置</param>
        /// <param name="fontSize">文字サイズ</param>
        /// <param name="id">スコアなら0、コンボなら1</param>
        /// <returns></returns>
        private Vector3 CalcPointInCanvas(Vector3 position, float fontSize, int id)
        {
            // 方向
            var dir = (Vector3.zero - position).normalized;
            // 敵位置から移動
            var adjustedPosition = position + posAdjustRatios[id] * fontSize * dir;
            // 敵から調整しカメラ方向のワールド座標をスクリーン座標に変換する
            var point = Camera.main.WorldToScreenPoint(adjustedPosition);
            // The label is moved toward the world origin by ratio × fontSize units before
            // projection, for example 0.02 × 60 = 1.2 units for the smallest score label; z is
            // then fixed at 10 so every label gets the same depth.
            point.z = 10.0f;

            return point;
        }
        #endregion
    }
}
