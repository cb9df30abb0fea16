using System;
using UnityEngine;

/// <summary>
/// Tabs from the TabButtons below it; clicking one selects it. onChanged is told each change of
/// SelectedIndex, -1 meaning no tab.
/// </summary>
public class TabGroup : MonoBehaviour
{
    public Action<int> onChanged;

    private TabButton[] _buttons;
    private int _selectedIndex = -1;

    public TabButton[] Buttons
    {
        get
        {
            if (_buttons == null)
            {
                _buttons = GetComponentsInChildren<TabButton>(true);
                for (int i = 0; i < _buttons.Length; ++i)
                {
                    int index = i;
                    _buttons[i].button.onClick.AddListener(() => SelectedIndex = index);
                    _buttons[i].SetSelected(false);
                }
            }
            return _buttons;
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
