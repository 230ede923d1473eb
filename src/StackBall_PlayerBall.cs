/*
 * Handles the ball's contacts with the tower. While diving the collider is a trigger, and
 * OnTriggerEnter sorts by tag. "color" slices shatter through DestroyFloors; "black" ones shatter
 * only under invincibility and otherwise end the run through _TriggerEvent, after a short grace
 * when this press already has kills; "Ground" wins. While released the collider is solid, and
 * OnCollisionEnter bounces the ball, drops a pooled stain and records playerHight for
 * BallControl's camera.
 */
using DG.Tweening;
using PathologicalGames;
using Timers;
using UnityEngine;
using UnityEngine.Events;

public class StackBall_PlayerBall : MonoBehaviour
{
    public Rigidbody playerRigibody;
    public Collider playerCollider;
    public bool isCamFollow = false;
    public bool isInvincible = false;
    public float playerVelocityY = 0f;
    public float playerHight = 0f;
    public bool isGameOver = false;
    private ParticleSystem caidai;
    public float pressTime;
    public bool isMove;
    public int killCount = 0;
    public int moveKillCount = 0;
    private Transform waterStain;
    private Transform particleParent;
    private ParticleSystem dibeiji;
    private GameObject siwang;
    public Transform poolManager;
    private StackBall_GameData data;
    private float DeathJudgmentTime = 0.12f;
    private void Awake()
    {
        playerRigibody = transform.GetComponent<Rigidbody>();
        playerCollider = transform.GetComponent<Collider>();
        // Needs siblings named "dibeiji" and "siwang" under the parent, plus "Camera/cd/z" and
        // "PoolManager" in the scene.
        dibeiji = transform.parent.Find("dibeiji").GetComponent<ParticleSystem>();
        siwang = transform.parent.Find("siwang").gameObject;
        data = Singleton<StackBall_DataManager>.Instance.data;
        caidai = GameObject.Find("Camera/cd/z").GetComponent<ParticleSystem>();
        poolManager = GameObject.Find("PoolManager").transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "color"&&!other.transform.parent.GetComponent<StackBall_FloorCol>().isUsed)
        {
            DestroyFloors(other);
            // killCount counts every slice this press and feeds the black-slice grace;
            // moveKillCount counts only outside invincibility and charges BallControl's meter.
            killCount++;
            if (!isInvincible)
            {
                moveKillCount++;
            }
        }

