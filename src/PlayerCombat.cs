/*
 * Animator state callbacks that tie the attack and fire-breath animations to PlayerColliderScript.
 * Entering Attack1 or Attack2 schedules OnAttackFinish after 0.26 seconds, and Attack3 or Attack4
 * after 0.46 seconds, so building damage lands partway through the clip rather than on contact.
 * Leaving the FireBreath state clears the FireBreathTime parameter, sets the character speed back
 * to 1 and re-enables the ability buttons.
 */
using UnityEngine;

public class PlayerCombat : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        if (stateInfo.IsName("Attack3"))
        {
            PlayerColliderScript playerColliderScript = animator.gameObject.GetComponent<PlayerColliderScript>();
            if (playerColliderScript == null)
            {
                return;
            }
            // The attack numbers match the AttackType values from ApplyRandomAttackType, where 3
            // and 4 are used for low buildings.
            playerColliderScript.DelayAttackFinish(3, .46f);
        }
        if (stateInfo.IsName("Attack4"))
        {
            PlayerColliderScript playerColliderScript = animator.gameObject.GetComponent<PlayerColliderScript>();
            if (playerColliderScript == null)
            {
                return;
            }
            playerColliderScript.DelayAttackFinish(4, .46f);
        }
        if (stateInfo.IsName("Attack1"))
        {
            PlayerColliderScript playerColliderScript = animator.gameObject.GetComponent<PlayerColliderScript>();
            if (playerColliderScript == null)
            {
                return;
            }
            // Attacks 1 and 2, used for tall buildings, get the shorter delay.
            playerColliderScript.DelayAttackFinish(1, .26f);
        }
        if (stateInfo.IsName("Attack2"))
        {
            PlayerColliderScript playerColliderScript = animator.gameObject.GetComponent<PlayerColliderScript>();
            if (playerColliderScript == null)
            {
                return;
            }
            playerColliderScript.DelayAttackFinish(2, .26f);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName("FireBreath"))
        {
            PlayerCharacterControl playerCharacterControl = animator.gameObject.GetComponent<PlayerCharacterControl>();
            if (playerCharacterControl == null)
            {
                return;
            }
            PlayerColliderScript playerColliderScript = animator.gameObject.GetComponent<PlayerColliderScript>();
            if (playerColliderScript == null)
            {
                return;
            }
            animator.SetFloat("FireBreathTime", 0);
            // Reverses the zero speed set when fire breath started. The value 1 is written
            // directly, so it does not restore any other earlier m_Speed.
            playerCharacterControl.m_Speed = 1f;
            playerColliderScript.FireBreathStop();
        }
    }
}
