/*
 * Contract RecyclerView builds from: an item count, a template per index, and binding.
 */
namespace VALMEBEX
{
    public abstract class Adapter
    {
        public abstract int GetCount();
        public abstract ListItem OnCreateView (int index);
        public abstract void OnBindView (ListItem item, int index);
    }
}
