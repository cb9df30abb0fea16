/*
 * Base for the platform login button panels. Awake caches the transform and calls InitUI, where
 * subclasses register their buttons through FindButton, and Start then calls OnOpen. All
 * registered buttons are greyed together by SetGrey and have their click listeners removed on
 * destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 抽象登录按钮类，各平台继承该类实现登录等操作
/// </summary>
public class LoginButtonBase : MonoBehaviour
{
    protected Transform _transform;                         //挂载节点信息
    protected List<Button> _buttonList = new List<Button>(); //当前UI控制的所有按钮列表

    //----基础方法----
    protected virtual void InitUI()
    {

    }

    protected virtual void OnOpen()
    {

    }

    public virtual void Init()
    {

    }

    //----Unity方法----
    private void Awake()
    {
        _transform = this.transform;

        InitUI();
    }

    private void Start()
    {

        OnOpen();
    }

    private void OnDestroy()
    {
        // Entries are checked because Unity reports destroyed objects as null.
        for (int i = 0; i < _buttonList.Count; i++)
        {
            if (null != _buttonList[i])
            {
                _buttonList[i].onClick.RemoveAllListeners();
            }
        }
    }

    //----按钮灰化相关接口----
    protected Button FindButton(string path)
    {
        var button = _transform.Find(path).GetComponent<Button>();

        if (null == button)
        {
            Debug.LogError("Cannot find button by path:" + path);
            return null;
        }

        // Only buttons added here are walked by SetGrey and OnDestroy.
        _buttonList.Add(button);

        return button;
    }

    public void SetGrey(bool isGrey)
    {
        for (int i = 0; i < _buttonList.Count; i++)
        {
            if(null != _buttonList[i])
            {
                Utils.DisableButtonStatus(_buttonList[i], isGrey);
            }
        }
    }
    
}
