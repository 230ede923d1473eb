/*
 * Floating tip text taken from the Tips pool: each time it is enabled it starts at the local
 * origin, rises 500 units over one second, then despawns itself.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class UITipCol : MonoBehaviour
{
    private Text txt;
    void OnEnable()
    {
        txt = GetComponent<Text>();
        transform.localPosition = Vector3.zero;
        transform.DOLocalMoveY(transform.localPosition.y + 500, 1f).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            PoolManager.Pools["Tips"].Despawn(transform);

        });
    }
    /// <summary>
    /// Call after spawning, since txt is fetched in OnEnable; the index selects an entry of the
    /// shared tip list.
    /// </summary>
    public void TxtInfo(int index)
    {
        txt.text = Singleton<Const>.Instance.tipList[index];
    }
}
