/*
 * Drives a wandering ambient chicken with a small random state machine. Each physics step,
 * FixedUpdate advances a timer for the current mode. When the mode's drawn duration runs out, it
 * calls ChangeMode, which picks the next mode by weight, draws a new duration and sets animator
 * parameters. Separately, a physics-step counter fires one of three shuffled animation triggers at
 * random intervals, and the object destroys itself once it is no longer rendered.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game
{
    [RequireComponent(typeof(Rigidbody))]
    public class ChickenController : MonoBehaviour
    {
        /// <summary>
        /// modeWeights pairs by index with the Idle, Move, Crouch array in ChangeMode. Each range
        /// array is read as [min, max] for Random.Range.
        /// </summary>
        [Header("Parameter")] public int[] modeWeights = { 1, 2, 1 };
        public float[] moveAccelRanges = { 1f, 10f };
        public float[] moveTimeRanges = { 0f, 2f };
        public float[] crouchTimeRanges = { 0f, 2f };
        public float[] idleTimeRanges = { 0f, 2f };

        private Rigidbody _rigbody;
        private Animator _animator;
        private float _actionTime;
        private float _elapsedTime;
        private int _skillPoint;
        private int _skillCount;
        private float _moveAccel;
        public Modes mode;

        public enum Modes
        {
            Idle,
            Move,
            Crouch,
        }

        void Start()
        {
            _animator = GetComponentInChildren<Animator>();
            _rigbody = GetComponent<Rigidbody>();
            // Start never calls ChangeMode, so mode defaults to Idle with _actionTime 0. The first
            // FixedUpdate makes _elapsedTime greater than 0 and so picks the first real mode.
            _skillPoint = Random.Range(100, 1000);
        }

        public void ChangeMode()
        {
            Modes[] modes = { Modes.Idle, Modes.Move, Modes.Crouch };
            mode = modes[Functions.GetWeightedRandomIndex(modeWeights)];
            _elapsedTime = 0;
            switch (mode)
            {
                case Modes.Idle:
                    _actionTime = Random.Range(idleTimeRanges[0], idleTimeRanges[1]);
                    break;
                case Modes.Move:
                    // The one-second turn tween runs while FixedUpdate is already pushing along
                    // transform.forward, so the chicken's path curves until the turn finishes.
                    transform.DORotate(new Vector3(0f, Random.Range(0f, 360f), 0f), 1f).SetLink(gameObject);
                    _actionTime = Random.Range(moveTimeRanges[0], moveTimeRanges[1]);
                    _moveAccel = Random.Range(moveAccelRanges[0], moveAccelRanges[1]);
                    // Animation follows the drawn acceleration: for _moveAccel 5 the animator
                    // plays at speed 1.0 and the speed parameter is 0.25.
                    _animator.speed = _moveAccel * 0.2f;
                    _animator.SetBool("to_move", true);
                    _animator.SetFloat("speed", _moveAccel * 0.05f);
                    break;
                case Modes.Crouch:
                    _actionTime = Random.Range(crouchTimeRanges[0], crouchTimeRanges[1]);
                    _animator.SetBool("to_crouch", true);
                    break;
            }
        }

        void FixedUpdate()
        {
            _elapsedTime += Time.deltaTime;
            switch (mode)
            {
                case Modes.Idle:
                    if (_elapsedTime > _actionTime)
                    {
                        ChangeMode();
                    }

                    break;
                case Modes.Move:
                    if (_elapsedTime <= _actionTime)
                    {
                        Vector3 direction = transform.forward.normalized;
                        // Multiplying by mass means the default force mode gives an acceleration
                        // of exactly _moveAccel, whatever the Rigidbody's mass.
                        _rigbody.AddForce(_moveAccel * _rigbody.mass * direction);
                    }
                    else
                    {
                        _animator.SetBool("to_move", false);
                        ChangeMode();
                    }

                    break;
                case Modes.Crouch:
                    if (_elapsedTime > _actionTime)
                    {
                        _animator.SetBool("to_crouch", false);
                        ChangeMode();
                    }

                    break;
            }

            // The counter counts physics steps, not seconds. The first gap is 100 to 999 steps and
            // later ones are 50 to 499, because the integer Random.Range excludes its maximum.
            if (_skillCount > _skillPoint)
            {
                string[] triggers = { "honk", "eat", "peck" };
                triggers.Shuffle();
                _animator.SetTrigger(triggers[0]);
                _skillCount = 0;
                _skillPoint = Random.Range(50, 500);
            }

            _skillCount++;
        }

        public void OnPlaySound()
        {
            AudioManager.SEManager.Instance.Play("SE/Extra/cock-a-doodle-doo");
        }

        void OnBecameInvisible()
        {
            Destroy(gameObject);
        }
    }
}
