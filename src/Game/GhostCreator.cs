/*
 * Spawns ghost enemies on a timer that reschedules itself, and marks at most one of them to carry
 * a drop item. Init must run before Run: it stores the item's child name and picks which spawn
 * index shows it, using the time limit and the difficulty's spawn-delay range. Run finds or
 * creates the shared GhostContainer and schedules AddGhost. Each AddGhost call spawns a ghost
 * under that container while the director's small-enemy count is below the difficulty cap, sets up
 * its GhostController from Configs, and schedules itself again. Stop ends the chain and kills
 * every ghost in the container.
 */
using System.Linq;
using UnityEngine;

namespace Game
{
    public class GhostCreator : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private GameObject[] ghosts;
        [SerializeField] private Configs configs;
        [SerializeField] private GameDirector gameDirector;
        [Header("Parameter")]
        [SerializeField] private float[] itemGenMarginRatios = new float[] { 0.3f, 0.1f };
        public float limitTime;
        private GameObject _ghostContainer;
        private bool _stop;
        private int _generateCount;
        private int _generatePoint;
        private string _dropItem;

        public void Init(string dropItem)
        {
            var difficulty = (int)gameDirector.datas.difficulty;
            // Worked example: limitTime 60 and a range averaging 3 give spawnCount = 20 spawns.
            // Then start = (int)(20 * 0.3) = 6 and end = (int)((20 - 6) * 0.9) = 12, so the item
            // spawn index falls in 6..11, because int Random.Range excludes end.
            var spawnCount = limitTime / configs.ghostGenTimeRanges[difficulty].Average();
            var start = (int)(spawnCount * itemGenMarginRatios[0]);
            // Both bounds are truncated by the int casts. If start and end come out equal, integer
            // Random.Range returns start.
            var end = (int)((spawnCount - start) * (1 - itemGenMarginRatios[1]));
            _dropItem = dropItem;
            _generatePoint = Random.Range(start, end);
            _generateCount = 0;
        }

        public void Run()
        {
            _stop = false;
            // An existing container in the scene is reused, so repeated runs keep the ghosts under
            // the one parent that Stop walks.
            if (!GameObject.Find("GhostContainer"))
            {
                _ghostContainer = new GameObject("GhostContainer");
            }
            else
            {
                _ghostContainer = GameObject.Find("GhostContainer");
            }
            var difficulty = (int)gameDirector.datas.difficulty;
            // A pending call from an earlier run would start a second loop beside this one.
            CancelInvoke("AddGhost");
            Invoke("AddGhost", Random.Range(configs.ghostGenTimeRanges[difficulty][0], configs.ghostGenTimeRanges[difficulty][1]));
        }

        public void Stop()
        {
            // The flag makes the next AddGhost return without rescheduling, and that is what ends
            // the spawn loop. No CancelInvoke is done here, so a call that is already pending
            // still fires and then exits.
            _stop = true;
            if (_ghostContainer != null)
            {
                foreach (Transform ghost in _ghostContainer.transform.GetChildren())
                {
                    ghost.GetComponent<GhostController>().Dead();
                }
            }
        }

        private void AddGhost()
        {
            if (_stop)
            {
                return;
            }
            var difficulty = (int)gameDirector.datas.difficulty;
            // At the cap nothing spawns and _generateCount does not advance, but the loop still
            // reschedules. The item spawn is therefore only delayed, not skipped.
            if (gameDirector.datas.smallEnemyCount < configs.smallEnemyMaxCounts[difficulty])
            {
                var ghostObject = Instantiate(ghosts[Random.Range(0, ghosts.Length)], Vector3.zero, Quaternion.identity, _ghostContainer.transform);
                var gKey = ghostObject.transform.Find("key_gold").gameObject;
                var gBomb = ghostObject.transform.Find("Bomb").gameObject;
                // Both of these children start hidden. The child named _dropItem is switched on
                // only when this spawn's index equals _generatePoint.
                gKey.SetActive(false);
                gBomb.SetActive(false);
                var item = ghostObject.transform.Find(_dropItem).gameObject;
                if (_generateCount == _generatePoint)
                {
                    item.SetActive(true);
                }
                var ghostController = ghostObject.GetComponent<GhostController>();
                // Each tuning value is chosen by difficulty. The range arrays are assigned by
                // reference, so the controller holds the Configs arrays themselves.
                ghostController.flyAccelRanges = configs.ghostFlyAccelRanges[difficulty];
                ghostController.idleTimeRanges = configs.ghostIdleTimeRanges[difficulty];
                ghostController.flyTimeRanges = configs.ghostFlyTimeRanges[difficulty];
                ghostController.skillBootRanges = configs.ghostSkillBootRanges[difficulty];
                ghostController.damagePoint = configs.ghostDamagePoints[difficulty];
                ghostController.hp = configs.ghostHPs[difficulty];
                _generateCount++;
                gameDirector.datas.smallEnemyCount++; ;
            }
            // This reschedules whether or not a ghost spawned. Float Random.Range can return
            // either end of the difficulty's delay range.
            Invoke("AddGhost", Random.Range(configs.ghostGenTimeRanges[difficulty][0], configs.ghostGenTimeRanges[difficulty][1]));
        }
    }
}
