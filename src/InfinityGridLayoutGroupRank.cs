/*
 * Shows amount data items in a ScrollRect with a fixed pool of child cells that are recycled while
 * scrolling. One frame after the component is enabled, InitChildren switches off the
 * GridLayoutGroup and ContentSizeFitter so that manual positions stick. It then records each
 * child's starting position and sibling order, binds the children to indices 0 upward through
 * updateChildrenCallback and trims the content size for items that do not exist. Each scroll event
 * runs UpdateChildren, which compares the content position with the previous one and moves a whole
 * row (FixedColumnCount, vertical) or column (otherwise, horizontal) from one end of the pool to
 * the other, rebinding it and resizing the content. SetAmount sets the item count and reruns the
 * initialisation, which on later runs first restores the recorded layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary> 
/// 水平列表扩展 （支持横向，纵向）
/// </summary> 
[RequireComponent(typeof(GridLayoutGroup))]
[RequireComponent(typeof(ContentSizeFitter))]
public class InfinityGridLayoutGroupRank : MonoBehaviour
{
    /// <summary>
    /// Cells in sibling order; rebuilt from GetChild after every move, so children[0] is the first
    /// sibling and the last entry is the last sibling.
    /// </summary>
    private List<RectTransform> children = new List<RectTransform>();
    private RectTransform rectTransform;
    private GridLayoutGroup gridLayoutGroup;
    private ContentSizeFitter contentSizeFitter;
    private ScrollRect scrollRect;
    /// <summary>
    /// Content anchoredPosition from the previous callback; the sign of its difference to the
    /// current position gives the scroll direction.
    /// </summary>
    private Vector2 startPosition;
    /// <summary>
    /// Data index bound to the last cell; it is children.Count - 1 after initialisation, and each
    /// forward row move adds constraintCount.
    /// </summary>
    private int realIndex = -1;      //数据索引  
    private int realIndexUp = -1;      //数据索引  
    private int amount;
    /// <summary>
    /// Receives the data index and the cell to fill; with no subscriber, cells are still moved but
    /// not filled.
    /// </summary>
    public delegate void UpdateChildrenCallbackDelegateRank(int index, Transform trans);
    public UpdateChildrenCallbackDelegateRank updateChildrenCallback;
    /// <summary>
    /// False until the first InitChildren finishes; later runs restore the recorded state instead
    /// of recording it again.
    /// </summary>
    private bool hasInit = false;
    /// <summary>
    /// Pool size the code relies on: UpdateChildren does nothing while there are fewer children,
    /// and initialisation hides pool cells at or past amount.
    /// </summary>
    [SerializeField]
    private int      minAmount;

    /// <summary>
    /// Content position and size before any scrolling, put back when initialisation reruns so that
    /// grown or shrunk content starts fresh.
    /// </summary>
    private Vector2 gridLayoutSize;
    private Vector2 gridLayoutPos;

    private int zhi;

    /// <summary>
    /// Starting position and sibling index of each child, keyed by its Transform; recorded once and
    /// used to undo recycling on later runs.
    /// </summary>
    Dictionary<Transform, Vector2> childsAnchoredPosition = new Dictionary<Transform, Vector2>();
    Dictionary<Transform, int> childsSiblingIndex = new Dictionary<Transform, int>();
    private void Awake()
    {

    }

    private void OnEnable()
    {
        StartCoroutine(InitChildren());
    }

    private void Start()
    {

    }

    System.Collections.IEnumerator InitChildren()
    {
        // Waits one frame so the grid has placed its children before their positions are read and
        // the layout components are switched off.
        yield return 0;

        if (!hasInit)
        {
            rectTransform = GetComponent<RectTransform>();
            gridLayoutGroup = GetComponent<GridLayoutGroup>();
            gridLayoutGroup.enabled = false;
            contentSizeFitter = GetComponent<ContentSizeFitter>();
            contentSizeFitter.enabled = false;
            gridLayoutPos = rectTransform.anchoredPosition;
            gridLayoutSize = rectTransform.sizeDelta;
            // Expects the ScrollRect on the content's grandparent; otherwise GetComponent returns
            // null and the AddListener call below throws.
            scrollRect = transform.parent.parent.GetComponent<ScrollRect>();
            // Subscribed only on the first run, so reruns do not add a second listener.
            scrollRect.onValueChanged.AddListener(data => {
                ScrollCallback(data);
            });

            for (int i = 0; i < transform.childCount; i++)
            {
                Transform childTrans = transform.GetChild(i);
                RectTransform childRect = childTrans.GetComponent<RectTransform>();
                childsAnchoredPosition.Add(childTrans, childRect.anchoredPosition);
                childsSiblingIndex.Add(childTrans, childTrans.GetSiblingIndex());
            }
        }
        else
        {
            rectTransform.anchoredPosition = gridLayoutPos;

            rectTransform.sizeDelta = gridLayoutSize;

            children.Clear();
            realIndex = -1;
            realIndexUp = -1;

            // Sibling order is restored first, so GetChild(i) below and the rebuilt children list
            // follow the original order.
            foreach (var child in childsSiblingIndex)
            {
                child.Key.SetSiblingIndex(child.Value);
            }


            for (int i = 0; i < transform.childCount; i++)
            {
                Transform childTrans = transform.GetChild(i);
                RectTransform childRect = childTrans.GetComponent<RectTransform>();

                if (childsAnchoredPosition.ContainsKey(childTrans))
                {
                    childRect.anchoredPosition = childsAnchoredPosition[childTrans];
                }
                else
                {
                    // A child added after the first run has no recorded position, so it is logged
                    // and left where it is.
                    Debug.LogError("childsAnchoredPosition no contain " + childTrans.name);
                }
            }
        }
     


        // Every child is shown and bound in sibling order, with indices 0 to childCount - 1,
        // whatever amount is; the loop below hides the extras.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
            children.Add(transform.GetChild(i).GetComponent<RectTransform>());
            UpdateChildrenCallback(children.Count - 1, transform.GetChild(i));
        }

        startPosition = rectTransform.anchoredPosition;

        realIndex = children.Count - 1;
        hasInit = true;

        // Example: minAmount 12 and amount 5 hide cells 5 to 11.
        for (int k = 0; k < minAmount; k++)
        {
            children[k].gameObject.SetActive(k < amount);
        }

        if (gridLayoutGroup.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
        {
            // Removes only whole empty rows: with minAmount 12, amount 5 and 3 columns, (12 - 5) /
            // 3 = 2 rows of cellSize.y + spacing.y are cut, and the partly filled row stays.
            int sub = (minAmount - amount) / gridLayoutGroup.constraintCount;
            if (sub > 0)
            {
                rectTransform.sizeDelta -= new Vector2(0f, (gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y) * sub);
            }
        }
        else
        {
            // The same trimming for the horizontal layout, removing whole empty columns of
            // cellSize.x + spacing.x each.
            int sub = (minAmount - amount) / gridLayoutGroup.constraintCount;
            if (sub > 0)
            {
                rectTransform.sizeDelta -= new Vector2((gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x) * sub, 0f);
            }
        }
    }
    private void Update()
    {

    }
    /// <summary>
    /// The normalised scroll value is ignored; UpdateChildren reads the content position directly.
    /// </summary>
    public void ScrollCallback(Vector2 data)
    {
        UpdateChildren();
    }

    private void UpdateChildren()
    {
        if (transform.childCount < minAmount)
        {
            return;
        }
        var v = rectTransform.anchoredPosition;
        if (gridLayoutGroup.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
        {
            // The content moved up, which in this top-anchored layout brings later items into
            // view.
            if (v.y - startPosition.y > 0)  //数据最后一个索引在上，-y排序向上  
            {
                // The last item is already bound, so there is nothing more to recycle; only the
                // reference position is updated.
                if (realIndex >= amount - 1)
                {
                    startPosition = v;
                    return;
                }
                // World y of the ScrollRect's local origin, used as the top edge of the view.
                float viewUp = scrollRect.transform.TransformPoint(Vector3.zero).y;
                //注意之前计算坐标系时，y都是向下偏移， gridLayoutGroup.cellSize.y);必须是负值  
                if (transform.TransformPoint(new Vector3(children[0].anchoredPosition.x, children[0].anchoredPosition.y - gridLayoutGroup.cellSize.y, 0)).y >= viewUp)
                {
                    // Once the first row's bottom edge has risen past the top edge, each of its
                    // constraintCount cells moves to the end, one row below the last cell, and
                    // takes the next index. Indices past amount - 1 are hidden instead of bound.
                    for (int i = 0; i < gridLayoutGroup.constraintCount; i++)
                    {
                        children[i].SetAsLastSibling();
                        children[i].anchoredPosition = new Vector2(children[i].anchoredPosition.x, children[children.Count - 1].anchoredPosition.y - gridLayoutGroup.cellSize.y - gridLayoutGroup.spacing.y);//注意这里的坐标系与锚点都是上方  
                        realIndex++;
                        if (realIndex > amount - 1)
                        {
                            children[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            UpdateChildrenCallback(realIndex, children[i]);
                        }
                    }

                    // Grows the content by one row so the scroll range covers the moved row.
                    rectTransform.sizeDelta += new Vector2(0f, gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y);

                    // Reads the pool again in the new sibling order, so index 0 is again the top
                    // row.
                    for (int i = 0; i < children.Count; i++)
                    {
                        children[i] = transform.GetChild(i).GetComponent<RectTransform>();
                    }
                }
            }
            else
            {

                // No row has been moved forward yet (for example 12 cells with realIndex 11), so
                // there is no earlier row to bring back.
                if (realIndex + 1 <= children.Count)
                {
                    startPosition = v;
                    return;
                }
                RectTransform scrollPanelRect = scrollRect.GetComponent<RectTransform>();
                // World y one view height plus one spacing below the ScrollRect's origin, that is,
                // just under the bottom edge.
                float viewDown = scrollRect.transform.TransformPoint(new Vector3(0, -scrollPanelRect.rect.height - gridLayoutGroup.spacing.y, 0)).y;
                // When the last row has dropped below that line, its cells move to the front, one
                // row above the first cell, and are shown again.
                if (transform.TransformPoint(new Vector3(children[children.Count - 1].anchoredPosition.x, children[children.Count - 1].anchoredPosition.y, 0)).y < viewDown)
                {
                    for (int i = 0; i < gridLayoutGroup.constraintCount; i++)
                    {
                        children[children.Count - 1 - i].SetAsFirstSibling();
                        children[children.Count - 1 - i].anchoredPosition = new Vector2(children[children.Count - 1 - i].anchoredPosition.x, children[0].anchoredPosition.y + gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y);
                        children[children.Count - 1 - i].gameObject.SetActive(true);
                        UpdateChildrenCallback(realIndex - children.Count - i, children[children.Count - 1 - i]);
                    }

                    // Lowered after the rebinding, so the indices passed above are computed from
                    // the value before the move.
                    realIndex -= gridLayoutGroup.constraintCount;

                    rectTransform.sizeDelta -= new Vector2(0f, gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y);

                    for (int i = 0; i < children.Count; i++)
                    {
                        children[i] = transform.GetChild(i).GetComponent<RectTransform>();
                    }

                }
            }
        }
        else
        {
            // Horizontal layout: content moving left brings later items into view.
            if (v.x - startPosition.x < 0)
            {
                if (realIndex >= amount - 1)
                {
                    startPosition = v;
                    return;
                }

                float viewUp = scrollRect.transform.TransformPoint(Vector3.zero).x;
                // Checks whether the first column's right edge has passed the left edge of the
                // view.
                if (transform.TransformPoint(new Vector3(children[0].anchoredPosition.x + gridLayoutGroup.cellSize.x, children[0].anchoredPosition.y, 0)).x <= viewUp)
                {
                    for (int i = 0; i < gridLayoutGroup.constraintCount; i++)
                    {
                        children[i].SetAsLastSibling();
                        children[i].anchoredPosition = new Vector2(children[children.Count - 1].anchoredPosition.x + gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x, children[i].anchoredPosition.y);
                        realIndex++;
                        if (realIndex > amount - 1)
                        {
                            children[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            UpdateChildrenCallback(realIndex, children[i]);
                        }
                    }

                    rectTransform.sizeDelta += new Vector2(gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x, 0f);

                    for (int i = 0; i < children.Count; i++)
                    {
                        children[i] = transform.GetChild(i).GetComponent<RectTransform>();
                    }


                }

            }
            else
            {

                if (realIndex + 1 <= children.Count)
                {
                    startPosition = v;
                    return;
                }

                RectTransform scrollPanelRect = scrollRect.GetComponent<RectTransform>();

                // World x one view width plus one spacing to the right of the origin, just past
                // the right edge.
                float viewDown = scrollRect.transform.TransformPoint(new Vector3(scrollPanelRect.rect.width + gridLayoutGroup.spacing.x, 0, 0)).x;
                if (transform.TransformPoint(new Vector3(children[children.Count - 1].anchoredPosition.x, children[children.Count - 1].anchoredPosition.y, 0)).x >= viewDown)
                {
                    for (int i = 0; i < gridLayoutGroup.constraintCount; i++)
                    {
                        children[children.Count - 1 - i].SetAsFirstSibling();
                        children[children.Count - 1 - i].anchoredPosition = new Vector2(children[0].anchoredPosition.x - gridLayoutGroup.cellSize.x - gridLayoutGroup.spacing.x, children[children.Count - 1 - i].anchoredPosition.y);
                        children[children.Count - 1 - i].gameObject.SetActive(true);
                        UpdateChildrenCallback(realIndex - children.Count - i, children[children.Count - 1 - i]);
                    }

                    rectTransform.sizeDelta -= new Vector2(gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x, 0f);

                    for (int i = 0; i < children.Count; i++)
                    {
                        children[i] = transform.GetChild(i).GetComponent<RectTransform>();
                    }

                    realIndex -= gridLayoutGroup.constraintCount;

                }
            }
        }

        // Every path that does not return early stores the position for the next comparison.
        startPosition = v;
    }

    private void UpdateChildrenCallback(int index, Transform trans)
    {
        if (updateChildrenCallback != null)
        {
            updateChildrenCallback(index, trans);
        }
    }

    /// <summary>
    /// Sets the item count and reruns initialisation, which rebinds from index 0 and recomputes the
    /// trimmed content size.
    /// </summary>
    public void SetAmount(int count)
    {
     
        amount = count;
        StartCoroutine(InitChildren());
    }
}
