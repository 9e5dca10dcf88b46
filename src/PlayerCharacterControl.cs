/*
 * Moves and turns the character from a world-space direction given on each physics step, and feeds
 * the resulting turn and forward amounts to the Animator. Move clamps the input and converts it
 * into local turn and forward values. It then adds extra rotation, and translates only while the
 * Animator is in a walking or running state. Rage replaces the upgraded speed with a fixed one.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Animator))]
public class PlayerCharacterControl : MonoBehaviour
{
    private Rigidbody m_Rigidbody;
    public Animator m_Animator;
    [SerializeField] private float m_MovingTurnSpeed = 360;
    [SerializeField] private float m_StationaryTurnSpeed = 180;
    /// <summary>
    /// Public so that starting fire breath can set it to zero and PlayerCombat can set it back to
    /// 1.
    /// </summary>
    public float m_Speed = 1;
    [SerializeField] private float m_RageSpeed = 10;
    [SerializeField] private float m_GroundCheckDistance = 0.1f;

    private float m_TurnAmount;
    private float m_ForwardAmount;
    private Vector3 m_GroundNormal;

    private void Start()
    {
        m_Animator = GetComponent<Animator>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
    }

    public void Move(Vector3 move, bool rageOn)
    {
        // convert the world relative moveInput vector into a local-relative
        // turn amount and forward amount required to head in the desired
        // direction.
        if (move.magnitude > 1f) move.Normalize();
        move = transform.InverseTransformDirection(move);
        move = Vector3.ProjectOnPlane(move, m_GroundNormal);
        // Example: a local direction of (0.707, 0, 0.707) gives a turn of about 0.785 radians and
        // a forward amount of 0.707.
        m_TurnAmount = Mathf.Atan2(move.x, move.z);
        m_ForwardAmount = move.z;
        if (m_ForwardAmount < 0)
        {
            Debug.Log("going back " + m_ForwardAmount.ToString());
            m_ForwardAmount = 0;
            // Backward input is removed from both translation and the Forward parameter, but the
            // turn amount is kept, so the character still rotates toward the requested direction.
            move = Vector3.zero;
        }

        ApplyExtraTurnRotation();
        
        var stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.IsName("WalkLoop") || m_Animator.GetCurrentAnimatorStateInfo(0).IsName("WalkStart")
           || m_Animator.GetCurrentAnimatorStateInfo(0).IsName("UltimateRunLoop"))
        {
            // The upgrade multiplier applies only outside rage; during rage the speed is the flat
            // m_RageSpeed.
            float speed = m_Speed * UpgradesManager.instance.SpeedValue;
            if (rageOn)
            {
                speed = m_RageSpeed;
            }
            transform.Translate(move * Time.deltaTime * speed);
        }
        UpdateAnimator(move);
    }

    private void UpdateAnimator(Vector3 move)
    {
        // update the animator parameters
        m_Animator.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);
        m_Animator.SetFloat("Turn", m_TurnAmount, 0.1f, Time.deltaTime);
    }

    private void ApplyExtraTurnRotation()
    {
        // help the character turn faster (this is in addition to root rotation in the animation)
        float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
        transform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
    }

    private void CheckGroundStatus()
    {
        RaycastHit hitInfo;
        if (Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, m_GroundCheckDistance))
        {
            m_GroundNormal = hitInfo.normal;
            m_Animator.applyRootMotion = true;
        }
        else
        {
            m_GroundNormal = Vector3.up;
            m_Animator.applyRootMotion = false;
        }
    }
}
