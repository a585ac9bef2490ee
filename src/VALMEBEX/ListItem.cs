/*
 * Base for list entries: forwards its Button's clicks to a callback with itself as the argument,
 * and each call adds one more listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VALMEBEX
{
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(RectTransform))]
    public class ListItem : MonoBehaviour
    {
        public void SetOnClickListener(Action<ListItem> OnItemClick)
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                OnItemClick?.Invoke(this);
            });
        }
    }
}
