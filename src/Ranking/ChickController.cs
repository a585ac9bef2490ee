/*
 * Drives a Rigidbody creature through a loop of timed modes. ChangeMode picks one of five modes
 * from modeWeights, draws a random duration for it and sets that mode's Animator parameters.
 * FixedUpdate adds fixed-step time until the duration runs out, clears that mode's Animator flag
 * and picks again. Only Move applies force, pushing along the facing while a DOTween rotation
 * turns it. Separately, a step counter fires a random one-shot Animator trigger at random
 * intervals, and the object destroys itself once no camera sees it.
 */
using AudioManager;
using DG.Tweening;
using UnityEngine;

namespace Ranking
{
    [RequireComponent(typeof(Rigidbody))]
    public class ChickController : MonoBehaviour
    {
        public enum Modes
        {
            Idle,
            Move,
            Crouch,
            Peck,
            Peep
        }

        [Header("Parameter")] 
        public int[] modeWeights = {1,2,1,1,1};
        /// <summary>
        /// Each range is a {min, max} pair passed to float Random.Range, so both ends can occur;
        /// the time ranges are seconds of fixed-step time.
        /// </summary>
        public float[] moveAccelRanges = {1, 10};
        public float[] moveTimeRanges = {0f, 2f};
        public float[] crouchTimeRanges = {0f, 2f};
        public float[] idleTimeRanges = {0f, 2f};
        public float[] peckTimeRanges = {0f, 2f};
        public float[] peepTimeRanges = {0f, 2f};

        private Rigidbody _rigbody;
        private Animator _animator;

        private float _actionTime;
        private float _elapsedTime;
        /// <summary>
        /// _skillPoint is how many fixed steps to wait before the next random trigger; _skillCount
        /// counts those steps.
        /// </summary>
        private int _skillPoint;
        private int _skillCount;
        private float _moveAccel;

        /// <summary>
        /// Starts as Idle with _actionTime 0, so the first FixedUpdate already exceeds the duration
        /// and calls ChangeMode, which starts the loop.
        /// </summary>
        public Modes mode;

        // Start is called before the first frame update
        private void Start()
        {
            _animator = GetComponentInChildren<Animator>();
            _rigbody = GetComponent<Rigidbody>();
            // Integer Random.Range excludes the maximum, so the first trigger waits 100 to 999
            // fixed steps.
            _skillPoint = Random.Range(100, 1000);
        }

        public void ChangeMode()
        {
            var actions = new[] {Modes.Idle, Modes.Move, Modes.Crouch, Modes.Peck, Modes.Peep};
            mode = actions[Functions.GetWeightedRandomIndex(modeWeights)];
            // Resets the mode timer; each case then draws a fresh duration, so every mode ends
            // after its own random span.
            _elapsedTime = 0f;
            switch (mode)
            {
                case Modes.Idle:
                    _actionTime = Random.Range(idleTimeRanges[0], idleTimeRanges[1]);
                    break;
                case Modes.Move:
                    // Turns to a random heading over one second while force is already applied
                    // along transform.forward, so the path curves during that second; SetLink
                    // kills the tween when this GameObject is destroyed.
                    transform.DORotate(new Vector3(0f, Random.Range(0f, 360f), 0f), 1f).SetLink(gameObject);
                    _actionTime = Random.Range(moveTimeRanges[0], moveTimeRanges[1]);
                    _moveAccel = Random.Range(moveAccelRanges[0], moveAccelRanges[1]);
                    // Animation scales with push strength: an accel of 5 gives Animator speed 1.0
                    // and a speed parameter of 0.25.
                    _animator.speed = (_moveAccel) * 0.2f;
                    _animator.SetBool("to_move", true);
                    _animator.SetFloat("speed", _moveAccel * 0.05f);
                    break;
                case Modes.Crouch:
                    _actionTime = Random.Range(crouchTimeRanges[0], crouchTimeRanges[1]);
                    _animator.SetBool("to_crouch", true);
                    break;
                case Modes.Peck:
                    _actionTime = Random.Range(peckTimeRanges[0], peckTimeRanges[1]);
                    _animator.SetBool("peck", true);
                    break;
                case Modes.Peep:
                    _actionTime = Random.Range(peepTimeRanges[0], peepTimeRanges[1]);
                    _animator.SetBool("peep", true);
                    break;
            }
        }


        private void FixedUpdate()
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the timers run in
            // fixed-step time.
            _elapsedTime += Time.deltaTime;
            switch (mode)
            {
                case Modes.Idle:
                    if (_elapsedTime > _actionTime)
                        ChangeMode();

                    break;
                case Modes.Move:
                    // Move uses <= where the other modes use >, so it still pushes on the step
                    // where elapsed equals the duration.
                    if (_elapsedTime <= _actionTime)
                    {
                        var dir = this.transform.forward.normalized;
                        // Added on every fixed step with the default force mode, so speed builds
                        // up while the mode lasts.
                        _rigbody.AddForce(_moveAccel * dir);
                    }
                    else
                    {
                        // Each mode clears its own Animator flag before the next pick, since
                        // ChangeMode only ever sets flags to true.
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
                case Modes.Peck:
                    if (_elapsedTime > _actionTime)
                    {
                        _animator.SetBool("peck", false);
                        ChangeMode();
                    }

                    break;
                case Modes.Peep:
                    if (_elapsedTime > _actionTime)
                    {
                        _animator.SetBool("peep", false);
                        ChangeMode();
                    }

                    break;
            }

            // Runs in every mode. Once the count passes the threshold, the first entry after
            // Shuffle fires as a trigger, the count restarts and a new wait of 50 to 499 steps is
            // drawn.
            if (_skillCount > _skillPoint)
            {
                var actions = new[] {"peep", "eat", "peck"};
                actions.Shuffle();
                _animator.SetTrigger(actions[0]);
                _skillCount = 0;
                _skillPoint = Random.Range(50, 500);
            }

            _skillCount++;
        }
        public void OnPlaySound()
        {
            SEManager.Instance.Play("SE/Extra/tweet_tweet");
        }

        /// <summary>
        /// Unity calls this when this object's renderer is no longer visible to any camera, so the
        /// creature is removed once it leaves the view.
        /// </summary>
        private void OnBecameInvisible()
        {
            Destroy(gameObject);
        }
    }
}
