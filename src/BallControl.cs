/*
 * Runs the player ball's hold-to-dive input, its invincibility meter and the camera. Awake spawns
 * the ball prefab for the saved skin as a child. Start caches that ball's StackBall_PlayerBall,
 * its invincibility particle and the tower's starting rotation speed, then calls InitData.
 * OnButtonDown and OnButtonUp flip isPlaying, which switches the ball between a gravity-free
 * trigger dive and a solid, gravity-driven bounce. FixedUpdate uses isPlaying and the ball's
 * moveKillCount to fill the meter, start invincibility and run it down, while LateUpdate lowers
 * the camera after the ball.
 */
using DG.Tweening;
using UnityEngine;

public class BallControl : MonoBehaviour
{
    public Transform mainCam;
    public float camMoveSpeed;
    public float camPosOffset = 55;
    public float Acceleration;
    private float invincibleTime;
    public bool isPlaying;
    /// <summary>
    /// Read from GroundControl.speed in Start and written back on release and reset, so it holds
    /// the tower's normal spin, not a maximum of anything.
    /// </summary>
    private float MaxRotatingSpeed;

    /// <summary>
    /// Clamp bounds for the dive's y velocity; MinVelocityY is the faster downward limit, so with
    /// the defaults the ball falls at 5 to 8 units per second.
    /// </summary>
    public float MaxVelocityY = -5;
    public float MinVelocityY = -8;
    public float MinRotatingSpeed = 0.6f;

    public Transform dibeiji;

    public bool isStartInvincible;

    /// <summary>
    /// moveKillCount above this starts invincibility; the meter fill is moveKillCount divided by
    /// this value (10 / 20 = 0.5 with the default).
    /// </summary>
    public float startInvincibleCount = 20;
    private Vector3 mainCamStartPos;
    private float sliderPercentage;
    private GameObject invincibleParticle;
    private StackBall_PlayerBall playerBall;
    private Vector3 camPos;
    private float startPosY;
    private GameObject ball;
    private StackBall_GameData data;
    private Color nowColor;
    int num;
    private void Awake()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;

