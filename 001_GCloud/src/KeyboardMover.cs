/*
 * Slides a UI root up when the on-screen keyboard appears and back down when it hides. Each frame,
 * Update compares the keyboard's visibility with the last value it saw. On a change it stops the
 * running MoveUI coroutine and starts a new one. Raising only recomputes the height when
 * OnSetOffset is set, and that callback is invoked before offset is read.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class KeyboardMover : MonoBehaviour
{
   
    [HideInInspector]
    public int offset;

    //GUI总节点
    public RectTransform root;

    //键盘弹出，节点应该向上移动距离
    private int _height;

    //键盘是否已经可见
    private bool _keyboardVisible = false;

    //移动协程
    private Coroutine _cMove;

    public Action OnSetOffset;

    private void Update()
    {
        if(_keyboardVisible ^ TouchScreenKeyboard.visible)
        {
            if (_cMove != null)
                StopCoroutine(_cMove);
            // The value passed is the visibility before the change, so true means the keyboard
            // just hid and the root goes back to zero.
            _cMove = StartCoroutine(MoveUI(_keyboardVisible));
            _keyboardVisible = TouchScreenKeyboard.visible;
        }
    }

    //根据输入框是否被选中执行UI动画
    private IEnumerator MoveUI(bool isDown)
    {
        if (isDown)
        {
            yield return new WaitForSeconds(0.2f);
           
            //收回UI
            root.DOKill(false);
            root.DOAnchorPos(Vector2.zero, 0.2f).SetEase(Ease.Linear);
            AudioPlayer.Play("PanelHide.mp3");
            yield break;
        }
       
        if(OnSetOffset != null)
        {
            OnSetOffset();

            _height = KeyboardHeight;
            // Polls each frame until the platform reports a nonzero keyboard height.
            while(_height == 0)
            {
                yield return null; //其他方式获取
                _height = KeyboardHeight;
            }

          
            yield return new WaitForSeconds(0.28f); //曲线等键盘出现后。

            _height = KeyboardHeight;
            // Converts keyboard pixels to canvas units, then adds 114 and subtracts offset,
            // floored at 0; e.g. 800 px on a 2400 px screen with a 1920-unit canvas gives 640,
            // plus 114 is 754, minus an offset of 200 is 554.
            _height = (int)((float)_height / Screen.height * (Global.canvas.transform as RectTransform).rect.height);
            _height += 114; //photo panel 的bottom
            _height = offset < _height ? (_height - offset) : 0; //开始输入框自身有个高度。

        }

        //升起UI
        root.DOKill(false);
        // Without OnSetOffset, _height keeps its last value, which is 0 before any lift.
        root.DOAnchorPos(Vector2.up * _height, 0.2f).SetEase(Ease.Linear);
        AudioPlayer.Play("PanelShow.mp3");

    }

    /// <summary>
    /// 获取当前虚拟键盘高度
    /// </summary>
    int KeyboardHeight
    {
        get
        {
            if (Utils.IsAndroid())
            {
                using (AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    AndroidJavaObject joView = jcPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getWindow").Call<AndroidJavaObject>("getDecorView");
                    using (AndroidJavaObject joRect = new AndroidJavaObject("android.graphics.Rect"))
                    {
                        joView.Call("getWindowVisibleDisplayFrame", joRect);
                        // On Android the height is the screen height minus the height of the
                        // visible window frame.
                        return Screen.height - joRect.Call<int>("height");
                    }
                }
            }
            else if (Utils.IsIPhone())
            {
                return (int)TouchScreenKeyboard.area.height;
            }
            return 0;
        }
    }
}
