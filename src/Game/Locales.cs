/*
 * Holds paired Japanese and English UI strings, with index 0 Japanese and index 1 English in every
 * array and list. Each list entry is itself a pair, such as a track title with its credit, or a
 * label with a unit. SetLocale applies only the name label; the other tables are just public
 * fields here.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

namespace Game
{
  public class Locales : MonoBehaviour
  {
    //==============================================================================================================
    #region .宣言
    //==============================================================================================================


    //--------------------------------------------------------------. Assets
    [Header ( "Assets" )]
    [SerializeField] private TextMeshProUGUI userNameLabelText = default;


    //--------------------------------------------------------------. Parameter
    [Header ( "Parameter" )]
    public string[] userNameLabelTexts = new string[]{ "名\r\n前", "Na\r\nme" };
    /// <summary>
    /// Each BGM list pairs a track title with a composer credit per locale. The English credit uses
    /// \n to put the name on its own line.
    /// </summary>
    public List<string[]> gameBGM1s = new List<string[]>(){
      new string[]{"Hallucination", "作曲：魔王魂（山田太郎）"},
      new string[]{"Hallucination", "Composer :\nMaouDamashi(Yamada Taro)"}
    };
    public List<string[]> gameBGM2s = new List<string[]>(){
      new string[]{"厳戒態勢", "作曲：魔王魂（山田太郎）"},
      new string[]{"High Alert", "Composer :\nMaouDamashi(Yamada Taro)"}
    };
    public List<string[]> gameBGM3s = new List<string[]>(){
      new string[]{"Desert journey", "作曲：魔王魂（山田太郎）"},
      new string[]{"Desert journey", "Composer :\nMaouDamashi(Yamada Taro)"}
    };
    /// <summary>
    /// Element 0 of each entry is the label and element 1 the seconds unit for that locale.
    /// </summary>
    public List<string[]> remainingTimeTexts = new List<string[]>(){
      new string[]{"残り時間", "秒"},
      new string[]{"RemainingTime", "s"}
    };
    public string[] stageNoTexts = new string[]{ "ステージ", "STAGE" };
    public string[] lastStageTexts = new string[]{ "ラストステージ", "LAST STAGE" };
    public string[] omakeStageTexts = new string[]{ "おまけステージ", "OMAKE STAGE" };
    public string[] stageClearTexts = new string[]{ "ステージクリア", "STAGE CLEAR" };
    public string[] gameOverTexts = new string[]{ "ゲームオーバー", "GAME OVER" };
    public string[] gameClearTexts = new string[]{ "ゲームクリアー", "GAME CLEAR" };



    //==============================================================================================================
    #endregion



    //==============================================================================================================
    #region .メッソド
    //==============================================================================================================

    public void SetLocale ( int localeNo )
    {
      // localeNo indexes the array directly: 0 picks the Japanese label and 1 the English one. Any
      // other value throws IndexOutOfRangeException because the array holds two entries.
      userNameLabelText.text = userNameLabelTexts[localeNo];
    }


    //==============================================================================================================
    #endregion
  }
}
