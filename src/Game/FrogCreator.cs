/*
 * Spawns frogs into a shared container on a timer that reschedules itself until stopped. Run finds
 * or creates the container and schedules AddFrog after a random delay. Each AddFrog spawns one
 * frog if the small-enemy count is below the difficulty's cap, applies that difficulty's frog
 * settings and schedules itself again. Stop sets a flag that ends the loop at the next AddFrog and
 * calls Dead on every frog found under the container.
 */
using UnityEngine;

namespace Game
{
    public class FrogCreator : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private GameObject frogPrefab;
        private GameObject _frogContainer;

        [SerializeField]
        private Configs configs;

        [SerializeField]
        private GameDirector gameDirector;
        private bool _stop = false;

        public void Run()
        {
            _stop = false;
            // GameObject.Find only sees active objects, so an inactive container leads to a new
            // one being created.
            if (!GameObject.Find("FrogContainer"))
            {
                _frogContainer = new GameObject("FrogContainer");
            }
            else
            {
                _frogContainer = GameObject.Find("FrogContainer");
            }

            var difficulty = (int)gameDirector.datas.difficulty;
            // A pending call from an earlier run would start a second loop beside this one.
            CancelInvoke("AddFrog");
            // The delay is drawn from the difficulty's [min, max] pair. For a pair of 2 and 5, the
            // first attempt comes between 2 and 5 seconds after Run.
            Invoke(
                "AddFrog",
                Random.Range(
                    configs.frogGenTimeRanges[difficulty][0],
                    configs.frogGenTimeRanges[difficulty][1]
                )
            );
        }

        public void Stop()
        {
            _stop = true;
            if (_frogContainer != null)
            {
                foreach (var tr in Functions.EnumChildrenRecursive(_frogContainer.transform))
                {
                    if (tr.GetComponent<FrogController>())
                    {
                        tr.GetComponent<FrogController>().Dead();
                    }
                }
            }
        }

        void AddFrog()
        {
            if (_stop)
                return;
            var difficulty = (int)gameDirector.datas.difficulty;
            if (gameDirector.datas.smallEnemyCount < configs.smallEnemyMaxCounts[difficulty])
            {
                var controller = Instantiate(
                        frogPrefab,
                        Vector3.zero,
                        Quaternion.identity,
                        _frogContainer.transform
                    )
                    .GetComponentInChildren<FrogController>();
                // These fields are set right after Instantiate and before the frog's Start runs,
                // so its first ChangeMode already uses the difficulty's ranges.
                controller.idleTimeRanges = configs.frogIdleTimeRanges[difficulty];
                controller.moveTimeRanges = configs.frogMoveTimeRanges[difficulty];
                controller.damagePoint = configs.frogDamagePoints[difficulty];
                controller.hp = configs.frogHPs[difficulty];
                gameDirector.datas.smallEnemyCount++;
            }
            // AddFrog reschedules itself even when the cap blocked the spawn, so a full field is
            // checked again after each new delay.
            Invoke(
                "AddFrog",
                Random.Range(
                    configs.frogGenTimeRanges[difficulty][0],
                    configs.frogGenTimeRanges[difficulty][1]
                )
            );
        }
    }
}
