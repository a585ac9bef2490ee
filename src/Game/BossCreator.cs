/*
 * Configures three boss controllers for the current difficulty and brings one of them into play
 * when asked. Start reads the difficulty index from the game director, copies each boss's tuning
 * values from the per-difficulty arrays in Configs onto its controller, and hides the Medusa
 * object. Init then records the chosen boss and starts it in a way specific to that boss. The
 * Medusa appear condition and the Golem appear conditions are cached from Configs in Start and
 * handed out through the two getters, so until Start has run they still hold 0 and null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class BossCreator : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField]
        private MedusaController medusaController;

        [SerializeField]
        private GolemController golemController;

        [SerializeField]
        private ItounusController itounusController;

        [SerializeField]
        private GameObject bosses;

        [SerializeField]
        private Configs configs;

        [SerializeField]
        private GameDirector gameDirector;

        public BossTypes bossName;

        private int _medusaAppearCondition;
        private Dictionary<string, int> _golemAppearConditions;

        public enum BossTypes
        {
            Medusa,
            Golem,
            Itonus,
        }

        public int GetMedusaAppearCondition()
        {
            return _medusaAppearCondition;
        }

        public Dictionary<string, int> GetGolemAppearConditions()
        {
            return _golemAppearConditions;
        }

        void Start()
        {
            // The difficulty enum is cast to its integer value and used as the index into every
            // Configs array below, so each of those arrays needs an entry for every difficulty
            // value.
            var difficulty = (int)gameDirector.datas.difficulty;
            _medusaAppearCondition = configs.medusaAppearConditions[difficulty];
            // Medusa starts hidden and only Init shows it, so if Init(Medusa) ran before this
            // Start, this line would hide it again.
            medusaController.gameObject.SetActive(false);
            medusaController.runAccelLength = configs.medusaRunAccelLengths[difficulty];
            medusaController.idleTimeRanges = configs.medusaIdleTimeRanges[difficulty];
            medusaController.runTimeRanges = configs.medusaRunTimeRanges[difficulty];
            medusaController.skillBootRanges = configs.medusaSkillBootRanges[difficulty];
            medusaController.damagePoint = configs.medusaDamagePoints[difficulty];
            medusaController.boundsPower = configs.medusaBoundsPowers[difficulty];
            medusaController.hp = configs.medusaHPs[difficulty];

            _golemAppearConditions = configs.golemAppearConditions[difficulty];
            golemController.walkingAccelLength = configs.golemWalkingAccelLengths[difficulty];
            golemController.idleTimeRanges = configs.golemIdleTimeRanges[difficulty];
            golemController.walkTimeRanges = configs.golemWalkTimeRanges[difficulty];
            golemController.damagePoint = configs.golemDamagePoints[difficulty];
            golemController.boundsPower = configs.golemBoundsPowers[difficulty];
            golemController.hp = configs.golemHPs[difficulty];

            itounusController.idleTimeRanges = configs.itounusIdleTimeRanges[difficulty];
            itounusController.runAccelLength = configs.itounusRunAccelLengths[difficulty];
            itounusController.runTimeRanges = configs.itounusRunTimeRanges[difficulty];
            itounusController.shotTimeRanges = configs.itounusShotTimeRanges[difficulty];
            itounusController.escapeAccelLength = configs.itounusEscapeAccelLengths[difficulty];
            itounusController.hp = configs.itounusHPs[difficulty];
            itounusController.bulletAccelLength = configs.bulletAccelLengths[difficulty];
            itounusController.bulletDamagePoint = configs.bulletDamagePoints[difficulty];
        }

        /// <summary>
        /// Init only activates the chosen boss, and its stats come from Start, so Start must have
        /// run first for the boss to use the difficulty values. Golem and Itonus are started by
        /// passing string mode names to their controllers.
        /// </summary>
        public void Init(BossTypes bossType)
        {
            bossName = bossType;
            switch (bossType)
            {
                case BossTypes.Medusa:
                    medusaController.gameObject.SetActive(true);
                    break;
                case BossTypes.Golem:
                    golemController.ChangeMode("Rise");
                    break;
                case BossTypes.Itonus:
                    // Itonus is moved under the bosses object before its JumpOff mode begins,
                    // while the other two bosses keep their current parent.
                    itounusController.transform.SetParent(bosses.transform);
                    itounusController.ChangeMode("JumpOff");
                    break;
            }
        }

        /// <summary>
        /// Salute always goes to the Itonus controller, whichever boss Init selected.
        /// </summary>
        public void Salute()
        {
            itounusController.Salute();
        }
    }
}