        // Awake runs before Start on this object, so ball already exists when Start reads its
        // components.
        string resPath = Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(data.skinID).PrefabPath;
        ball = Instantiate(Singleton<StackBall_ResManager>.Instance.LoadeGameObjectPrefabs(resPath), transform);
    }
    // Use this for initialization
    void Start()
    {
        startPosY = ball.transform.position.y;
        playerBall = ball.transform.GetComponent<StackBall_PlayerBall>();
        // Depends on the prefab hierarchy; StackBall_PlayerBall._TriggerEvent switches off the
        // same child path on failure.
        invincibleParticle = ball.transform.GetChild(1).GetChild(1).gameObject;
        mainCamStartPos = mainCam.position;
        MaxRotatingSpeed = MonoSingleton<GroundControl>.Instance.speed;
        // The skin's WaterStain hex string gets a "#" prefix before parsing, and the result tints
        // the dibeiji renderer.
        ColorUtility.TryParseHtmlString("#" + Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(Singleton<StackBall_DataManager>.Instance.data.skinID).WaterStain, out nowColor);
        dibeiji.GetComponent<Renderer>().material.SetColor("_TintColor", nowColor);
        InitData();
    }

    public void OnButtonDown()
    {
        // On a new press with kills left over, moveKillCount is rebuilt from the meter's fill,
        // which may have decayed since release; fill 0.5 with a count of 20 gives 10, and the int
        // cast truncates.
        if (playerBall.moveKillCount != 0 && !playerBall.isInvincible)
        {
            sliderPercentage = MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount;
            playerBall.moveKillCount = (int)(sliderPercentage * startInvincibleCount);
        }

        OnButtonDownLong(true);
        MonoSingleton<StackBall_GamePanel>.Instance.imgStartTip.SetActive(false);
        // Zero drag, a trigger collider and no gravity let the ball pass through slices via
        // OnTriggerEnter, while FixedUpdate supplies the downward push; isCamFollow false makes
        // LateUpdate track the live ball height.
        playerBall.playerRigibody.drag = 0;
        playerBall.playerCollider.isTrigger = true;
        playerBall.playerRigibody.useGravity = false;
        playerBall.isCamFollow = false;
    }

    public void OnButtonUp()
    {
        OnButtonDownLong(false);
        // Clearing killCount removes the grace a black slice would give on the next press, and
        // resetting the static pitch restarts the rising sound.
        playerBall.killCount = 0;
        playerBall.playerRigibody.drag = 1;
        playerBall.playerCollider.isTrigger = false;
        playerBall.playerRigibody.useGravity = true;
        playerBall.isCamFollow = true;
        MonoSingleton<GroundControl>.Instance.speed = MaxRotatingSpeed;

        StackBall_PlayerBall.pitch = 1;
    }

    private void OnButtonDownLong(bool _isdown)
    {
        isPlaying = _isdown;
    }

    private void FixedUpdate()
    {
        if (isPlaying)
        {
            // The tower slows to MinRotatingSpeed while the ball dives.
            MonoSingleton<GroundControl>.Instance.speed = MinRotatingSpeed;
            playerBall.playerRigibody.AddForce(Vector3.down * Acceleration, ForceMode.Acceleration);
            // Applied after the force so the cap always holds; x and z velocity are zeroed, e.g. a
            // y of -10 becomes -8.
            playerBall.playerRigibody.velocity = new Vector3(0, Mathf.Clamp(playerBall.playerRigibody.velocity.y, MinVelocityY, MaxVelocityY), 0);
            if (!playerBall.isInvincible)
            {
                // The meter only shows after more than 3 kills; invincibleTime grows while
                // charging so a released charge can decay below.
                if (playerBall.moveKillCount > 3)
                {
                    MonoSingleton<StackBall_GamePanel>.Instance.imgSld.SetActive(true);
                    MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = playerBall.moveKillCount / startInvincibleCount;
                    invincibleTime += Time.deltaTime;
                }
                if (playerBall.moveKillCount > startInvincibleCount)
                {
                    // Random.Range with ints excludes the upper bound, so num runs 1 to 100 and
                    // the panel opens on 30 of those values, and only when both other conditions
                    // hold; timeScale 0 pauses the game.
                    num = Random.Range(1, 101);
                    if (num <= 30 && data.currentMoney < 19.5 && PlayerPrefs.GetInt("HongBao") == 1)
                    {
                        MonoSingleton<StackBall_GamePanel>.Instance.OpenHongBao(HongBaoType.Game, 2);
                        Time.timeScale = 0;
                    }
                    AudioManager.Instance.PlaySound(13);
                    MonoSingleton<StackBall_GamePanel>.Instance.flyImg.SetActive(true);
                    MonoSingleton<StackBall_GamePanel>.Instance.flyImg.transform.GetChild(2).gameObject.SetActive(true);
                    // 2.5 s of invincibility; the block below shows invincibleTime * 0.4, so 2.5
                    // gives a full bar.
                    invincibleTime = 2.5f;
                    MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = 1;
                    MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.sprite = Singleton<StackBall_ResManager>.Instance.LoadSprits("wudi");
                    playerBall.isInvincible = true;
                }
            }           
        }
        else if (!isPlaying)
        {
            // After release a charge drains: invincibleTime / 1.5 is the fill, so 0.75 shows half.
            // Once it is 0.01 or less the charge is lost and the meter hidden.
            if (invincibleTime > 0.01f)
            {
                if (!playerBall.isInvincible)
                {
                    invincibleTime -= Time.deltaTime;
                    MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = invincibleTime / 1.5f;
                }
            }
            else
            {
                playerBall.moveKillCount = 0;
                MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = 0;
                MonoSingleton<StackBall_GamePanel>.Instance.imgSld.SetActive(false);
            }
        }
        // Level progress is the distance fallen over the full height; start 0, ground -75 and ball
        // -30 give 0.4.
        MonoSingleton<StackBall_GamePanel>.Instance.imgLvSld.fillAmount = (startPosY - ball.transform.position.y) / (startPosY - MonoSingleton<GroundControl>.Instance.ground.position.y);
        MonoSingleton<StackBall_GamePanel>.Instance.txtCurrentScore.text = $"{Singleton<StackBall_DataManager>.Instance.currentCount}";
        // Runs whether or not the button is held, so invincibility keeps counting down after
        // release; zeroing moveKillCount each step keeps kills made now from charging the next
        // meter.
        if (playerBall.isInvincible)
        {
            playerBall.moveKillCount = 0;
            invincibleParticle.SetActive(true);
            invincibleTime -= Time.deltaTime;
            MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = invincibleTime * 0.4f;
            // When 0.6 s or less remains, child 1 of imgSld is switched on once; the active check
            // stops repeated calls.
            if (invincibleTime <= 0.6f && !MonoSingleton<StackBall_GamePanel>.Instance.imgSld.transform.GetChild(1).gameObject.active)
            {
                MonoSingleton<StackBall_GamePanel>.Instance.imgSld.transform.GetChild(1).gameObject.SetActive(true);
            }
            // Expiry puts back the "xuli" sprite, hides the meter and its child, and clears
            // isInvincible.
            if (invincibleTime <= 0)
            {
                invincibleTime = 0;
                MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.sprite = Singleton<StackBall_ResManager>.Instance.LoadSprits("xuli");
                MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = 0;
                MonoSingleton<StackBall_GamePanel>.Instance.imgSld.SetActive(false);
                MonoSingleton<StackBall_GamePanel>.Instance.imgSld.transform.GetChild(1).gameObject.SetActive(false);
                invincibleParticle.SetActive(false);
                playerBall.isInvincible = false;
            }
        }
    }

    private void LateUpdate()
    {
        // While the camera is more than 59 units above the ground it follows the ball; otherwise
        // it is set to exactly ground + 59.
        if (mainCam.position.y - MonoSingleton<GroundControl>.Instance.ground.position.y > 59)
        {
            if (playerBall.isCamFollow)
            {
                // While bouncing the camera uses playerHight, the y of the last collision, so it
                // ignores the bounce arc; the Min term never lets the target rise above the
                // camera, e.g. camera 100, offset 55 and ball 40 give min(40, 45) + 55 = 95.
                camPos = new Vector3(mainCam.position.x, Mathf.Min(playerBall.playerHight, mainCam.position.y - camPosOffset) + camPosOffset, mainCam.position.z);
            }
            else
            {
                camPos = new Vector3(mainCam.position.x, Mathf.Min(playerBall.transform.position.y, mainCam.position.y - camPosOffset) + camPosOffset, mainCam.position.z);
            }
            // camMoveSpeed is a per-frame Lerp fraction, clamped to 0..1, so the camera only moves
            // between its current place and the target.
            mainCam.position = Vector3.Lerp(mainCam.position, camPos, camMoveSpeed);
        }
        else
        {
            mainCam.position = new Vector3(mainCam.position.x, MonoSingleton<GroundControl>.Instance.ground.position.y + 59, mainCam.position.z);
        }
    }

    /// <summary>
    /// Full reset for a fresh level: the ball returns to its parent's origin, the camera to its
    /// start, and imgStartTip shows until the first OnButtonDown hides it.
    /// </summary>
    public void InitData()
    {
        playerBall.isCamFollow = true;
        MonoSingleton<GroundControl>.Instance.speed = MaxRotatingSpeed;
        invincibleParticle.SetActive(false);
        playerBall.playerRigibody.drag = 1;
        playerBall.transform.localPosition = Vector3.zero;
        playerBall.isGameOver = false;
        playerBall.playerHight = 0;
        playerBall.killCount = 0;
        playerBall.moveKillCount = 0;
        StackBall_PlayerBall.pitch = 1;
        mainCam.position = mainCamStartPos;
        invincibleTime = 0;
        MonoSingleton<StackBall_GamePanel>.Instance.imgSld.SetActive(false);
        MonoSingleton<StackBall_GamePanel>.Instance.imgStartTip.SetActive(true);
        ball.SetActive(true);
    }

    /// <summary>
    /// Switches back on a ball that _TriggerEvent deactivated and gives it the same 2.5 s
    /// invincibility with a full bar that FixedUpdate then counts down.
    /// </summary>
    public void ResetData()
    {
        playerBall.playerRigibody.drag = 1;
        MonoSingleton<GroundControl>.Instance.speed = MaxRotatingSpeed;
        playerBall.gameObject.SetActive(true);
        playerBall.isInvincible = true;
        playerBall.killCount = 0;
        playerBall.moveKillCount = 0;
        StackBall_PlayerBall.pitch = 1;
        invincibleTime = 2.5f;
        MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = 1;
        MonoSingleton<StackBall_GamePanel>.Instance.imgSld.SetActive(true);
    }
}
