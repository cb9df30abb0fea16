/*
 * Sets the attached Canvas's sorting order in Awake from the position of its chosen Order in the
 * sort array, so later entries draw above earlier ones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class CanvasSortOrder : MonoBehaviour {
    public enum Order {
        Game,
        Login,
        Guide,
        Loading,
        Tip,
        Update,
        Splash
    }

    public Order order;

    /// <summary>
    /// This drawing order differs from the enum order: Guide and Loading sit below Login, which
    /// gets 3.
    /// </summary>
    static Order[] sort = {
        Order.Game,
        Order.Guide,
        Order.Loading,
        Order.Login,
        Order.Tip,
        Order.Update,
        Order.Splash,
    };

    private void Awake() {
        Canvas canvas = GetComponent<Canvas>();
        canvas.sortingOrder = GetSortingOrder(order);
    }

    public static int GetSortingOrder(Order order) {
        return Array.IndexOf(sort, order);
    }
}
