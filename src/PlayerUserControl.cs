using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using PritaLor;

[RequireComponent(typeof(PlayerCharacterControl))]
[RequireComponent(typeof(PlayerColliderScript))]
public class PlayerUserControl : MonoBehaviour
{
    private PlayerCharacterControl m_Character;
    private PlayerColliderScript m_ColliderScript;
    private Transform m_Cam;

    private Vector3 m_CamForward;
    private Vector3 m_Move;
    private Vector3 groundDirection;

    private bool rageKeyDown;
    private float touchDelta;

    public bool leftButtonPressed, rightButtonPressed;

    private void Start()
    {
        if (Camera.main != null)
        {
            m_Cam = Camera.main.transform;
        }
        else
        {
            Debug.LogWarning(
                "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.", gameObject);
        }

        m_Character = GetComponent<PlayerCharacterControl>();
        m_ColliderScript = GetComponent<PlayerColliderScript>();
        groundDirection = new Vector3(1, 0, 1);

        // threshold for touch
        touchDelta = Screen.currentResolution.width * 0.0025f;
    } 

    void FixedUpdate()
    {
        if (GameManager.gm.pauseMode)
        {
            return;
        }
        float h = CrossPlatformInputManager.GetAxis("Horizontal");

        bool rageKey = Input.GetKey(KeyCode.R);
        if (Input.GetKey(KeyCode.E))
        {
            OnFireBreathButtonClick();
        }

        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            switch (touch.phase)
            {
                case TouchPhase.Moved:
                    Vector2 v = touch.deltaPosition;
                    if (Mathf.Abs(v.x) >= touchDelta)
                    {
                        // touch movement has priority over buttons
                        leftButtonPressed = false;
                        rightButtonPressed = false;
                        h = touch.deltaPosition.x * 0.1f;
                    }
                    break;
                default:
                    break;
            }
        }

        if (leftButtonPressed)
        {
            h -= 1;
        }
        if (rightButtonPressed)
        {
            h += 1;
        }
        if (m_ColliderScript.firebreathTime > 0)
        {
            h = 0;
        }

        if (rageKey)
        {
            if (!rageKeyDown)
            {
                rageKeyDown = true;
                m_ColliderScript.GoRage();
            }
        }
        else
        {
            if (rageKeyDown)
            {
                rageKeyDown = false;
            }
        }

        if (m_Cam != null)
        {
            // calculate camera relative direction to move:
            m_CamForward = Vector3.Scale(m_Cam.forward, groundDirection).normalized;
            m_Move = 1f * m_CamForward + h * m_Cam.right;
        }
#if !MOBILE_INPUT
        // walk speed multiplier
        if (Input.GetKey(KeyCode.LeftShift)) m_Move *= 0.5f;
#endif

        // pass all parameters to the character control script
        m_Character.Move(m_Move, m_ColliderScript.rageTime > 0);
    }

    public void OnLeftButtonDown()
    {
        leftButtonPressed = true;
    }

    public void OnLeftButtonUp()
    {
        leftButtonPressed = false;
    }

    public void OnRightButtonDown()
    {
        rightButtonPressed = true;
    }

    public void OnRightButtonUp()
    {
        rightButtonPressed = false;
    }

    public void OnRageButtonClick()
    {
        m_ColliderScript.GoRage();
    }

    public void OnFireBreathButtonClick()
    {
        if (PersistentDataManager.Instance.firebreathCount <= 0)
        {
            m_ColliderScript.uiController.windowWatchAD.Show();
            return;
        }
        if (m_ColliderScript.firebreathTime > 0 || m_ColliderScript.rageTime > 0)
        {
            return;
        }
        m_Character.m_Speed = 0;
        m_Character.m_Animator.SetFloat("FireBreathTime", 3);
        m_Character.m_Animator.Play("FireBreath");
        m_ColliderScript.FireBreath();
    }
}
