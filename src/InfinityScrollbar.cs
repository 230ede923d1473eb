/*
 * Drives a vertical scrollbar whose handle and the grid's RectTransform move together. Init must
 * run first: it sizes the handle from the row count and the bar height. Dragging maps the handle
 * to the grid's y, and OnInfinityGridMove maps the grid's y back to the handle. With
 * ShowOnlyOnMove set, the handle shows while the grid moves, and SetMyHandle hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfinityScrollbar : MonoBehaviour
{
	private float handle_width;

	private float handle_height;

	private float handle_Pos_y;

	private float cha;

	private float mouse_y;

	private float myHeght;

	private float y_max;

	private float y_min;

	private float posY_max;

	private float posY_min;

	private RectTransform myHandle_rect;

	private float hideBarTime = 0.8f;

	[HideInInspector]
	public bool isDown;

	public bool ShowOnlyOnMove;

	public bool cantDrag;

	public RectTransform Grid_rect;

	private GridLayoutGroup curGrid;

	private float grid_maxHight;

	private float grid_y;

	private bool tooShort;

	private void Awake()
	{
		myHandle_rect = transform.Find("Handle").GetComponent<RectTransform>();
		myHeght = GetComponent<RectTransform>().rect.height;
		curGrid = Grid_rect.GetComponent<GridLayoutGroup>();
		if (ShowOnlyOnMove)
		{
			myHandle_rect.gameObject.SetActive(false);
		}
	}

	public void Init(int Num)
	{
		// Negative total content height from Num cells, Num - 1 gaps and vertical padding; 4 cells
		// of 90 with spacing 10 and no padding give -390.
		grid_maxHight = (curGrid.cellSize.y * Num + curGrid.spacing.y * (Num - 1) + curGrid.padding.top + curGrid.padding.bottom) * -1f;
		float gridToBarRatio = grid_maxHight * -1f / myHeght;
		// Handle height is bar height squared over content height: a 100 bar and 400 content give
		// a 25 handle, so y_max is -12.5 and y_min is -87.5.
		handle_height = myHeght / gridToBarRatio;
		myHandle_rect.sizeDelta = new Vector2(myHandle_rect.rect.width, Mathf.Abs(handle_height));
		handle_Pos_y = -1f * handle_height * 0.5f;
		y_max = handle_height * -0.5f;
		y_min = handle_height * 0.5f - myHeght;
		posY_max = handle_height * -0.5f + myHeght * 0.5f + transform.position.y;
		posY_min = handle_height * 0.5f - myHeght * 0.5f + transform.position.y;
		myHandle_rect.anchoredPosition = new Vector2(0f, handle_Pos_y);
		// When the content fits in the bar, the handle stays hidden and OnInfinityGridMove leaves
		// it alone.
		tooShort = Mathf.Abs(grid_maxHight) <= myHeght;
		myHandle_rect.gameObject.SetActive(!tooShort);
	}

	public void OnPointDown()
	{
		if (!cantDrag)
		{
			mouse_y = Input.mousePosition.y;
			// Offset from the pointer to the handle's local y, read again in OnDrag.
			cha = mouse_y - handle_Pos_y;
			isDown = true;
		}
	}

	public void OnPointUp()
	{
		if (!cantDrag)
		{
			isDown = false;
		}
	}

	public void OnDrag()
	{
		if (cantDrag)
		{
			return;
		}
		CancelInvoke("HideMyHandle");
		mouse_y = Input.mousePosition.y;
		handle_Pos_y = mouse_y - cha;
		if (handle_Pos_y > y_max)
		{
			handle_Pos_y = y_max;
		}
		if (handle_Pos_y < y_min)
		{
			handle_Pos_y = y_min;
		}
		float x = myHandle_rect.position.x;
		if (mouse_y > posY_max)
		{
			mouse_y = posY_max;
		}
		if (mouse_y < posY_min)
		{
			mouse_y = posY_min;
		}
		// The handle follows the clamped world-space pointer y, and its local y is read back for
		// the grid mapping.
		myHandle_rect.position = new Vector3(x, mouse_y, 0f);
		handle_Pos_y = myHandle_rect.anchoredPosition.y;
		// This is 0 with the handle at the top and 1 at the bottom, and the grid moves by that
		// share of its height less the bar's.
		float scrollFraction = (handle_Pos_y - y_max) / (y_min - y_max);
		// The grid travels over the content height less the bar's; with 400 and 100, a fraction of
		// 0.5 gives 150.
		grid_y = (grid_maxHight + myHeght) * scrollFraction * -1f;
		Grid_rect.anchoredPosition = new Vector2(0f, grid_y);
	}

	public void EndDrag()
	{
		if (!cantDrag)
		{
			isDown = false;
			// The two writes in a row leave the grid one unit below grid_y.
			Grid_rect.anchoredPosition = new Vector2(0f, grid_y + 1f);
			Grid_rect.anchoredPosition = new Vector2(0f, grid_y - 1f);
		}
	}

	public void OnInfinityGridMove(float _grid_y)
	{
		CancelInvoke("HideMyHandle");
		if (!tooShort)
		{
			if (!myHandle_rect.gameObject.activeSelf)
			{
				myHandle_rect.gameObject.SetActive(true);
			}
			// Reverses OnDrag's mapping: with the numbers above, a grid y of 150 gives -0.5 and a
			// handle centre of -50.
			float negativeScrollFraction = _grid_y / (grid_maxHight + myHeght);
			handle_Pos_y = -1f * negativeScrollFraction * (y_min - y_max) + y_max;
			if (handle_Pos_y > y_max)
			{
				handle_Pos_y = y_max;
			}
			if (handle_Pos_y < y_min)
			{
				handle_Pos_y = y_min;
			}
			myHandle_rect.anchoredPosition = new Vector2(0f, handle_Pos_y);
		}
	}

	public void SetMyHandle(float _curGridPos_y)
	{
		// Within 0.3 of the top or the bottom end, the hide waits hideBarTime; elsewhere it runs
		// at once.
		if (Mathf.Abs(_curGridPos_y) < 0.3f || Mathf.Abs(Mathf.Abs(_curGridPos_y) - Mathf.Abs(grid_maxHight + myHeght)) < 0.3f)
		{
			Invoke("HideMyHandle", hideBarTime);
		}
		else
		{
			HideMyHandle();
		}
	}

	/// <summary>
	/// Invoke and CancelInvoke call this by its name as a string, so a rename must update them; it
	/// acts only with ShowOnlyOnMove set.
	/// </summary>
	private void HideMyHandle()
	{
		if (ShowOnlyOnMove && myHandle_rect.gameObject.activeSelf)
		{
			myHandle_rect.gameObject.SetActive(false);
			isDown = false;
		}
	}
}
