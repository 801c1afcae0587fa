/*
 * Drives a player character whose light shrinks over time and whose movement follows stick input
 * turned by the camera. Each frame Update narrows the light radii and the light collider, and once
 * the outer radius reaches zero with safetyFlag clear it plays the death clip and reloads the
 * active scene. Each physics step FixedUpdate reads input through InputController, flips the
 * sprite, sets the facing and the light's rotation, feeds the animator, sets the rigidbody
 * velocity, and raycasts up and down against the NonTraversable layer to pick sprite sorting.
 * OnEnable registers button handlers for player and OnDisable removes them, while trigger
 * callbacks set or clear safetyFlag on PlayerOne and PlayerTwo objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Experimental.Rendering.Universal;
using System.Collections.Generic;
using Rewired;

public class CharController : MonoBehaviour
{	
    public enum FaceDirection
    {
        North,
        South,
        East,
        West
    }


    /// <summary>
    /// Set from the last recorded stick direction in FixedUpdate; West also forces the sprite to
    /// flip.
    /// </summary>
    public FaceDirection faceDirection;
    private Vector2 savedVelocity;


    protected Rigidbody2D rb;
    protected Animator anim;
    protected float outerRadius = 1f;
    protected float innerRadius = 0.5f;
	/// <summary>
	/// Radius units lost per second; from the default outer radius of 1 the light runs out after 1
	/// / 0.02 = 50 seconds, and the inner radius of 0.5 after 25 seconds.
	/// </summary>
	private float decreaseLightRate = 0.02f;

    public AudioClip deathAudio;
    /// <summary>
    /// Set while KillPlayer runs so that Update, which keeps seeing a zero radius, does not start a
    /// second death coroutine.
    /// </summary>
    bool runOnlyOnce;

    public Light2D playerLight;

   
    protected float startingOuterRadius;
    protected float startingInnerRadius;
    protected CircleCollider2D lightCollider;
    protected int playerID;
    protected Player player;
    public Camera sceneCamera;

    [HideInInspector]
    public Vector2 inputVec;

    private Vector2 rightInputVec;
    [HideInInspector]
    public float origRunSpeed = .8f;
    [HideInInspector]
    public float runSpeed = .8f;


    private float moveSpeed;
    private Vector2 newVelocity;
    private bool canMove = true;
    private bool singleGameOverFlag = false;
    /// <summary>
    /// While true, a light that has run out does not start KillPlayer; the trigger callbacks below
    /// set and clear it.
    /// </summary>
    public bool safetyFlag = false;

    public bool hasBeenHit = false;
    private Vector2 knockBackPoint;
    [HideInInspector]
    public bool isBusy = false;

    private float lastX;
    private float lastY;
    public SpriteRenderer spr;
    public static bool overrideCameraFollow;


    /// <summary>
    /// Written by the raycasts in FixedUpdate; they stay at their last values on steps where
    /// neither ray hits.
    /// </summary>
    public bool belowNonTraversableObject;
    public bool aboveNonTraversableObject;

    public float GetInnerRadius
    {
        get
        {
            return innerRadius;
        }
    }

    public float GetOuterRadius
    {
        get
        {
            return outerRadius;
        }
    }

    public Player GetPlayer // starting to use this more and more to avoid tons of special case code
    {
        get
        {
            return player;
        }
    }


    public void Awake()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }


    }


    protected virtual void Start()
    {
      

    }

    /// <summary>
    /// The overridable setup call runs first because the registrations that follow pass player.
    /// </summary>
    protected virtual void OnEnable()
    {
        GetRequiredComponentsForPlayer();

        InputController.Instance.OnButtonDown(player, "LightAttack", OnLightAtkButtonDown);
        InputController.Instance.OnButtonDown(player, "HeavyAttack", OnToolButtonDown);
        InputController.Instance.OnButtonDown(player, "Interaction", OnInteractButtonDown);
        InputController.Instance.OnButtonDown(player, "Dodge", OnDodgeButtonDown);
        InputController.Instance.OnButtonDown(player, "OpenMenu", OnPauseButtonDown);
        InputController.Instance.OnButtonDown(player, "CycleRight", OnCycleRightBumperDown);
        InputController.Instance.OnButtonDown(player, "CycleLeft",OnCycleLeftBumperDown);
    }

	public virtual void GetRequiredComponentsForPlayer()
    {
        singleGameOverFlag = true;
    }





    private void Update()
	{
		// Both radii drop by the same amount each frame, so the gap between them stays the same
		// until the inner radius reaches zero.
		if (innerRadius > 0)
		{ 
			innerRadius -= decreaseLightRate * Time.deltaTime;
		}

		if (outerRadius > 0)
		{
			outerRadius -= decreaseLightRate * Time.deltaTime;
            // The collider shrinks in step with the outer radius so the trigger area matches the
            // visible light.
            lightCollider.radius -= decreaseLightRate * Time.deltaTime;
        }
		else if(safetyFlag == false && !runOnlyOnce)
		{
            
            StartCoroutine(KillPlayer());
        }

		// The light component is refreshed every frame from the fields, so changes such as
		// RefillCandle show up on the next frame.
		playerLight.pointLightOuterRadius = outerRadius;
		playerLight.pointLightInnerRadius = innerRadius;

        if (rb.velocity == Vector2.zero)
        {
            rb.freezeRotation = true;
		}
		else
		{
            rb.freezeRotation = true;
        }
	
        if (canMove == false)
		{
            inputVec = Vector2.zero;
            anim.SetBool("Idle", true);
            
        }
	}

    

    /// <summary>
    /// Plays the death clip and waits for its length before reloading the current scene by build
    /// index, which restarts the level.
    /// </summary>
    public IEnumerator KillPlayer()
	{
        runOnlyOnce = true;
        SoundManager.instance.PlaySingle(deathAudio);
        yield return new WaitForSeconds(deathAudio.length);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        runOnlyOnce = false;
    }



    private void FixedUpdate()
	{
        Vector3 lookVec = Quaternion.AngleAxis(-45.0f, sceneCamera.transform.right) * sceneCamera.transform.forward;
       
        if (isBusy == false)
		{
            Vector2 aInput = InputController.Instance.GetAxis(player);
            Vector2 aRightInput = InputController.Instance.GetRightAxis(player);

            // Stick x below -0.2 flips right away, before the facing below has been updated.
            if (faceDirection == FaceDirection.West || aInput.x < -0.2f)
            {
                spr.flipX = true;
            }
            else
            {
                spr.flipX = false;
            }
            
            Vector3.Normalize(aInput);

            // These checks use lastX and lastY from the previous step's UpdateAnimation. Later
            // checks override earlier ones, so a diagonal such as (0.5, 0.5) ends as North, and
            // (-0.5, -0.5) ends as South.
            if (lastX > 0.15f)
            {
                faceDirection = FaceDirection.East;
                playerLight.transform.rotation = Quaternion.Euler(0f, 0f, -90);
                playerLight.transform.localPosition = new Vector2(0f, -0.14f);
            }

            if (lastX < -0.15f)
            {
                faceDirection = FaceDirection.West;
                playerLight.transform.rotation = Quaternion.Euler(0f, 0f, 90);
                playerLight.transform.localPosition = new Vector2(0f, -0.14f);
            }

            if (lastY > 0.15f)
            {
                faceDirection = FaceDirection.North;
                playerLight.transform.rotation = Quaternion.Euler(0f, 0f, 0);
                playerLight.transform.localPosition = new Vector2(0f, -0.14f);
            }

            if (lastY < -0.15f)
            {
                faceDirection = FaceDirection.South;
                playerLight.transform.rotation = Quaternion.Euler(0f, 0f, 180);
                // Only the South facing puts the light above the pivot rather than below it.
                playerLight.transform.localPosition = new Vector2(0f, 0.14f);
            }

            UpdateAnimation(aInput);
            // The look vector's x and y point along the camera's screen-up, so the stick turns with the camera.
            inputVec = Quaternion.FromToRotation(Vector3.up, (Vector2)lookVec) * aInput;
            rightInputVec = Quaternion.FromToRotation(Vector3.up, (Vector2)lookVec) * aRightInput;
            moveSpeed = UpdateMovement(); // player movement function called here




        }
        if (hasBeenHit)
        {
            KnockBack();
        }


        // A 0.2-unit ray along the character's up axis; a hit means an obstacle lies just above,
        // so the character is treated as below it.
        RaycastHit2D hitInfo = Physics2D.Raycast(transform.position, transform.up, 0.2f, 1 << LayerMask.NameToLayer("NonTraversable"));

        if (hitInfo.collider != null)
        {

            belowNonTraversableObject = true;
            aboveNonTraversableObject = false;
        }
        RaycastHit2D hitInfo2 = Physics2D.Raycast(transform.position, -transform.up, 0.2f, 1 << LayerMask.NameToLayer("NonTraversable"));

        if (hitInfo2.collider != null)
        {

            // When both rays hit, this later assignment wins, so the character sorts behind the
            // object hit by the downward ray.
            aboveNonTraversableObject = true;
            belowNonTraversableObject = false;
        }
        if (hitInfo.collider != null || hitInfo2.collider != null)
        {
            if (belowNonTraversableObject)
            {
                if (hitInfo.collider.gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    spr.sortingLayerName = hitInfo.collider.gameObject.GetComponent<SpriteRenderer>().sortingLayerName;
                    // The character takes the obstacle's sorting layer and order 1 when below it,
                    // or order -1 when above it, so it draws in front of or behind that object.
                    spr.sortingOrder = 1;
                }
            }
            else if (aboveNonTraversableObject)
            {
                if (hitInfo2.collider.gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    spr.sortingLayerName = hitInfo2.collider.gameObject.GetComponent<SpriteRenderer>().sortingLayerName;
                    spr.sortingOrder = -1;
                }
            }
        }

        else
        {
            // Sorting resets when neither ray hits.
            spr.sortingLayerName = "MidGround";
            spr.sortingOrder = 0;
        }


    }

    /// <summary>
    /// Restores both radii and the collider to their starting sizes, which also lets Update start
    /// shrinking them again.
    /// </summary>
    public void RefillCandle() //called from gold orb when interacted with
    {
        innerRadius = startingInnerRadius;
        outerRadius = startingOuterRadius;
        lightCollider.radius = startingOuterRadius;
    }

    /// <summary>
    /// Inputs below 0.15 on both axes count as idle; then DirX and DirY keep the last movement
    /// direction so the idle pose faces the way the character last moved.
    /// </summary>
    public void UpdateAnimation(Vector3 dir) // most animations controlled from animator here
	{
        

        if (!isBusy)
        {


            // Only input past the dead zone is stored in lastX and lastY, which FixedUpdate reads
            // to set the facing.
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
             if(!isBusy)
			{

                anim.SetFloat("DirX", dir.x);
                anim.SetFloat("DirY", dir.y);

            }
            

        }

        else
        {

            anim.SetFloat("LastDirX", lastX);
            anim.SetFloat("LastDirY", lastY);

            anim.SetBool("Movement", false);

        }
        
    }

    /// <summary>
    /// Diagonal input is clamped to length 1, so (1, 1) becomes about (0.707, 0.707) and moves at
    /// runSpeed 0.8 instead of about 1.13. The returned value uses the unclamped inputVec, about
    /// 1.414 for the same input.
    /// </summary>
    private float UpdateMovement() // moves our player with rigidbody physics based on input
	{
        Vector3 direction = inputVec;
        if (direction.magnitude > 1f)
        {
            direction.Normalize();
        }
        if (canMove == true)
        {
            newVelocity = direction * runSpeed;
            rb.velocity = newVelocity;
        }
        else
        {
            newVelocity = rb.velocity;
        }
       // Zero input stops the body even when canMove is false.
       if (inputVec == Vector2.zero)
        {
            rb.velocity = Vector2.zero;
        }
        return inputVec.magnitude;
    }


    public void KnockBack()
    {
        
    }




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
        // Returns to the main menu scene by name rather than opening a pause overlay.
        SceneManager.LoadScene("MainMenu");
    }


    public void OnCycleRightBumperDown(InputActionEventData data)
    {
        Debug.Log("Bumper Right");
    }

    public void OnCycleLeftBumperDown(InputActionEventData data)
    {
        Debug.Log("Bumper Left");
    }

    public virtual void OnInteractButtonDown(InputActionEventData data)
    {
       
    }

    public void AttackStart(string msg) //most of these animation functions are not used anymore!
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

    /// <summary>
    /// Waits delayTime, applies the requested locks, and if timed waits lockTime more before
    /// calling UnLock with the same flags.
    /// </summary>
    IEnumerator _Lock(bool lockMovement, bool lockAction, bool timed, float delayTime, float lockTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (lockMovement)
        {
            LockMovement();
        }
        if (lockAction)
        {
            LockAction();
        }

        if (timed)
        {
            yield return new WaitForSeconds(lockTime);
            UnLock(lockMovement, lockAction);
        }
    }


    void LockMovement()
    {
        // Only clears the current input; FixedUpdate writes inputVec again on the next step while
        // isBusy is false.
        inputVec = Vector2.zero;
    }

    void LockAction()
    {
        
    }
 
    void UnLock(bool movement, bool actions)
    {
        if (movement == true)
        {
            anim.applyRootMotion = true;
        }
     
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only Enter checks the Player tag; Stay and Exit act on any collider that has a PlayerOne
        // or PlayerTwo component.
        if (collision.gameObject.tag == "Player")
        {
            if (collision.GetComponent<PlayerTwo>() != null)
            {
                collision.GetComponent<PlayerTwo>().safetyFlag = true;
            }
            if (collision.GetComponent<PlayerOne>() != null)
            {
                collision.GetComponent<PlayerOne>().safetyFlag = true;
            }
        }
    }
    /// <summary>
    /// Sets the flag again on each step of overlap, so the flag is true again even after something
    /// else cleared it during the overlap.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.GetComponent<PlayerTwo>() != null)
        {
            collision.GetComponent<PlayerTwo>().safetyFlag = true;
        }
        if (collision.GetComponent<PlayerOne>() != null)
        {
            collision.GetComponent<PlayerOne>().safetyFlag = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.GetComponent<PlayerTwo>() != null)
        {
            collision.GetComponent<PlayerTwo>().safetyFlag = false;
        }
        if (collision.GetComponent<PlayerOne>() != null)
        {
            collision.GetComponent<PlayerOne>().safetyFlag = false;
        }
    }

    /// <summary>
    /// Unregisters from player the seven handlers that OnEnable passed to InputController, so a
    /// later OnEnable does not leave duplicate handlers.
    /// </summary>
    public void OnDisable()
    {
        player.RemoveInputEventDelegate(OnLightAtkButtonDown);
        player.RemoveInputEventDelegate(OnToolButtonDown);
        player.RemoveInputEventDelegate(OnInteractButtonDown);
        player.RemoveInputEventDelegate(OnDodgeButtonDown);
        player.RemoveInputEventDelegate(OnPauseButtonDown);
        player.RemoveInputEventDelegate(OnCycleRightBumperDown);
        player.RemoveInputEventDelegate(OnCycleLeftBumperDown);
    }


}
