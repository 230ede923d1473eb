/*
 * Settings panel with three switches: music volume, sound volume and shake. The two volumes are
 * kept by AudioManager under PlayerPrefs keys, and shake is a flag on the shared game data.
 * OnEnable reads each current value and sets the matching button's override sprite to open or
 * close. Start wires the click handlers once. Each handler flips its value and its sprite
 * together, so the icon keeps matching the stored state. Volume changes go through AudioManager,
 * while the shake change is saved through the data manager's JSON save.
 */
using UnityEngine;
using UnityEngine.UI;

public class StackBall_SetPanel : MonoBehaviour
{
    public Button closeBtn;             //按钮-关闭设置界面

    public Button btnMusicCol;          //按钮-音乐声音控制
    public Button btnSfxCol;            //按钮-音效声音控制

    public Button btnShakeCol;          //按钮-震动控制

    public Sprite open;
    public Sprite close;
    /// <summary>
    /// Game data reference, fetched from the data manager on every enable; the shake toggle edits
    /// it and then hands it back for saving.
    /// </summary>
    StackBall_GameData data;
    void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;
        // Only the exact values 0 and 1 change the icon; a stored volume of, say, 0.5 matches
        // neither branch and leaves the sprite as it was.
        if (PlayerPrefs.GetFloat(AudioManager.Instance.musicVolumePrefs) == 0)
        {
            btnMusicCol.GetComponent<Image>().overrideSprite = close;
        }
        else if (PlayerPrefs.GetFloat(AudioManager.Instance.musicVolumePrefs) == 1)
        {
            btnMusicCol.GetComponent<Image>().overrideSprite = open;
        }

        if (PlayerPrefs.GetFloat(AudioManager.Instance.soundVolumePrefs) == 0)
        {
            btnSfxCol.GetComponent<Image>().overrideSprite = close;
        }
        else if (PlayerPrefs.GetFloat(AudioManager.Instance.soundVolumePrefs) == 1)
        {
            btnSfxCol.GetComponent<Image>().overrideSprite = open;

        }
        if (data.isShake)
        {
            btnShakeCol.GetComponent<Image>().overrideSprite = open;
        }
        else if (!data.isShake)
        {
            btnShakeCol.GetComponent<Image>().overrideSprite = close;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // Listeners are added in Start, which runs once per object, so re-enabling the panel does
        // not register them a second time.
        closeBtn.onClick.AddListener(CloseBtnClick);

        btnMusicCol.onClick.AddListener(BtnMusicColClick);
        btnSfxCol.onClick.AddListener(BtnSfxColClick);
        btnShakeCol.onClick.AddListener(BtnShakeColClick);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// 音乐控制
    /// </summary>
    void BtnMusicColClick()
    {
        // Flips between 0 and 1: a stored 0 becomes 1 with the open sprite, and a stored 1 becomes
        // 0 with the close sprite; any other value leaves both volume and sprite unchanged.
        if (PlayerPrefs.GetFloat(AudioManager.Instance.musicVolumePrefs) == 0)
        {
            AudioManager.Instance.ChangeMusicVolume(1);
            btnMusicCol.GetComponent<Image>().overrideSprite = open;
        }
        else if (PlayerPrefs.GetFloat(AudioManager.Instance.musicVolumePrefs) == 1)
        {
            AudioManager.Instance.ChangeMusicVolume(0);
            btnMusicCol.GetComponent<Image>().overrideSprite = close;
        }

    }

    void BtnSfxColClick()
    {
        if (PlayerPrefs.GetFloat(AudioManager.Instance.soundVolumePrefs) == 0)
        {
            AudioManager.Instance.ChangeSoundVolume(1);
            btnSfxCol.GetComponent<Image>().overrideSprite = open;
        }
        else if (PlayerPrefs.GetFloat(AudioManager.Instance.soundVolumePrefs) == 1)
        {
            AudioManager.Instance.ChangeSoundVolume(0);
            btnSfxCol.GetComponent<Image>().overrideSprite = close;

        }
    }

    void BtnShakeColClick() {
        if (data.isShake)
        {
            data.isShake = false;
            btnShakeCol.GetComponent<Image>().overrideSprite = close;

        }
        else if (!data.isShake)
        {
            data.isShake = true;
            btnShakeCol.GetComponent<Image>().overrideSprite = open;
        }
        // Writes the edited data back to the manager and saves it as JSON, so the shake choice is
        // kept for the next session.
        Singleton<StackBall_DataManager>.Instance.data = data;
        Singleton<StackBall_DataManager>.Instance.SaveByJson();
    }

    /// <summary>
    /// 关闭设置界面
    /// </summary>
    void CloseBtnClick()
    {
        AudioManager.Instance.PlaySound(21);
        gameObject.SetActive(false);
    }

}
