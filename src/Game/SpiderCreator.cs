/*
 * Spawns a random spider prefab on a self-rescheduling timer, with a delay drawn from the
 * difficulty's spiderGenTimeRanges, under the smallEnemyCount cap it shares with snakes. Run
 * clears the stop flag and starts the loop, and each AddSpider call schedules the next. Stop ends
 * the loop at its next tick and sends every spider in the container into Death.
 */
using System;
using UnityEngine;

namespace Game
{
    public class SpiderCreator : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private GameObject[] spiders;
        [SerializeField]
        private Configs configs;
        [SerializeField]
        private GameDirector gameDirector;

        private GameObject _spiderContainer;
        private bool _stop = false;

        public void Run()
        {
            _stop = false;

            if (!GameObject.Find("SpiderContainer"))
            {
                _spiderContainer = new GameObject("SpiderContainer");
            }
            else
            {
                _spiderContainer = GameObject.Find("SpiderContainer");
            }

            // A pending call from an earlier run would start a second loop beside this one.
            CancelInvoke("AddSpider");
            Invoke("AddSpider", UnityEngine.Random.Range(configs.spiderGenTimeRanges[(int)gameDirector.datas.difficulty][0], configs.spiderGenTimeRanges[(int)gameDirector.datas.difficulty][1]));
        }

        public void Stop()
        {
            _stop = true;
            if (_spiderContainer != null)
            {
                foreach (Transform child in Functions.GetChildren(_spiderContainer.transform))
                {
                    if (child.GetComponent<SpiderController>())
                    {
                        child.GetComponent<SpiderController>().Death();
                    }
                }
            }
        }

        private void AddSpider()
        {
            if (_stop)
            {
                return;
            }

            int difficultyNo = (int)gameDirector.datas.difficulty;
            if (gameDirector.datas.smallEnemyCount < configs.smallEnemyMaxCounts[difficultyNo])
            {
                // UnityEngine.Random is spelled out because the System import also brings a Random
                // class into scope. The integer overload excludes spiders.Length, so any prefab in
                // the array can be picked.
                var spider = Instantiate(spiders[UnityEngine.Random.Range(0, spiders.Length)], Vector3.zero, Quaternion.identity, _spiderContainer.transform).GetComponent<SpiderController>();
                spider.walkAccelRanges = configs.spiderWalkAccelRanges[difficultyNo];
                spider.damagePoint = configs.spiderDamagePoints[difficultyNo];
                spider.hp = configs.spiderHPs[difficultyNo];
                // The count rises only when a spider is actually spawned.
                gameDirector.datas.smallEnemyCount++;
            }
            // Rescheduled even when the cap blocked the spawn, so spawning resumes once the count
            // drops.
            Invoke("AddSpider", UnityEngine.Random.Range(configs.spiderGenTimeRanges[difficultyNo][0], configs.spiderGenTimeRanges[difficultyNo][1]));
        }
    }
}
