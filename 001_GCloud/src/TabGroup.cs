/*
 * Clicking a tab button sets SelectedIndex, which shows the selected image on that tab, shows the
 * plain button on every other tab and passes the new index to onChanged. The click listeners are
 * added lazily, the first time Buttons is read.
 */
using System;
using UnityEngine;

/// <summary>
/// Tabs as the prefab lists them (buttons); clicking one selects it. onChanged is told each change of
/// SelectedIndex, -1 meaning no tab.
/// </summary>
public class TabGroup : MonoBehaviour
{
    public Action<int> onChanged;
    public TabButton[] buttons;

    private bool _wired;
    private int _selectedIndex = -1;

    /// <summary>
    /// Wires each button once, on first read, and starts every tab deselected; the class reads the
    /// array through here so the wiring comes first.
    /// </summary>
    public TabButton[] Buttons
    {
        get
        {
            if (!_wired)
            {
                _wired = true;
                for (int i = 0; i < buttons.Length; ++i)
                {
                    // The copy gives each listener its own index; capturing i would give every
                    // listener the final loop value.
                    int index = i;
                    buttons[i].button.onClick.AddListener(() => SelectedIndex = index);
                    buttons[i].SetSelected(false);
                }
            }
            return buttons;
        }
    }

    public int ButtonCount
    {
        get { return Buttons.Length; }
    }

    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set
        {
            // Setting the current index again does nothing, so onChanged is not called; -1 or an
            // index out of range deselects every tab.
            if (value == _selectedIndex)
                return;
            _selectedIndex = value;
            for (int i = 0; i < Buttons.Length; ++i)
                Buttons[i].SetSelected(i == value);
            if (onChanged != null)
                onChanged(value);
        }
    }

}
