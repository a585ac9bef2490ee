/*
 * Demo wiring. MyAdapter reports 204 items, supplies a template per index and labels each bound
 * instance with its index. Example attaches it to a RecyclerView so that any item click scrolls to
 * index 100.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VALMEBEX
{
    internal class MyAdapter : Adapter
    {
        private ListItem item1;
        private ListItem item2;
    
        public MyAdapter (ListItem _item1, ListItem _item2)
        {
            item1 = _item1;
            item2 = _item2;
        }
    
        public override int GetCount()
        {
            return 204;
        }
    
        public override ListItem OnCreateView (int position)
        {
            // Only index 11 uses the second template; RecyclerView instantiates a copy of whatever
            // is returned.
            if (position == 11)
            {
                return item2;
            }
            return item1;
        }
    
        public override void OnBindView (ListItem item, int index)
        {
            // Relies on both templates being MyListItem, as Example's fields require.
            var myItem = item as MyListItem;
            myItem.t.text = "pos: " + index;
        }
    }
    public class Example : MonoBehaviour
    {
        [SerializeField] private RecyclerView recyclerView;
        [SerializeField] private MyListItem item1;
        [SerializeField] private MyListItem item2;
        private MyAdapter myAdapter;
        void Start()
        {
            myAdapter = new MyAdapter(item1, item2);
            recyclerView.SetAdapter(myAdapter);
            recyclerView.SetOnItemCLickListener((item, position) =>
            {
                recyclerView.ScrollTo(100);
            });
        }
    }
}
