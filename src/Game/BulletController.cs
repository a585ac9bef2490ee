using UnityEngine;

namespace Game
{
    /// <summary>
    /// Itounus's bullet: fired from the shooter's gun height toward the player, it speeds up along
    /// that line until it hits the player (who takes damagePoint) or its life ends.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class BulletController : MonoBehaviour
    {
        [Header("Parameter")]
        [SerializeField] private float muzzleHeight = 1f;
        [SerializeField] private float lifeTime = 5f;
        public float bulletAccelLength = 10f;
        public float damagePoint = 0.04f;

        private Rigidbody _rigbody;
        private Vector3 _direction;

        /// <summary>
        /// 射手の位置からプレイヤーへ向けて発射する
        /// </summary>
        public void Init()
        {
            _rigbody = GetComponent<Rigidbody>();
            var shooter = FindAnyObjectByType<ItounusController>();
            if (shooter)
            {
                transform.position = shooter.transform.position + Vector3.up * muzzleHeight;
            }
            var player = GameObject.FindGameObjectWithTag("Player");
            if (player)
            {
                _direction = (player.transform.position + Vector3.up * muzzleHeight - transform.position).normalized;
                transform.rotation = Quaternion.LookRotation(_direction);
            }
            Destroy(gameObject, lifeTime);
        }

        private void FixedUpdate()
        {
            // Like the enemies' accel lengths, scaling by mass makes this an acceleration.
            _rigbody.AddForce(_rigbody.mass * bulletAccelLength * _direction);
        }
    }
}
