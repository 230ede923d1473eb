/*
 * Lets the player browse ball skins from 1 up to currentPlayerLV and equip one. Each time the
 * panel is enabled, currentIndex restarts from the saved skinID. The arrow buttons and the
 * PointDown/PointUp swipe pair step the index. ChangeSkinInfo redraws the name, the info text, the
 * arrows and a three-slot preview strip. Choosing writes skinID, saves to JSON and asks the main
 * panel to reload the skin before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class StackBall_ChangeSkinPanel : MonoBehaviour
{
    public Button btnClose;
    public Button btnChoose;
    public Button btnLeft;
    public Button btnRight;
    public Text txtSkinName;
    public Text txtSkinInfo;

    public Transform Grids;

    StackBall_GameData data;
    int currentIndex;

    /// <summary>
    /// OnEnable runs before Start, so data is set before any click handler can use it.
    /// </summary>
    private void OnEnable()
    {
        data = StackBall_DataManager.Instance.data;
        currentIndex = data.skinID;
        ChangeSkinInfo(currentIndex);
    }

    private void Start()
    {
        btnClose.onClick.AddListener(BtnCloseClick);
        btnLeft.onClick.AddListener(BtnLeftClick);
        btnRight.onClick.AddListener(BtnRightClick);
        btnChoose.onClick.AddListener(BtnChooseClick);


    }

    void BtnCloseClick()
    {
        AudioManager.Instance.PlaySound(21);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Pointer positions in screen pixels, captured on press and on release to detect a horizontal
    /// swipe.
    /// </summary>
    Vector3 v3PointDown;
    Vector3 v3PointUp;

    public void PointDown()
    {
        v3PointDown = Input.mousePosition;
    }

    public void PointUp()
    {
        v3PointUp = Input.mousePosition;

        // A drag to the left moves to the next skin, and a drag to the right moves to the previous
        // one. For example, pressing at x=300 and releasing at x=220 gives 80 > 50, so the next
        // skin shows. Drags of 50 pixels or less do nothing.
        if (v3PointDown.x - v3PointUp.x > 50)
        {
            BtnRightClick();
        }
        if (v3PointUp.x - v3PointDown.x > 50)
        {
            BtnLeftClick();
        }
    }

    public void BtnLeftClick()
    {
        // The index is kept within 1..currentPlayerLV, and a click at either end makes no sound
        // and no change.
        if (currentIndex > 1)
        {
            AudioManager.Instance.PlaySound(21);
            currentIndex--;
            ChangeSkinInfo(currentIndex);
        }
    }

    public void BtnRightClick()
    {
        if (currentIndex < data.currentPlayerLV)
        {
            AudioManager.Instance.PlaySound(21);
            currentIndex++;
            ChangeSkinInfo(currentIndex);
        }
    }

    public void BtnChooseClick()
    {
        AudioManager.Instance.PlaySound(21);
        // The preview is redrawn after skinID changes, so the equipped marker moves onto the
        // chosen slot.
        data.skinID = currentIndex;
        ChangeSkinInfo(currentIndex);
        StackBall_DataManager.Instance.SaveByJson();
        StackBall_MainPanel.Instance.LoadSkin();

        gameObject.SetActive(false);
    }

    private void Update()
    {
    }

    public void ChangeSkinInfo(int skinIndex)
    {
        txtSkinName.text = StackBall_BinDataReader.Instance.GetBallConfigData(skinIndex).BallName;
        txtSkinInfo.text = StackBall_BinDataReader.Instance.GetBallConfigData(skinIndex).BallInfo;

        #region 左右按钮的操作
        // Arrows are hidden at the ends of the 1..currentPlayerLV range, matching the bounds the
        // click handlers enforce.
        if (skinIndex == 1)
        {
            btnLeft.gameObject.SetActive(false);
        }
        else
        {
            btnLeft.gameObject.SetActive(true);
        }

        if (skinIndex == data.currentPlayerLV)
        {
            btnRight.gameObject.SetActive(false);
        }
        else
        {
            btnRight.gameObject.SetActive(true);
        }
        #endregion


        // Child 0 previews the previous skin and child 1 the current one. Every child from index 2
        // up previews skinIndex + 1. In each child, grandchild 1 holds the sprite and grandchild 2
        // marks the equipped skin.
        for (int index = 0; index < Grids.childCount; index++)
        {

            if (index == 0)
            {
                // At skin 1 there is no previous skin, so that slot is hidden.
                if (skinIndex <= 1)
                {
                    Grids.GetChild(index).gameObject.SetActive(false);
                }
                else
                {
                    Grids.GetChild(index).gameObject.SetActive(true);
                    Grids.GetChild(index).GetChild(1).GetComponent<Image>().overrideSprite = StackBall_ResManager.Instance.LoadBallSprits()[skinIndex - 1];
                    if (skinIndex - 1 == data.skinID)
                    {
                        Grids.GetChild(index).GetChild(2).gameObject.SetActive(true);
                    }
                    else
                    {
                        Grids.GetChild(index).GetChild(2).gameObject.SetActive(false);
                    }

                }
            }
            else if (index == 1)
            {
                Grids.GetChild(index).gameObject.SetActive(true);
                Grids.GetChild(index).GetChild(1).GetComponent<Image>().overrideSprite = StackBall_ResManager.Instance.LoadBallSprits()[skinIndex];
                if (skinIndex == data.skinID)
                {
                    Grids.GetChild(index).GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    Grids.GetChild(index).GetChild(2).gameObject.SetActive(false);
                }

            }
            else
            {
                // At the highest reachable skin, the next-skin slots are hidden. For example, with
                // currentPlayerLV 6 and skinIndex 5, they show skin 6.
                if (skinIndex >= data.currentPlayerLV)
                {
                    Grids.GetChild(index).gameObject.SetActive(false);
                }
                else
                {
                    Grids.GetChild(index).gameObject.SetActive(true);
                    Grids.GetChild(index).GetChild(1).GetComponent<Image>().overrideSprite = StackBall_ResManager.Instance.LoadBallSprits()[skinIndex + 1];
                    if (skinIndex + 1 == data.skinID)
                    {
                        Grids.GetChild(index).GetChild(2).gameObject.SetActive(true);
                    }
                    else
                    {
                        Grids.GetChild(index).GetChild(2).gameObject.SetActive(false);
                    }
                }
            }




        }

    }
}
