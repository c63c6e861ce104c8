/*
 * First-person controller that each frame turns input into CharacterController movement and mouse
 * look, applies gravity, up-force zones and a one-use parachute, and opens door puzzles. Collision
 * and trigger callbacks pick up weapons, kill the player, record checkpoints and load the final
 * scene. Dead freezes input and slows time; ContinueGame restores them and hands off to
 * gameManager.GoToCheckPoint. Movement, gravity and parachute share moveDirection and gravity, so
 * their order in Update matters.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CharacterController))]
public class SC_FPSController : MonoBehaviour
{
    public Camera playerCamera;
    public GameObject bloodUI;
    public Animator aimHeadShootMarck;
    public Slider healthSlider;
    public Text healthText;

    public GameManager gameManager;

    public GameObject parachuteObj;
    public GameObject deadPanel;
    public bool haveParachute = false;

    public AudioSource audioSource;
    public AudioClip openParachute;
    public AudioClip pickUpSound;

    public InventoryWeppon inventoryWeppon;

    public LayerMask doorLayer;

    public float walkingSpeed = 7.5f;
    public float runningSpeed = 11.5f;
    public float jumpSpeed = 8.0f;
    public float gravity = 20.0f;

    public float player_gravity = 20f;
    public float parachute_gravity = 4f;

    public float lookSpeed = 2.0f;
    public float lookXLimit = 45.0f;

    public float maxHealth = 100f;
    public float heatlh = 100f;

    public float flowSpeed = 5f;

    public float distance = 3f;

    /// <summary>
    /// Kept between frames so its vertical part can accumulate gravity; the horizontal parts are
    /// rebuilt every frame.
    /// </summary>
    Vector3 moveDirection = Vector3.zero;

    [HideInInspector]
    public bool canMove = true;
    /// <summary>
    /// Set true when the parachute opens and false by any controller collision, which Update then
    /// uses to put the parachute away.
    /// </summary>
    bool parachuteCanBeUsed = true;

    [HideInInspector]
    public CharacterController characterController;

    float rotationX = 0;

    private bool isInsideUpForce = false;

    public GameObject checkPointEffect;

    public Animator[] an;

    
    void Start()
    {
        characterController = GetComponent<CharacterController>();
        audioSource = GetComponent<AudioSource>();

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        parachuteObj.SetActive(false);
        deadPanel.SetActive(false);
        bloodUI.SetActive(false);

        gravity = player_gravity;
        canMove = true;
    }


    void Update()
    {
        // Pressing K kills the player through the same path as lethal damage.
        if (Input.GetKeyDown(KeyCode.K))
        {          
            Dead();
        }
        #region Move
        // Берем вектора вперед и вправо с учетом поворота объекта
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        Vector3 right = transform.TransformDirection(Vector3.right);

        // Теперь мы не используем Camera.main.transform.forward
        // Мы используем наш локальный forward

        bool isRunning = Input.GetKey(KeyCode.LeftShift);
        // Speed is zero when canMove is false; running with Vertical at 1 gives 11.5 units per
        // second along forward.
        float curSpeedX = (canMove ? (isRunning ? runningSpeed : walkingSpeed) : 0) * Input.GetAxis("Vertical");
        float curSpeedY = (canMove ? (isRunning ? runningSpeed : walkingSpeed) : 0) * Input.GetAxis("Horizontal");
        // The old vertical speed is saved because the next line replaces moveDirection with a flat
        // vector.
        float movementDirectionY = moveDirection.y;
        moveDirection = (forward * curSpeedX) + (right * curSpeedY);

        if (Input.GetButton("Jump") && canMove && characterController.isGrounded && !isInsideUpForce)
        {
            moveDirection.y = jumpSpeed;
        }
        else
        {
            moveDirection.y = movementDirectionY;
        }

        // An up-force zone sets a constant upward speed of flowSpeed (5 by default) instead of
        // applying gravity, and hides the parachute.
        if (isInsideUpForce)
        {
            moveDirection.y = flowSpeed;
            parachuteObj.SetActive(false);
        }
        else if (!characterController.isGrounded)
        {
            // Gravity accumulates only in the air: with gravity 20 at 60 frames per second, about
            // 0.33 is subtracted each frame.
            moveDirection.y -= gravity * Time.deltaTime;
        }

        characterController.Move(moveDirection * Time.deltaTime);
        #endregion

        #region Head
        if (canMove)
        {
            // Mouse Y pitches only the camera, clamped to 45 degrees either way by default; Mouse
            // X yaws the whole body, which also turns the movement vectors.
            rotationX += -Input.GetAxis("Mouse Y") * lookSpeed;
            rotationX = Mathf.Clamp(rotationX, -lookXLimit, lookXLimit);
            playerCamera.transform.localRotation = Quaternion.Euler(rotationX, 0, 0);
            transform.rotation *= Quaternion.Euler(0, Input.GetAxis("Mouse X") * lookSpeed, 0);
        }
        #endregion

        #region Parachute
        // Because OpenParachute runs later in Update and sets the flag back to true, an opening
        // lasts until the next controller hit.
        if (parachuteCanBeUsed == false)
        {
            gravity = player_gravity;
            parachuteObj.SetActive(false);
        }
        #endregion

        // Once the key exists, the saved sensitivity overrides lookSpeed every frame.
        if (PlayerPrefs.HasKey("Sensitivity"))
        {
            lookSpeed = PlayerPrefs.GetFloat("Sensitivity");
        }
        Health();

        #region
        OpenDoor();

        #endregion

        #region Paracute Method

        OpenParachute();

        #endregion
    }

    #region Health Method

    void Health()
    {
        // Health is capped at 100 here, independent of maxHealth.
        if(heatlh > 100)
        {
            heatlh = 100;
        }

        healthSlider.value = heatlh;
        healthText.text = heatlh.ToString("0");
    }

    void DisableBlood()
    {
        bloodUI.SetActive(false);
    }

    void OpenDoor()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            // The ray follows the body's forward direction, not the camera's pitch, and reaches
            // distance units (3 by default) against doorLayer only.
            if (Physics.Raycast(new Ray(transform.position, transform.forward), out RaycastHit hit, distance, doorLayer /*специальная цифра что бы проверить только слой Door*/))
            {  
                // Any component on the hit object with a ShowPuzzle method is opened; objects
                // without one are ignored.
                hit.collider.SendMessage("ShowPuzzle", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    #endregion

    void OpenParachute()
    {
        if (Input.GetKeyDown(KeyCode.F) && haveParachute == true)
        {
            audioSource.PlayOneShot(openParachute);
            // Zeroing vertical speed stops the current fall at once, then the lower gravity
            // applies.
            moveDirection.y = 0;
            gravity = parachute_gravity;
            parachuteObj.SetActive(true);

            if (parachuteObj.GetComponent<Animator>() != null)
            {
                parachuteObj.GetComponent<Animator>().SetTrigger("Open");
            }

            haveParachute = false;
            parachuteCanBeUsed = true;
        }
    }

    #region Triggers

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.gameObject.CompareTag("forwardAdd"))
        {
            Vector3 forward = hit.transform.forward;
            // forwardAdd surfaces push the player along the surface object's forward direction
            // with an extra Move at flowSpeed.
            characterController.Move(forward * flowSpeed * Time.deltaTime);
        }

        if (hit.gameObject.CompareTag("picUp"))
        {
            ItemID id = hit.gameObject.GetComponent<ItemID>();
            // The ItemID id indexes weponsHave, marking that weapon as owned before the pickup is
            // destroyed.
            inventoryWeppon.weponsHave[id.id] = true;
            audioSource.PlayOneShot(pickUpSound);
            Destroy(hit.gameObject);
        }

        if (hit.gameObject.CompareTag("kill"))
        {
            Debug.Log("You dead");

            Dead();
        }

        // Runs for every controller hit, including the floor, so landing puts the parachute away.
        parachuteCanBeUsed = false;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("upForce"))
        {
            isInsideUpForce = true;
        }

        if (other.gameObject.CompareTag("Win"))
        {
            Invoke("LdScene", 3f);
            checkPointEffect.SetActive(true);
        }
    }

    void LdScene()
    {
        SceneManager.LoadScene("Titri");
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("upForce"))
        {
            isInsideUpForce = false;
        }

        if (other.gameObject.CompareTag("CheckPoint"))
        {
            CheckPoint checkPoint = other.gameObject.GetComponent<CheckPoint>();
            Debug.Log(1);
            if(checkPoint != null)
            {
                if(an[checkPoint.lvPart] != null)
                {
                    an[checkPoint.lvPart].SetTrigger("do");
                }
                
                // partOfTheGame only moves forward: leaving an earlier checkpoint never lowers it.
                if(GameManager.partOfTheGame < checkPoint.lvPart)
                {
                    GameManager.partOfTheGame = checkPoint.lvPart;
                }
            }
        }
    }

    #endregion

    #region Damage

    public void ShowHeadshotMarker()
    {
        aimHeadShootMarck.SetTrigger("Head");
    }


    public void TakeDamage(float amount)
    {
        // For example, 30 damage at 100 health leaves 70 and shows the blood overlay for half a
        // second.
        heatlh -= amount;
        bloodUI.SetActive(true);
        bloodUI.GetComponent<Animator>().SetTrigger("Hurt");

        Invoke("DisableBlood", 0.5f);

        if (heatlh <= 0)
        {
            Dead();
        }
    }

    public void Dead()
    {
        heatlh = 0;
        deadPanel.SetActive(true);
        // Time slows to a tenth rather than stopping; Invoke timers run on scaled time, so pending
        // calls are delayed tenfold.
        Time.timeScale = 0.1f;
        canMove = false;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void ContinueGame()
    {
        heatlh = maxHealth;
        deadPanel.SetActive(false);
        Time.timeScale = 1f;
        isInsideUpForce = false;
        canMove = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        gameManager.GoToCheckPoint();
    }

    #endregion
}
