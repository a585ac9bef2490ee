/*
 * Spawns a skeleton at each broken headstone's position under a shared SkeletonContainer object
 * and configures it from Configs for the current difficulty. Spawning has no timer or count cap
 * and happens only through OnHeadstoneBreaked. Stop blocks new spawns and sends every existing
 * skeleton into its death animation; Restart allows spawning again.
 */
using UnityEngine;

namespace Game
{
    public class SkeletonCreator : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private GameObject skeletonPrefab;
        [SerializeField]
        private Configs configs;
        [SerializeField]
        private GameDirector gameDirector;

        private GameObject _skeletonContainer;
        private bool _stop;

        public void Stop()
        {
            _stop = true;
            if(_skeletonContainer != null)
            {
                foreach (Transform child in Functions.GetChildren(_skeletonContainer.transform))
                {
                    if (child.GetComponent<SkeletonController>())
                    {
                        child.GetComponent<SkeletonController>().Death();
                    }
                }
            }
        }

        public void OnHeadstoneBreaked(Vector3 position)
        {
            AddSkeleton(position);
        }

        private void AddSkeleton(Vector3 position)
        {
            if (_stop)
            {
                return;
            }

            // Looked up by name on every spawn, so an existing container is reused rather than
            // duplicated.
            if (!GameObject.Find("SkeletonContainer"))
            {
                _skeletonContainer = new GameObject("SkeletonContainer");
            }
            else
            {
                _skeletonContainer = GameObject.Find("SkeletonContainer");
            }

            // These assignments land before the skeleton's first FixedUpdate picks a phase, so it
            // uses the difficulty's values from the start. Every Configs array is indexed by the
            // difficulty enum's integer value and needs an entry for it.
            var skeleton = Instantiate(skeletonPrefab, position, Quaternion.identity, _skeletonContainer.transform).GetComponent<SkeletonController>();
            int difficultyNo = (int)gameDirector.datas.difficulty;
            skeleton.runAccelLength = configs.skeletonRunAccelLengths[difficultyNo];
            skeleton.walkAccelLength = configs.skeletonWalkAccelLengths[difficultyNo];
            skeleton.idleTimeRanges = configs.skeletonIdleTimeRanges[difficultyNo];
            skeleton.runTimeRanges = configs.skeletonRunTimeRanges[difficultyNo];
            skeleton.walkTimeRanges = configs.skeletonWalkTimeRanges[difficultyNo];
            skeleton.standTimeRanges = configs.skeletonStandTimeRanges[difficultyNo];
            skeleton.damagePoint = configs.skeletonDamagePoints[difficultyNo];
            skeleton.hp = configs.skeletonHPs[difficultyNo];
        }

        public void Restart()
        {
            _stop = false;
        }
    }
}
