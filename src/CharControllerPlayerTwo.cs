/*
 * Drives one character from Rewired input. OnEnable fetches the components and the Rewired player,
 * then registers the button handlers, which OnDisable removes again. Each FixedUpdate, unless
 * isBusy, reads both sticks, sets facing, sprite flip and animator parameters, rotates the stick
 * input by the camera's tilt, and sets the Rigidbody2D velocity. After that, two short raycasts up
 * and down against the NonTraversable layer pick the sprite's sorting layer and order, so the
 * character draws in front of or behind nearby objects.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class CharControllerPlayerTwo : MonoBehaviour
{
    /// <summary>
    /// Index passed to InputController.Instance.GetPlayer; it must be set before OnEnable, because
    /// that is when the player is fetched.
    /// </summary>
    public int playerID = 1;   
    public FaceDirection faceDirection;
    Vector2 savedVelocity;
    public Rigidbody2D rb;
    Animator anim;
    public Player player;
    private bool canMove = true;
    public Camera sceneCamera;
    [HideInInspector] public Vector2 inputVec;
    Vector2 rightInputVec;
    [HideInInspector] public float origRunSpeed = 0.8f;
    /// <summary>
    /// Top speed: UpdateMovement clamps the input length to 1 before multiplying by this value.
    /// </summary>
    [HideInInspector] public float runSpeed = 0.8f;
    float moveSpeed;
    Vector2 newVelocity;
    bool singleGameOverFlag;
    public bool hasBeenHit;
    Vector2 knockBackPoint;
    [HideInInspector]public bool isBusy;
    /// <summary>
    /// The last stick reading that passed the 0.15 deadzone; it drives faceDirection and the idle
    /// animation direction.
    /// </summary>
    float lastX;
    float lastY;
    public SpriteRenderer spr;    
    public static bool overrideCameraFollow;
    /// <summary>
    /// The raycasts in FixedUpdate set these two flags; when neither ray hits, they keep their
    /// previous values and only the sorting is reset.
    /// </summary>
    public bool belowNonTraversableObject;
    public bool aboveNonTraversableObject;
    private void Start()
    {        
    }

    private void OnEnable()
    {
        // Components and the player must be fetched first, because every handler below is
        // registered against that player.
        GetRequiredComponentsForPlayer();
        InputController.Instance.OnButtonDown(player, "LightAttack", OnLightAtkButtonDown);
        InputController.Instance.OnButtonDown(player, "HeavyAttack", OnToolButtonDown);
        InputController.Instance.OnButtonDown(player, "Interaction", OnInteractButtonDown);
        InputController.Instance.OnButtonDown(player, "Dodge", OnDodgeButtonDown);
        InputController.Instance.OnButtonDown(player, "OpenMenu", OnPauseButtonDown);
        InputController.Instance.OnButtonDown(player, "CycleRight", OnCycleRightBumperDown);
        InputController.Instance.OnButtonDown(player, "CycleLeft", OnCycleLeftBumperDown);
    }

    private void OnDisable()
    {
        // Removing each delegate here keeps a later OnEnable from registering the handlers twice.
        player.RemoveInputEventDelegate(OnLightAtkButtonDown);
        player.RemoveInputEventDelegate(OnToolButtonDown);
        player.RemoveInputEventDelegate(OnInteractButtonDown);
        player.RemoveInputEventDelegate(OnDodgeButtonDown);
        player.RemoveInputEventDelegate(OnPauseButtonDown);
        player.RemoveInputEventDelegate(OnCycleRightBumperDown);
        player.RemoveInputEventDelegate(OnCycleLeftBumperDown);
    }

    public void GetRequiredComponentsForPlayer()
    {        
        player = InputController.Instance.GetPlayer(playerID);
        rb = GetComponentInChildren<Rigidbody2D>();
        anim = GetComponent<Animator>();
        spr = GetComponent<SpriteRenderer>();
        singleGameOverFlag = true;
    }

    void Update()
    {
        if (rb.velocity == Vector2.zero)
        {
            rb.freezeRotation = true;
        }
        else
        {
            rb.freezeRotation = true;
        }        

        

        // While movement is disabled, the stored input is cleared and the animator is held in Idle
        // every frame.
        if(!canMove)
        {
            inputVec = Vector2.zero;
            anim.SetBool("Idle", true);
        }
    }

    private void FixedUpdate()
    {
        // The camera's forward vector tilted 45 degrees about its right axis; only its x and y are
        // used below to rotate the sticks.
        Vector3 lookVec = Quaternion.AngleAxis(-45f, sceneCamera.transform.right) * sceneCamera.transform.forward;
        // While busy, input, facing, animation and movement are skipped, and the body keeps
        // whatever velocity it last had; knockback and sorting still run.
        if (!isBusy)
        {               
            Vector2 leftStick = InputController.Instance.GetAxis(player);
            Vector2 rightStick = InputController.Instance.GetRightAxis(player);

            // Facing West keeps the sprite flipped after the stick is released.
            if (faceDirection == FaceDirection.West || leftStick.x < -0.2f)
            {
                spr.flipX = true;
            }
            else
            {
                spr.flipX = false;
            }

            Vector3.Normalize(leftStick);            
            // These checks read lastX/lastY from the previous UpdateAnimation call, and later
            // checks override earlier ones. Example: lastX 0.5 and lastY -0.3 set East and then
            // South, so the result is South.
            if(lastX > 0.15f)
            {
                faceDirection = FaceDirection.East;
            }
            if(lastX < -0.15f)
            {
                faceDirection = FaceDirection.West;
            }            
            if(lastY > 0.15f)
            {
                faceDirection = FaceDirection.North;
            }
            if (lastY < -0.15f)
            {
                faceDirection = FaceDirection.South;
            }
            UpdateAnimation(leftStick);

            // The look vector's x and y point along the camera's screen-up, so the stick turns with the camera.
            inputVec = Quaternion.FromToRotation(Vector3.up, (Vector2)lookVec) * leftStick;

            rightInputVec = Quaternion.FromToRotation(Vector3.up, (Vector2)lookVec) * rightStick;
            // Holds the length of the rotated input before clamping; a full diagonal gives about
            // 1.41.
            moveSpeed = UpdateMovement();            
        }
        if (hasBeenHit)
        {
            KnockBack();
        }


        // Each ray is 0.25 units long. A hit above sets sortingOrder 1 and a hit below sets -1,
        // both on the hit object's sorting layer. If both rays hit, the downward ray wins because
        // its flags are set last.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up, 0.25f, 1 << LayerMask.NameToLayer("NonTraversable"));
        if (hit.collider != null)
        {
            belowNonTraversableObject = true;
            aboveNonTraversableObject = false;
        }
        RaycastHit2D hitTwo = Physics2D.Raycast(transform.position, -transform.up, 0.25f, 1 << LayerMask.NameToLayer("NonTraversable"));
        if (hitTwo.collider != null)
        {
            aboveNonTraversableObject = true;
            belowNonTraversableObject = false;
        }
        if (hit.collider != null || hitTwo.collider != null)
        {
            if (belowNonTraversableObject)
            {            
                // Sorting changes only when the hit object has a SpriteRenderer; otherwise the
                // previous layer and order stay.
                if (hit.collider.gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    spr.sortingLayerName = hit.collider.gameObject.GetComponent<SpriteRenderer>().sortingLayerName;
                    spr.sortingOrder = 1;
                }
            }
            else
            {
                if (aboveNonTraversableObject)
                {
                    if (hitTwo.collider.gameObject.GetComponent<SpriteRenderer>() != null)
                    {
                        spr.sortingLayerName = hitTwo.collider.gameObject.GetComponent<SpriteRenderer>().sortingLayerName;
                        spr.sortingOrder = -1;                    
                    }
                }
            }
        }
        else
        {
            // This is reached when neither ray hits.
            spr.sortingLayerName = "MidGround";
            spr.sortingOrder = 0;
        }
    }

    /// <summary>
    /// dir is a copy, so the reassignments below stay local. A reading past 0.15 on either axis
    /// becomes the new last direction and sets Movement. Anything smaller reuses the last direction
    /// for DirX/DirY, so an idle character keeps facing the way it last moved.
    /// </summary>
    public void UpdateAnimation(Vector3 dir)
    {
        if (!isBusy)
        {
            if (Mathf.Abs(dir.x) > 0.15f || Mathf.Abs(dir.y) > 0.15f)
            {
                lastX = dir.x;
                lastY = dir.y;
                anim.SetBool("Movement", true);
            }
            else
            {
                dir.x = lastX;
                dir.y = lastY;
                anim.SetFloat("LastDirX", lastX);
                anim.SetFloat("LastDirY", lastY);
                anim.SetBool("Movement", false);
            }

            if (!isBusy)
            {
                anim.SetFloat("DirX", dir.x);
                anim.SetFloat("DirY", dir.y);
            }
        }
        else
        {
            // While busy, only the last direction and Movement=false are written.
            anim.SetFloat("LastDirX", lastX);
            anim.SetFloat("LastDirY", lastY);
            anim.SetBool("Movement", false);
        }
    }
    /// <summary>
    /// Input with length above 1 is normalized: (1,1) becomes about (0.707,0.707), times runSpeed
    /// 0.8 gives about (0.57,0.57). Shorter input is kept, so a partial tilt moves the character
    /// more slowly.
    /// </summary>
    private float UpdateMovement()
    {
        Vector3 direction = inputVec;
        if (direction.magnitude > 1f)
        {
            direction.Normalize();
        }
        if (canMove)
        {
            newVelocity = direction * runSpeed;
            rb.velocity = newVelocity;
        }
        else
        {
            // When movement is off, velocity is left to physics and not driven by input.
            newVelocity = rb.velocity;
        }
        // Zero input stops the body at once, even when movement is off.
        if (inputVec == Vector2.zero)
        {
            rb.velocity = Vector2.zero;
        }
        return inputVec.magnitude;
    }

    public void KnockBack()
    {        
    }
    #region [Input Stuff]
    public void OnLightAtkButtonDown(InputActionEventData data)
    {
        Debug.Log("L-ATTACK");
    }
    public void OnToolButtonDown(InputActionEventData data)
    {
        Debug.Log("Tool button");
    }
    public void OnDodgeButtonDown(InputActionEventData data)
    {
        Debug.Log("DODGE BUTTON");
    }
    public void OnPauseButtonDown(InputActionEventData data)
    {
    }
    public void OnCycleRightBumperDown(InputActionEventData data)
    {
        Debug.Log("Bumper Right");
    }
    public void OnCycleLeftBumperDown(InputActionEventData data)
    {
        Debug.Log("Bumper Left");
    }
    public void OnInteractButtonDown(InputActionEventData data)
    {
        Debug.Log("Interact");
    }
    #endregion

    #region [Enums]
    /// <summary>
    /// Four directions chosen in FixedUpdate from the last stick reading; West also flips the
    /// sprite.
    /// </summary>
    public enum FaceDirection
    {
        North,
        South,
        East,
        West,
    }
    #endregion

    #region [Animation Event Functions]

    public void AttackStart(string msg)
    {
    }

    public void EndAttack(string msg)
    {
        
    }

    public void EndCombo(string msg)
    {
        
    }

    public void LightAttack(int counter)
    {        
    }

    public void UseTool()
    {        
    }

    public void Dodge()
    {        
    }

    public void FireMenu()
    {        
    }

    public void ExitMenu()
    {
        
    }
    #endregion

    #region [Locking Movement]

    /// <summary>
    /// Runs as a coroutine: it waits delayTime, applies the requested locks, and if timed, waits
    /// lockTime more and then unlocks with the same flags. Example: delay 0.2 and lock 1 lock at
    /// 0.2 s and unlock at 1.2 s.
    /// </summary>
    IEnumerator _Lock(bool lockMovement, bool lockAction, bool timed, float delayTime, float lockTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (lockMovement)
            LockMovement();
        if (lockAction)
            LockAction();
        if (timed)
        {
            yield return new WaitForSeconds(lockTime);
            UnLock(lockMovement, lockAction);
        }
    }

    void LockMovement()
    {
        // The cleared input lasts only until FixedUpdate reads the stick again, which it skips
        // while isBusy is true.
        inputVec = Vector2.zero;
    }
    void LockAction()
    {
    }
    void UnLock(bool movement, bool actions)
    {
        // Unlocking movement turns on the animator's root motion.
        if (movement)
        {
            anim.applyRootMotion = true;
        }
    }

    #endregion


}
