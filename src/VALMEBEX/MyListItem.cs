/*
 * List item with one Text field that MyAdapter writes the index into.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VALMEBEX
{
    public class MyListItem : ListItem
    {
        public Text t;
    }
}