        else if (other.tag == "black" && !other.transform.parent.GetComponent<StackBall_FloorCol>().isUsed)
        {
            if (isInvincible || transform.parent.GetComponent<BallControl>().isStartInvincible)
            {
                DestroyFloors(other);
                killCount++;
            }
            else
            {
                // With kills this press, the ball lifts 0.3, turns solid, the slice pulses, and
                // after DeathJudgmentTime (0.12 s) the run fails only if the button is still held;
                // otherwise it drops at playerVelocityY - 2, e.g. -2 when that is 0.
                if (killCount > 0)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y + 0.3f, transform.position.z);
                    playerCollider.isTrigger = false;
                    PlayTweenToBig( other.transform.parent);
                    if(killCount > 10)
                    {
                        MonoSingleton<StackBall_GamePanel>.Instance.flyImg.SetActive(true);
                        MonoSingleton<StackBall_GamePanel>.Instance.flyImg.transform.GetChild(1).gameObject.SetActive(true);
                    }
                    MonoSingleton<TimersManager>.Instance.SetTimer(this, DeathJudgmentTime, delegate
                    {
                        if (transform.parent.GetComponent<BallControl>().isPlaying)
                        {
                            _TriggerEvent(other);
                        }
                        else
                        {
                            playerRigibody.useGravity = true;
                            playerRigibody.velocity = new Vector3(0, playerVelocityY-2, 0);
                        }
                    });
                }
                else
                {
                    // A black slice with no kills this press ends the run at once.
                    _TriggerEvent(other);
                }
            }
        }
        else if (other.tag == "Ground")
        {
            // Lifting the ball and setting isGameOver keeps OnCollisionEnter from reporting the
            // win a second time.
            transform.position = new Vector3(transform.position.x, transform.position.y + 0.3f, transform.position.z);
            playerCollider.isTrigger = false;
            playerRigibody.useGravity = true;
            isGameOver = true;
            AudioManager.Instance.PlaySound(15);
            caidai.Play();
            MonoSingleton<StackBall_GameManager>.Instance.GameOver(EndGameType.Win);
        }
    }
    /// <summary>
    /// Time of the last bounce effect; effects are spaced at least 0.2 s apart.
    /// </summary>
    float aTX_Time;
    ContactPoint contact;
    Vector3 pos;
    private void OnCollisionEnter(Collision collision)
    {
        isCamFollow = true;
        // Every collision turns camera follow back on and records the landing height LateUpdate
        // aims at.
        playerHight = transform.position.y;
        if (collision.gameObject.tag == "Ground")
        {
            if (!isGameOver)
            {
                caidai.Play();
                MonoSingleton<StackBall_GameManager>.Instance.GameOver(EndGameType.Win);
                isGameOver = true;
            }
            playerCollider.isTrigger = false;
            playerRigibody.useGravity = true;
        }
        if (Time.time - aTX_Time > 0.2f)
        {
            AudioManager.Instance.PlaySound(12);
            contact = collision.contacts[0];
            pos = new Vector3(contact.point.x, contact.point.y + 0.048f, contact.point.z);
            // The ball snaps 0.5 above the contact and takes playerVelocityY, so each bounce is
            // fixed, not physical.
            transform.position = new Vector3(transform.position.x, contact.point.y + 0.5f, transform.position.z);
            playerRigibody.velocity = new Vector3(0, playerVelocityY, 0);
            waterStain = PoolManager.Pools["Particles"].Spawn("waterStain");
            waterStain.localScale = new Vector3(0.8f, 0.8f, 0.3f);
            waterStain.rotation = Quaternion.Euler(new Vector3(90f, 0f, Random.Range(0, 360)));
            // The stain sits 0.048 above the contact and is parented to the hit piece so it turns
            // with the tower; toggling it off and on reruns StackBall_ParticlesCtrl.OnEnable for
            // color and timer.
            waterStain.parent =  collision.transform;
            waterStain.position = pos;
            waterStain.gameObject.SetActive(false);
            waterStain.gameObject.SetActive(true);
            dibeiji.transform.position = pos;
            dibeiji.Play();
            if (data.isShake)
            {
                welvabex.GaltaBex. vibrate(10);
            }
            aTX_Time = Time.time;
        }
    }

    /// <summary>
    /// Static and shared: each shattered slice adds 0.06, so after 5 slices it is 1.30 until
    /// BallControl resets it to 1.
    /// </summary>
    public static float pitch = 1;
    Rigidbody pieceRigidbody;
    private void DestroyFloors(Collider other)
    {
        Singleton<StackBall_DataManager>.Instance.currentCount++;
        pitch += 0.06f;
        if (data.isShake)
        {
            welvabex.GaltaBex.vibrate(10);
        }
        // Moving the slice under poolManager takes it out of the spinning tower.
        other.transform.parent.SetParent(poolManager);
        AudioManager.Instance.PlaySound(12, pitch);
        foreach (Transform child in other.transform.parent)
        {
            if(child.gameObject.GetComponent<Rigidbody>())
            {
                pieceRigidbody = child.gameObject.GetComponent<Rigidbody>();
            }
            else
            {
                pieceRigidbody = child.gameObject.AddComponent<Rigidbody>();
            }
            Vector3 dir = child.transform.position.x < 0 ? Vector3.left : Vector3.right;
            pieceRigidbody.isKinematic = false;
            child.GetComponent<MeshCollider>().isTrigger = true;
            pieceRigidbody.constraints = RigidbodyConstraints.None;
            // Pieces fly outward by the sign of x; right gives (1.5, 1, -1) * 9 = (13.5, 9, -9),
            // with random spin from -600 to 599 per axis.
            pieceRigidbody.velocity = (Vector3.up + dir * 1.5f + Vector3.forward * -1f) * 9;
            pieceRigidbody.angularVelocity = new Vector3(Random.Range(-600, 600), Random.Range(-600, 600), Random.Range(-600, 600));
        }
        // Schedules the 0.3 s restore and despawn in StackBall_FloorCol.
        other.transform.parent.GetComponent<StackBall_FloorCol>().Initial(true);
    }


    /// <summary>
    /// Failure path: hides the invincibility particle, replays siwang at the ball by toggling it,
    /// and deactivates the ball until BallControl.ResetData switches it back on.
    /// </summary>
    public void _TriggerEvent(Collider other)
    {
        killCount = 0;
        transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
        siwang.gameObject.SetActive(false);
        siwang.transform.position = transform.position;
        siwang.gameObject.SetActive(true);
        AudioManager.Instance.PlaySound(14);
        isInvincible = false;
        playerCollider.isTrigger = false;
        playerRigibody.useGravity = true;
        gameObject.SetActive(false);
        MonoSingleton<StackBall_GameManager>.Instance.GameOver(EndGameType.Fail);
    }

    /// <summary>
    /// Pulses the slice to 1.25 on x and z over 0.1 s, then back to 1 over 0.05 s.
    /// </summary>
    public void PlayTweenToBig(Transform floor)
    {
        floor.DOScale(new Vector3(1.25f, 1f, 1.25f), 0.1f).OnComplete(delegate {
            PlayTweenToSmall(floor);
        });
    }
    public void PlayTweenToSmall(Transform floor)
    {
        floor.DOScale(new Vector3(1, 1f, 1), 0.05f);
    }
}
