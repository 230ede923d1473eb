/*
 * Builds and spins the tower of floor slices. Init calls InitFoolrs, then sets ground at the
 * height the build loop ends on. InitFoolrs picks a stack prefab per level, keeping it in
 * PlayerPrefs, and one index 1 to 5 that picks both the background and the slice material. It
 * spawns stackNum slices from the "Floors" pool, each 0.5 lower and 3 degrees further turned, then
 * repaints changeStackNum slices. Update spins the tower at speed degrees per second, which
 * BallControl changes while the ball dives.
 */
using PathologicalGames;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class GroundControl : MonoSingleton<GroundControl>
{
    public ParticleSystem caidai;
    public float speed = 55;
    public int stackNum = 150;
    public int changeStackNum = 10;
    public string currentFloorID ;
    public Transform ground;
    private float hight;
    private float angle;
    private List<GameObject> floors = new List<GameObject>();
    private Transform poolManager;
    private string stackName;
    private int index;
    public Material[] materials;
    public Image imgBg;
    private StackBall_GameData data;
    protected override void Init()
    {
        InitFoolrs();
        // hight ends at -0.5 * stackNum, e.g. -75 for 150 slices, so ground sits one step below
        // the last slice.
        ground.position = new Vector3(0, hight, 0);
        AudioManager.Instance.PlayMusic(2);
    }
    private void Update()
    {
       transform.Rotate(Vector3.up*speed*Time.deltaTime);
    }

    public void InitFoolrs()
    {
        data = Singleton<StackBall_DataManager>.Instance.ReadJsonData();

        // The same level reuses its stack name across sessions; a new one is drawn from Stack_1 to
        // Stack_9 because the int Range excludes 10.
        if (PlayerPrefs.HasKey("currentLvStack" + data.currentLv))
        {
            stackName = PlayerPrefs.GetString("currentLvStack" + data.currentLv);
        }
        else
        {
            stackName = "Stack_" + UnityEngine.Random.Range(1, 10);
            PlayerPrefs.SetString("currentLvStack" + data.currentLv, stackName);
        }

        // Index 1 to 5 selects both bg sprite and materials[index]; materials[0] is kept for black
        // pieces, so the array needs at least six entries.
        index = UnityEngine.Random.Range(1, 6);
        imgBg.sprite = Resources.Load<Sprite>("Prefabs/BJ/bg"+index);
        caidai.Stop();
        hight = 0;
        angle = 0;
        for (int i = 0; i < stackNum; i++)
        {
            Transform floor = PoolManager.Pools["Floors"].Spawn( stackName);
            floor.gameObject.name = "Floor" + i;
            floor.parent = this.transform;
            floor.position = new Vector3(0, hight, 0);
            floor.rotation = Quaternion.Euler(0, angle, 0);
            hight -= 0.5f;
            angle -= 3f;
            foreach (Transform child in floor.transform)
            {
                // Tags decide what StackBall_PlayerBall does on contact: "black" pieces kill and
                // "color" pieces shatter.
                if (child.tag == "black")
                {
                    child.GetComponent<MeshRenderer>().material = materials[0] ;
                }
                else
                {
                    child.GetComponent<MeshRenderer>().material = materials[index];
                }
            }
        }
        List<int> list1 = TitleData.RandomNum(changeStackNum, stackNum);
        foreach (var item in list1)
        {
            // GetChild(item + 1) skips child 0, which RecyclingFloors also leaves in place. The
            // first argument ranges from 0 to childCount - 2.
            List<int> list = TitleData.RandomNum(UnityEngine.Random.Range(0, this.transform.GetChild(item+1).childCount - 1), this.transform.GetChild(item+1).childCount);
            // Every piece of the chosen slice becomes "color" first, then the listed pieces are
            // set back to black, so tags and materials stay matched.
            for (int j = 0; j < this.transform.GetChild(item+1).childCount; j++)
            {
                this.transform.GetChild(item+1).GetChild(j).GetComponent<MeshRenderer>().material = materials[index];
                this.transform.GetChild(item+1).GetChild(j).tag = "color";
            }
            foreach (var child in list)
            {
                this.transform.GetChild(item+1).GetChild(child).GetComponent<MeshRenderer>().material = materials[0] ;
                this.transform.GetChild(item+1).GetChild(child).tag = "black";
            }
        }
    }

    /// <summary>
    /// Initial(false) restores and despawns at once, and SetParent moves the child out, so
    /// childCount falls each pass and the loop ends with only child 0 left.
    /// </summary>
    public void RecyclingFloors()
    {
        while (this.transform.childCount > 1)
        {
            this.transform.GetChild(1).GetComponent<StackBall_FloorCol>().Initial(false);
            this.transform.GetChild(1).gameObject.name = "Floor";
            this.transform.GetChild(1).SetParent(GameObject.Find("PoolManager").transform);
        }
    }

    /// <summary>
    /// Expects at least eight hex digits in RRGGBBAA order with no "#"; "FF000080" gives (1, 0, 0,
    /// 0.502). Shorter input makes Substring throw, and non-hex digits make byte.Parse throw.
    /// </summary>
    public Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        float _r = r / 255f;
        float _g = g / 255f;
        float _b = b / 255f;
        float _a = a / 255f;
        return new Color(_r, _g, _b, _a);
    }
    protected override void UnInit()
    {
        
    }
}
