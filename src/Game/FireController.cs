/*
 * Applies fire particle hits to the player: when this object's particle system collides with an
 * object tagged Player, the player either uses an equipped frying pan to put the fire out or takes
 * damage. The frying-pan path freezes the player and plays the cooking animation on the body, then
 * on the hand prop half a second later. After five seconds it restores both, notifies GameDirector
 * and destroys this fire. Damage is skipped while the player is in a damaged state, in an animator
 * transition, using equipment or ascending.
 */
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public class FireController : MonoBehaviour
    {
        [Header("Parameter")]
        public float damagePoint = 0.01f;
        
        private GameDirector _gameDirector;

        private void Start()
        {
            _gameDirector = FindAnyObjectByType<GameDirector>();
        }

        private void OnParticleCollision(GameObject other)
        {
            Animator handAnimator;
            Animator animator;
            if (other.tag == "Player")
            {
                PlayerController player = other.GetComponent<PlayerController>();
                animator = other.GetComponent<Animator>();
                var info = animator.GetCurrentAnimatorStateInfo(0);
                var children = Functions.EnumChildrenRecursive(other.transform);
                handAnimator = null;
                // If several descendants are named Prop_L, the last one visited supplies
                // handAnimator.
                foreach (var child in children)
                {
                    if(child.name == "Prop_L")
                    {
                        handAnimator = child.GetComponent<Animator>();
                    }
                }

                if(player.equipe == PlayerController.Equipes.FryingPan && player.isUsedEquipe == false)
                {
                    player.GetComponent<Rigidbody>().linearVelocity = Vector3.zero;
                    // Setting isUsedEquipe first means further particle hits during the five
                    // seconds neither restart the sequence nor deal damage, since both branches
                    // require it to be false.
                    player.isUsedEquipe = true;
                    player.isMovable = false;
                    animator.SetBool("isCooking", true);
                    DOVirtual.DelayedCall(0.5f, () =>
                    {
                        handAnimator.SetBool("isCooking", true);
                    }).SetLink(gameObject).SetLink(other);
                    DOVirtual.DelayedCall(5f, () =>
                    {
                        animator.SetBool("isCooking", false);
                        handAnimator.SetBool("isCooking", false);
                        player.isMovable = true;
                        player.isUsedEquipe = false;

                        _gameDirector.OnCookingEnd();
                        Destroy(gameObject);
                    }).SetLink(gameObject).SetLink(other);
                }
                else if (!player.isUsedEquipe && !info.IsName("Base Layer.Damaged") && !info.IsName("Base Layer.DamagedSword") && !info.IsName("Base Layer.DamagedItem") && !animator.IsInTransition(0) && !player.isAscension)
                {
                    player.OnDamaged(damagePoint);
                }
            }
        }
    }
}
