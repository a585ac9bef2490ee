/*
 * Spawns snakes on a self-rescheduling timer, each after a random delay from the difficulty's
 * snakeGenTimeRanges. A snake is created only while datas.smallEnemyCount, which spiders also use,
 * is below the difficulty's cap. The count is raised here when a snake spawns. Stop ends the loop
 * at its next tick and kills every snake in the container.
 */
using UnityEngine;

namespace Game
{
    public class SnakeCreator : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private GameObject snakePrefab;
        [SerializeField]
        private Configs configs;
        [SerializeField]
        private GameDirector gameDirector;

        private GameObject _snakeContainer;
        private bool _stop = false;

        public void Run()
        {
            _stop = false;
            if (!GameObject.Find("SnakeContainer"))
            {
                _snakeContainer = new GameObject("SnakeContainer");
            }
            else
            {
                _snakeContainer = GameObject.Find("SnakeContainer");
            }

            int difficultyNo = (int)gameDirector.datas.difficulty;
            // A pending call from an earlier run would start a second loop beside this one.
            CancelInvoke("AddSnake");
            // Invoke calls AddSnake by name, so renaming the method breaks the loop.
            Invoke("AddSnake", Random.Range(configs.snakeGenTimeRanges[difficultyNo][0], configs.snakeGenTimeRanges[difficultyNo][1]));
        }

        public void Stop()
        {
            _stop = true;
            if(_snakeContainer != null)
            {
                foreach (Transform child in Functions.GetChildren(_snakeContainer.transform))
                {
                    if (child.GetComponent<SnakeController>())
                    {
                        child.GetComponent<SnakeController>().Death();
                    }
                }
            }
        }

        private void AddSnake()
        {
            if (_stop)
            {
                return;
            }

            int difficultyNo = (int)gameDirector.datas.difficulty;
            if (gameDirector.datas.smallEnemyCount < configs.smallEnemyMaxCounts[difficultyNo])
            {
                // Spawned at the origin. SnakeController.Start runs after these assignments and
                // moves it to its drop point, and the ranges set below are in place before its
                // first ChangeMode.
                var snake = Instantiate(snakePrefab, Vector3.zero, Quaternion.identity, _snakeContainer.transform).GetComponent<SnakeController>();
                snake.moveAccelRanges = configs.snakeMoveAccelRanges[difficultyNo];
                snake.idleTimeRanges = configs.snakeIdleTimeRanges[difficultyNo];
                snake.moveTimeRanges = configs.snakeMoveTimeRanges[difficultyNo];
                snake.damagePoint = configs.snakeDamagePoints[difficultyNo];
                snake.hp = configs.snakeHPs[difficultyNo];
                // On other stages target keeps its prefab value.
                if(gameDirector.stageNo == 3)
                {
                    snake.target = GameObject.FindWithTag("Chicken");
                }
                else if (gameDirector.stageNo == 4)
                {
                    snake.target = GameObject.FindWithTag("Player");
                }
                gameDirector.datas.smallEnemyCount++;
            }
            // Rescheduled whether or not a snake was spawned, so a full cap only delays spawning
            // until a place frees up; only the early return on _stop ends the loop.
            Invoke("AddSnake", Random.Range(configs.snakeGenTimeRanges[difficultyNo][0], configs.snakeGenTimeRanges[difficultyNo][1]));
        }
    }
}
