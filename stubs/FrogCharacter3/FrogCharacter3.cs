// Stand-in for the frog model asset's FrogCharacter3 script: drives its Animator and turns and walks the frog.
using UnityEngine;

/// <summary>
/// Jump and Eat play their state for clipLength seconds, then "Idle"; Move sets the Forward and Turn parameters and
/// moves the object by them each frame (root motion's part).
/// </summary>
public class FrogCharacter3 : MonoBehaviour
{
    [Header("Parameter")]
    [SerializeField] private float clipLength = 1f;
    [SerializeField] private float walkSpeed = 1f;
    [SerializeField] private float turnSpeed = 180f;

    private float _forward;
    private float _turn;
    private float _actionLeft;

    public void Jump() => Act("Jump");

    public void Eat() => Act("Eat");

    /// <summary>forward: speed ahead (1 = walkSpeed units/s); turn: yaw rate (1 = turnSpeed degrees/s, positive clockwise).</summary>
    public void Move(float forward, float turn)
    {
        _forward = forward;
        _turn = turn;
        var animator = GetComponent<Animator>();
        animator.SetFloat("Forward", forward);
        animator.SetFloat("Turn", turn);
    }

    private void Act(string state)
    {
        var animator = GetComponent<Animator>();
        animator.SetTrigger(state);
        animator.Play(state);
        _actionLeft = clipLength;
    }

    private void Update()
    {
        if (_actionLeft > 0f && (_actionLeft -= Time.deltaTime) <= 0f) GetComponent<Animator>().Play("Idle");
        transform.Rotate(0f, _turn * turnSpeed * Time.deltaTime, 0f);
        transform.position += transform.forward * (_forward * walkSpeed * Time.deltaTime);
    }
}
