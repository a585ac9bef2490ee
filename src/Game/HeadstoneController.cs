/*
 * Models a breakable headstone. Hit plays a sword sound and lowers hp. Break runs once: it marks
 * the stone broken, plays a rock sound, hands its position to the skeleton creator and broadcasts
 * JustBreak through its own hierarchy. Hit never calls Break and checks no hp threshold, so
 * breaking needs a separate call to Break, after which both methods do nothing.
 */
using UnityEngine;

namespace Game
{
  public class HeadstoneController : MonoBehaviour
  {
    //==============================================================================================================
    #region .宣言
    //==============================================================================================================


    //--------------------------------------------------------------. Assets
    [Header ( "Assets" )]
    [SerializeField] private SkeletonCreator skeletonCreator = default;


    //--------------------------------------------------------------. 変数
    public bool isBreaked = false;


    //--------------------------------------------------------------. Parameter
    [Header ( "Parameter" )]
    public int hp = 4;


    //--------------------------------------------------------------



    //==============================================================================================================
    #endregion



    //==============================================================================================================
    #region .MonoBehaviour
    //==============================================================================================================

    public void Hit ()
    {
      // Once broken, further hits play no sound and leave hp where it was when Break ran.
      if ( !isBreaked )
      {
        var audioManager = AudioManager.SEManager.Instance;
        audioManager.Play ( "SE/cut_with_sword" );

        // There is no lower bound here: starting from 4, a fifth hit before Break leaves hp at -1.
        hp--;
      }
    }


    public void Break ()
    {
      if ( !isBreaked )
      {
        // The flag is set before the sound and notifications, so a repeated call finds it already
        // true and skips them.
        isBreaked = true;

        var audioManager = AudioManager.SEManager.Instance;
        audioManager.Play ( "SE/crack_in_rock" );

        skeletonCreator.OnHeadstoneBreaked ( transform.position );
        // DontRequireReceiver lets the broadcast pass silently when nothing on this object or its
        // children has a JustBreak method.
        BroadcastMessage ( "JustBreak", SendMessageOptions.DontRequireReceiver );
      }
    }

    //==============================================================================================================
    #endregion
  }
}
