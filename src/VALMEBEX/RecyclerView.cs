/*
 * Lays out every item an Adapter supplies as a grid inside a ScrollRect's content, and scrolls to
 * items by index. SetAdapter computes rows and columns, then PopulateList calls
 * CalculateContentSize, which instantiates one copy per index into allItems and records the
 * largest item size. PopulateList then sizes the content and places each copy in a cell of that
 * size. Every item stays instantiated and none is reused, and items fill rows first in both
 * orientations. Scroll and visibility methods recompute cell positions from padding, divider and
 * largestSize, so they need a completed layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VALMEBEX
{
    [RequireComponent(typeof(ScrollRect))]
    [RequireComponent(typeof(RectTransform))]
    public class RecyclerView : MonoBehaviour
    {
        public enum Orientation
        {
            Vertical,
            Horizontal
        }

        private ScrollRect scrollRect;

        [SerializeField] private RectTransform content;
        [SerializeField] private RectTransform viewport;

        /// <summary>
        /// The adapter of the last SetAdapter call; Redraw and FixRedraw rebuild from it.
        /// </summary>
        private Adapter adapter;

        private Vector2 largestSize = Vector2.zero; // largest width and height of a list item
        /// <summary>
        /// One instance per adapter index, in index order. CalculateContentSize appends to it and
        /// PopulateList reads it from index 0, so it must be empty before each layout.
        /// </summary>
        private List<GameObject> allItems = new List<GameObject>();

        /// <summary>
        /// Called with the clicked instance and its index; SetOnItemCLickListener replaces it.
        /// </summary>
        public Action<ListItem, int> OnItemClick;
        /// <summary>
        /// Called with the first and last visible indices on every ScrollRect value change.
        /// </summary>
        public Action<int, int> OnScroll;

        /// <summary>
        /// In Horizontal mode, numColumns is read as the wanted row count, kept in wantedRows for
        /// later layouts, and then replaced by the column count it implies.
        /// </summary>
        private int numRows;
        private int wantedRows;

        [Header("Editable Fields")]
        public Orientation orientation;
        public int numColumns;
        public Padding padding;
        /// <summary>
        /// divider.vertical is the gap between columns, and divider.horizontal is the gap between
        /// rows.
        /// </summary>
        public Divider divider;
        /// <summary>
        /// A null adapter is stored but lays out nothing. SetRecyclerView must run before
        /// PopulateList, since the layout reads numColumns and numRows.
        /// </summary>
        public void SetAdapter(Adapter _adapter)
        {
            adapter = _adapter;
            if (adapter != null)
            {
                SetRecyclerView();
                PopulateList();
            }
        }

        private void Start()
        {
            scrollRect = GetComponent<ScrollRect>();

            if (orientation == Orientation.Vertical)
            {
                scrollRect.vertical = true;
                scrollRect.horizontal = false;
            }
            else if (orientation == Orientation.Horizontal)
            {
                scrollRect.vertical = false;
                scrollRect.horizontal = true;
            }

            // When a DeviceOrientation object exists, Redraw is registered as its
            // orientation-change callback, which rebuilds the grid and keeps the first visible
            // item in view.
            var deviceOrientation = FindAnyObjectByType<DeviceOrientation>();
            if (deviceOrientation != null)
            {
                deviceOrientation.AddOnOrienationChange((orientaion) => { Redraw(); });
            }
            scrollRect.onValueChanged.AddListener(OnRectScroll);
        }

        private void SetRecyclerView()
        {
            // Kept at least 1, because it is a divisor here and throughout the layout.
            if (numColumns <= 0)
            {
                numColumns = 1;
            }
            if (orientation == Orientation.Horizontal)
            {
                if (wantedRows == 0)
                {
                    // Set only once, so a rebuild does not read the computed column count back as
                    // a row count.
                    wantedRows = numColumns;
                }
                // Ceiling division. For example, 10 items with 3 wanted rows gives 10/3 + 1 = 4
                // columns. No items still give one column, as numRows divides by it.
                numColumns = Mathf.Max(1, (adapter.GetCount() / wantedRows) + (adapter.GetCount() % wantedRows == 0 ? 0 : 1));
            }

            // Ceiling of count divided by columns: 10 items in 3 columns gives 10/3 + 1 = 4 rows,
            // and in Horizontal, 10 items in 4 columns gives 3 rows.
            numRows = (adapter.GetCount() / numColumns) + (adapter.GetCount() % numColumns == 0 ? 0 : 1);
        }

        private void PopulateList()
        {
            // size the viewport
            var size = CalculateContentSize();
            // CalculateContentSize has already run at this point, so allItems and largestSize,
            // which the loop below reads, are filled.
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);

            float x = padding.left;
            float y = padding.top;

            int currentRow = -1;

            for (int i = 0; i < adapter.GetCount(); i++)
            {
                // get item
                var item = allItems[i];
                var rect = item.GetComponent<RectTransform>();

                // SetParent keeps the world transform by default and so rewrites localScale;
                // restoring the saved value keeps the template's own scale under content.
                var scale = rect.localScale;
                item.transform.SetParent(content.transform);
                rect.localScale = scale;

                // setup click listener
                var listItem = item.GetComponent<ListItem>();
                // A copy per iteration, so each listener reports its own index and not the loop's
                // final value.
                int index = i;
                listItem.SetOnClickListener((returnedItem) =>
                {
                    OnItemClick?.Invoke(listItem, index);
                });

                // position the item in respect to grid bounds
                // Horizontal
                if (i % numColumns == 0)
                {
                    // Each row restarts at the centre of the first column, measured from the
                    // content's left edge.
                    x = padding.left + largestSize.x / 2f;
                    currentRow++;
                }
                else
                {
                    // Second half of the step to the next column's centre; the first half and
                    // divider.vertical were added after the previous item. Column c's centre is
                    // therefore padding.left + w/2 + c*(w + divider.vertical): with left 5, width
                    // 100 and gap 10, column 2 sits at 275.
                    x += largestSize.x / 2f;
                }
                // Vertical
                if (i == 0)
                {
                    y = padding.top + largestSize.y / 2f;
                }
                else if (i % numColumns == 0)
                {
                    // Rows advance the same way, in halves split around divider.horizontal, so row
                    // r's centre is padding.top + h/2 + r*(h + divider.horizontal); y does not
                    // change within a row.
                    y += largestSize.y / 2f;
                }
                // y is negated because the grid grows downward from the content's top.
                rect.anchoredPosition = new Vector2(x, -y);

                // divider spacing
                if ((i + 1) % numColumns != 0)
                {
                    x += largestSize.x / 2f + divider.vertical;
                }
                if (((i + 1) != adapter.GetCount()) && ((i + 1) % numColumns == 0))
                {
                    y += largestSize.y / 2f + divider.horizontal;
                }

                // Bind view
                adapter.OnBindView(listItem, i);
            }
        }

        /// <summary>
        /// Instantiates every template and takes the largest width and height across the instances
        /// as the cell size. The scroll-axis length is the padding plus one cell and divider per
        /// line, less the trailing divider. For example, Vertical with 4 rows, height 100, gap 10
        /// and padding 5 at each end gives 5 + 4*110 - 10 + 5 = 440. The cross axis keeps the
        /// content's current size.
        /// </summary>
        private Vector2 CalculateContentSize()
        {
            if (numColumns == 0)
            {
                Debug.LogError("Columns can't be zero! Value automatically changed to 1");
                numColumns = 1;
            }
            // calculate the size of the largest item
            // Ugly but since we can have dynamic views we need to check which item is the largest by hand :>

            largestSize = Vector2.zero;

            float length = 0;
            float viewportSize = 0;

            if (orientation == Orientation.Vertical)
            {
                viewportSize = content.rect.width;
            }
            else if (orientation == Orientation.Horizontal)
            {
                viewportSize = content.rect.height;
            }

            length += orientation == Orientation.Vertical ? padding.top : padding.left;

            for (int i = 0; i < adapter.GetCount(); i++)
            {
                // Each index gets its own copy, even when the adapter returns the same template
                // object for every index; PopulateList later moves it under content.
                var obj = Instantiate(adapter.OnCreateView(i).gameObject);
                var item = obj.GetComponent<ListItem>();
                allItems.Add(item.gameObject);

                var rect = item.GetComponent<RectTransform>();

                largestSize.x = (rect.rect.width > largestSize.x) ? rect.rect.width : largestSize.x;
                largestSize.y = (rect.rect.height > largestSize.y) ? rect.rect.height : largestSize.y;
            }

            if (orientation == Orientation.Horizontal)
            {
                // Horizontal measures across columns, Vertical down rows.
                length += numColumns * (largestSize.x + divider.vertical);
                length -= divider.vertical;
            }
            else if (orientation == Orientation.Vertical)
            {
                length += numRows * (largestSize.y + divider.horizontal);
                length -= divider.horizontal;
            }

            length += orientation == Orientation.Vertical ? padding.bottom : padding.right;

            return new Vector2(orientation == Orientation.Vertical ? viewportSize : length, orientation == Orientation.Vertical ? length : viewportSize);
        }

        public void SetOnItemCLickListener(Action<ListItem, int> _OnItemClick)
        {
            OnItemClick = _OnItemClick;
        }

        private void OnRectScroll(Vector2 value)
        {
            OnScroll?.Invoke(GetFirstViewIndex(), GetLastViewIndex());

        }

        public void SetOnScrollListener(Action<int, int> _OnScroll)
        {
            OnScroll = _OnScroll;
        }

        /// <summary>
        /// Counts the lines whose far edge lies at or before the scroll offset, that is, lines
        /// scrolled fully out of view. In Vertical, with top 5, height 100, gap 10 and offset 230,
        /// rows 0 and 1 end at 105 and 215, so with 3 columns it returns index 6. In Horizontal it
        /// returns the first visible column's number, which is also that column's index in row 0.
        /// </summary>
        public int GetFirstViewIndex()
        {
            if (orientation == Orientation.Vertical)
            {
                float pos = Mathf.Abs(content.anchoredPosition.y);
                int itemNumberInFront = 0;
                float temp = padding.top;

                for (int i = 0; i < numRows; i++)
                {
                    if (temp + largestSize.y > pos)
                        break;

                    temp += largestSize.y;

                    temp += divider.horizontal;

                    itemNumberInFront += 1;
                }
                return itemNumberInFront * numColumns;
            }
            else if (orientation == Orientation.Horizontal)
            {
                float pos = Mathf.Abs(content.anchoredPosition.x);
                int itemNumberInFront = 0;
                float temp = padding.left;
                for (int i = 0; i < numColumns; i++)
                {
                    if (temp + largestSize.x > pos)
                        break;

                    temp += largestSize.x;

                    temp += divider.vertical;

                    itemNumberInFront += 1;
                }
                return itemNumberInFront;
            }
            return 0;
        }

        /// <summary>
        /// Takes the view's far edge (offset plus viewport size) and counts the lines whose end,
        /// divider included, fits before it; that count is the number of the line the edge falls
        /// in. With top 5, height 100, gap 10, offset 0 and a 250 viewport, rows end at 115 and
        /// 225, so row 2 is the last visible row.
        /// </summary>
        public int GetLastViewIndex()
        {
            if (orientation == Orientation.Vertical)
            {
                float pos = Mathf.Abs(content.anchoredPosition.y) + viewport.rect.height;
                int itemNumberInFront = 0;
                float temp = padding.top;

                for (int i = 0; i < numRows; i++)
                {
                    if (temp + largestSize.y + divider.horizontal > pos)
                        break;

                    temp += largestSize.y;

                    temp += divider.horizontal;

                    itemNumberInFront += 1;
                }

                // Clamped so that a view reaching past the grid reports the last row.
                if (itemNumberInFront >= numRows)
                    itemNumberInFront = numRows - 1;
                // The row's last item, or the list's last item on a final row that is not full. For
                // example, 10 items in 3 columns gives 2 for row 0 and 9 for row 3.
                return Mathf.Min((itemNumberInFront + 1) * numColumns, adapter.GetCount()) - 1;
            }
            else if (orientation == Orientation.Horizontal)
            {
                float pos = Mathf.Abs(content.anchoredPosition.x) + viewport.rect.width;
                int itemNumberInFront = 0;
                float temp = padding.left;
                for (int i = 0; i < numColumns; i++)
                {
                    if (temp + largestSize.x + divider.vertical > pos)
                        break;

                    temp += largestSize.x;

                    temp += divider.vertical;

                    itemNumberInFront += 1;
                }
                // Reports the visible column's item in the bottom row, which is the highest index
                // in that column. With 10 items in 4 columns and 3 rows, column 3 gives 8 + 3 =
                // 11, which is clamped to 9.
                int index = (numRows - 1) * numColumns;
                index = index + itemNumberInFront;
                if (index >= adapter.GetCount())
                    index = adapter.GetCount() - 1;
                return index;
            }
            return 0;
        }

        // Scroll to a given item in the view [0, length - 1]
        public void ScrollTo(int index, bool smooth = true)
        {
            // The valid range is 0 to GetCount() - 1; anything else only logs.
            if (index >= adapter.GetCount() || index < 0)
            {
                Debug.LogError("Index out of bounds");
                return;
            }
            else if (orientation == Orientation.Vertical)
            {
                ScrollVertical(index, smooth);
            }
            else if (orientation == Orientation.Horizontal)
            {
                ScrollHorizontal(index, smooth);
            }
        }

        private void ScrollVertical(int index, bool smooth = true)
        {
            // The target is the top edge of the item's row: index 7 in 3 columns is row 2, at 5 +
            // 2*(100 + 10) = 225 with top 5, height 100 and gap 10.
            int row = index / numColumns;
            float y = padding.top;
            for (int i = 0; i < row; i++)
            {
                y += largestSize.y + divider.horizontal;
            }

            // Capped so the view stops at the content's end and shows no empty space after the
            // last row.
            if (y > content.rect.height - viewport.rect.height)
            {
                y = content.rect.height - viewport.rect.height;
            }

            // A smooth scroll still running stops here, so only this scroll moves the content.
            if (smoothScroll != null)
                StopCoroutine(smoothScroll);
            // The shared timer restarts for the new scroll, and the coroutine reads it as elapsed
            // time.
            smoothScrollTimeStack = 0f;

            if (smooth) {
                smoothScroll = StartCoroutine(SmoothScrollVertical(y));
            }
            else {
                // A positive y moves the content up, bringing lower rows into view.
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
            }
        }

        /// <summary>
        /// Moves linearly from the starting position to the target over smoothScrollTime, one step
        /// per frame end. Mathf.Min clamps the last step so it lands exactly on the target:
        /// scrolling from 0 to 225 over 0.5 s puts it at 45 after 0.1 s. The loop ends on the first
        /// step past the duration.
        /// </summary>
        private IEnumerator SmoothScrollVertical(float scrollPosition)
        {
            var amountToScroll = scrollPosition - content.anchoredPosition.y;
            var initContentPos = content.anchoredPosition.y;
            do {
                yield return new WaitForEndOfFrame();
                smoothScrollTimeStack += Time.deltaTime;
                var currentPos = initContentPos + amountToScroll / smoothScrollTime * Mathf.Min(smoothScrollTimeStack, smoothScrollTime);
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, currentPos);
            } while (smoothScrollTimeStack <= smoothScrollTime);
        }

        private void ScrollHorizontal(int index, bool smooth = true)
        {
            // In row-major order an item's column is index % numColumns; the target is that
            // column's left edge, since every row of a column scrolls into view together.
            int column = index % numColumns;
            float x = padding.left;
            for (int i = 0; i < column; i++)
            {
                x += largestSize.x + divider.vertical;
            }

            // Capped at the content width minus the viewport width, so the last column ends at the
            // view's edge.
            if (x > content.rect.width - viewport.rect.width)
            {
                x = content.rect.width - viewport.rect.width;
            }
            if (smoothScroll != null)
                StopCoroutine(smoothScroll);
            smoothScrollTimeStack = 0f;
            if (smooth) {
                smoothScroll = StartCoroutine(SmoothScrollHorizontal(x));
            }
            else {
                // Negated, because moving the content left reveals later columns.
                content.anchoredPosition = new Vector2(-x, content.anchoredPosition.y);
            }
        }

        private IEnumerator SmoothScrollHorizontal(float scrollPosition)
        {
            // Start and target are distances, so the current x is read as its absolute value and
            // written back negated.
            var amountToScroll = scrollPosition - Mathf.Abs(content.anchoredPosition.x);
            var initContentPos = Mathf.Abs(content.anchoredPosition.x);
            do {
                yield return new WaitForEndOfFrame();
                smoothScrollTimeStack += Time.deltaTime;
                var currentPos = initContentPos + amountToScroll / smoothScrollTime * Mathf.Min(smoothScrollTimeStack, smoothScrollTime);
                content.anchoredPosition = new Vector2(-currentPos, content.anchoredPosition.y);
            } while (smoothScrollTimeStack <= smoothScrollTime);
        }

        public Vector2 GetContentRectSize()
        {
            return new Vector2(content.rect.width, content.rect.height);
        }

        /// <summary>
        /// Rebuilds the grid with the current adapter and settings, then jumps back without
        /// animation to the item that was first visible. That index must be read before the items
        /// are destroyed and the grid is recomputed. In Horizontal the saved value is a column
        /// number, which ScrollHorizontal maps back to the same column.
        /// </summary>
        public void Redraw()
        {
            // Get previous scroll position
            int viewPos = GetFirstViewIndex();
            
            for (int i = 0; i < allItems.Count; i++)
            {
                Destroy(allItems[i]);
            }

            allItems.Clear();

            // allItems is empty by now, which the layout needs, since it appends new instances and
            // reads them from index 0.
            SetAdapter(adapter);
            if (adapter != null)
            {
                ScrollTo(viewPos, false);
            }
        }

        /// <summary>
        /// Rebuilds the same way as Redraw but does not scroll to the previously visible item
        /// afterward.
        /// </summary>
        public void FixRedraw()
        {
            for (int i = 0; i < allItems.Count; i++)
            {
                Destroy(allItems[i]);
            }

            allItems.Clear();
            SetAdapter(adapter);
        }

        /// <summary>
        /// Destroys the instances but keeps the adapter, so Redraw or FixRedraw can build them
        /// again.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < allItems.Count; i++)
            {
                Destroy(allItems[i]);
            }

            allItems.Clear();
        }

        /// <summary>
        /// Returns the live list, not a copy, so a caller's changes alter what Clear and the
        /// rebuild methods destroy.
        /// </summary>
        public List<GameObject> GetAllItems()
        {
            return allItems;
        }

        #region definitions
        /// <summary>
        /// Serializable so it can be edited in the Inspector as part of RecyclerView.
        /// </summary>
        [Serializable]
        public class Padding
        {
            public float top;
            public float bottom;
            public float left;
            public float right;

            public Padding(float _top, float _bottom, float _left, float _right)
            {
                this.top = _top;
                this.bottom = _bottom;
                this.left = _left;
                this.right = _right;
            }
        }

        [Serializable]
        public class Divider
        {
            public float horizontal;
            public float vertical;

            public Divider(float _horizontal, float _vertical)
            {
                this.horizontal = _horizontal;
                this.vertical = _vertical;
            }
        }
        #endregion
        /// <summary>
        /// The Ex methods use their own duration and timer, so an Ex scroll and a plain scroll
        /// never reset each other's timer; a new scroll of either kind stops the smooth scroll
        /// still running. The duration divides the step, so it must stay above zero.
        /// </summary>
        private readonly float smoothScrollTimeEx = 0.5f; // value bigger than zero (0~)
        private float smoothScrollTime = 0.5f;
        private float smoothScrollTimeStack;
        private float smoothScrollTimeStackEx = 0;
        /// <summary>
        /// Handle of the one smooth scroll that may run; every scroll method stops it before
        /// starting another.
        /// </summary>
        private Coroutine smoothScroll;

        /// <summary>
        /// Same bounds check and targets as ScrollTo, animated with the Ex timer and duration.
        /// </summary>
        public void ScrollToEx(int index, bool smooth = true) {
            if (index >= adapter.GetCount() || index < 0)
            {
                Debug.LogError("Index out of bounds");
                return;
            }
            else if (orientation == Orientation.Vertical)
            {
                ScrollVerticalEx(index, smooth);
            }
            else if (orientation == Orientation.Horizontal)
            {
                ScrollHorizontalEx(index, smooth);
            }
        }

        private void ScrollVerticalEx(int index, bool smooth = true)
        {
            int row = index / numColumns;
            float y = padding.top;
            for (int i = 0; i < row; i++)
            {
                y += largestSize.y + divider.horizontal;
            }

            if (y > content.rect.height - viewport.rect.height)
            {
                y = content.rect.height - viewport.rect.height;
            }

            if (smoothScroll != null)
                StopCoroutine(smoothScroll);
            smoothScrollTimeStackEx = 0f;

            if (smooth) {
                smoothScroll = StartCoroutine(SmoothScrollVerticalEx(y));
            }
            else {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
            }
        }

        private IEnumerator SmoothScrollVerticalEx(float scrollPosition)
        {
            var amountToScroll = scrollPosition - content.anchoredPosition.y;
            var initContentPos = content.anchoredPosition.y;
            do {
                yield return new WaitForEndOfFrame();
                smoothScrollTimeStackEx += Time.deltaTime;
                // Same linear step as SmoothScrollVertical, timed by smoothScrollTimeStackEx
                // against smoothScrollTimeEx.
                var currentPos = initContentPos + amountToScroll / smoothScrollTimeEx * Mathf.Min(smoothScrollTimeStackEx, smoothScrollTimeEx);
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, currentPos);
            } while (smoothScrollTimeStackEx <= smoothScrollTimeEx);
        }

        private void ScrollHorizontalEx(int index, bool smooth = true)
        {
            int column = index % numColumns;
            float x = padding.left;
            for (int i = 0; i < column; i++)
            {
                x += largestSize.x + divider.vertical;
            }

            if (x > content.rect.width - viewport.rect.width)
            {
                x = content.rect.width - viewport.rect.width;
            }
            if (smoothScroll != null)
                StopCoroutine(smoothScroll);
            smoothScrollTimeStackEx = 0f;
            if (smooth) {
                smoothScroll = StartCoroutine(SmoothScrollHorizontalEx(x));
            }
            else {
                content.anchoredPosition = new Vector2(-x, content.anchoredPosition.y);
            }
        }

        private IEnumerator SmoothScrollHorizontalEx(float scrollPosition)
        {
            var amountToScroll = scrollPosition - Mathf.Abs(content.anchoredPosition.x);
            var initContentPos = Mathf.Abs(content.anchoredPosition.x);
            do {
                yield return new WaitForEndOfFrame();
                smoothScrollTimeStackEx += Time.deltaTime;
                // Same as SmoothScrollHorizontal, using the Ex timer, with the position written
                // back negated.
                var currentPos = initContentPos + amountToScroll / smoothScrollTimeEx * Mathf.Min(smoothScrollTimeStackEx, smoothScrollTimeEx);
                content.anchoredPosition = new Vector2(-currentPos, content.anchoredPosition.y);
            } while (smoothScrollTimeStackEx <= smoothScrollTimeEx);
        }
    }
}
