/*
 * Runs the same timed mode loop as ChickController, but with three modes: Idle, Move and Crouch.
 * ChangeMode picks a mode by modeWeights and draws a random duration. FixedUpdate waits it out,
 * clears that mode's Animator flag and picks again. Only Move pushes the Rigidbody forward while a
 * DOTween rotation turns it. A separate fixed-step counter fires one of three triggers at random
 * intervals, and the object destroys itself once no camera sees it.
 */
using AudioManager;
using DG.Tweening;
using UnityEngine;

namespace Ranking
{
    [RequireComponent(typeof(Rigidbody))]
    public class ChickenController : MonoBehaviour
    {
        public enum Modes
        {
            Idle,
            Move,
            Crouch
        }

        [Header("Parameter")] 
        public int[] modeWeights = {1,2,1};
        public float[] moveAccelRanges = {1, 10};
        public float[] moveTimeRanges = {0f, 2f};
        public float[] crouchTimeRanges = {0f, 2f};
        public float[] idleTimeRanges = {0f, 2f};

        private Rigidbody _rigbody;
        private Animator _animator;

        private float _actionTime;
        private float _elapsedTime;
        private int _skillPoint;
        private int _skillCount;
        private float _moveAccel;

        /// <summary>
        /// Defaults to Idle with a zero duration, so the first fixed step calls ChangeMode.
        /// </summary>
        public Modes mode;

        // Start is called before the first frame update
        private void Start()
        {
            _animator = GetComponentInChildren<Animator>();
            _rigbody = GetComponent<Rigidbody>();
            // Waits 100 to 999 fixed steps before the first trigger; integer Random.Range excludes
            // the maximum.
            _skillPoint = Random.Range(100, 1000);
        }

        public void ChangeMode()
        {
            var actions = new[] {Modes.Idle, Modes.Move, Modes.Crouch};
            mode = actions[Functions.GetWeightedRandomIndex(modeWeights)];
            _elapsedTime = 0f;
            switch (mode)
            {
                case Modes.Idle:
                    _actionTime = Random.Range(idleTimeRanges[0], idleTimeRanges[1]);
                    break;
                case Modes.Move:
                    // Force follows the turning forward vector during this one-second turn;
                    // SetLink kills the turn when this GameObject is destroyed.
                    transform.DORotate(new Vector3(0f, Random.Range(0f, 360f), 0f), 1f).SetLink(gameObject);
                    _actionTime = Random.Range(moveTimeRanges[0], moveTimeRanges[1]);
                    _moveAccel = Random.Range(moveAccelRanges[0], moveAccelRanges[1]);
                    // An accel of 8 gives Animator speed 1.6 and a speed parameter of 0.4.
                    _animator.speed = (_moveAccel) * 0.2f;
                    _animator.SetBool("to_move", true);
                    _animator.SetFloat("speed", _moveAccel * 0.05f);
                    break;
                case Modes.Crouch:
                    _actionTime = Random.Range(crouchTimeRanges[0], crouchTimeRanges[1]);
                    _animator.SetBool("to_crouch", true);
                    break;
            }
        }


        private void FixedUpdate()
        {
            // Time.deltaTime is the fixed timestep here, so durations count fixed-step seconds.
            _elapsedTime += Time.deltaTime;
            switch (mode)
            {
                case Modes.Idle:
                    if (_elapsedTime > _actionTime)
                        ChangeMode();

                    break;
                case Modes.Move:
                    if (_elapsedTime <= _actionTime)
                    {
                        var dir = this.transform.forward.normalized;
                        _rigbody.AddForce(_moveAccel * dir);
                    }
                    else
                    {
                        // Cleared here because ChangeMode only sets flags.
                        _animator.SetBool("to_move", false);
                        ChangeMode();
                    }

                    break;
                case Modes.Crouch:
                    if (_elapsedTime > _actionTime)
                    {
                        _animator.SetBool("to_crouch",false);
                        ChangeMode();
                    }

                    break;
            }

            // The threshold counts fixed steps, not seconds; after a trigger fires it is redrawn
            // from 50 to 499.
            if (_skillCount > _skillPoint)
            {
                var actions = new[] {"honk", "eat", "peck"};
                actions.Shuffle();
                _animator.SetTrigger(actions[0]);
                _skillCount = 0;
                _skillPoint = Random.Range(50, 500);
            }

            _skillCount++;
        }
        public void OnPlaySound()
        {
            SEManager.Instance.Play("SE/Extra/cock-a-doodle-doo");
        }

        /// <summary>
        /// Unity calls this when this object's renderer leaves every camera's view.
        /// </summary>
        private void OnBecameInvisible()
        {
            Destroy(gameObject);
        }
    }
}
