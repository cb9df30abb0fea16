/*
 * Lazily created singleton that tracks main UI visibility from several channels as bits in
 * activeBits. The UI counts as visible only when all 32 bits are set. SetActive changes one
 * channel's bit and, when the overall state differs from Global.mainUIVisible, updates that flag
 * and calls toggle. SetBuyActive keeps a separate buy state and notifies setBuyActive.
 */
using System;
using UnityEngine.Events;

public class UIMainContext
{
    private static UIMainContext mInstance;
    /// <summary>
    /// Starts with every bit set, so the UI is visible until some channel clears its bit.
    /// </summary>
    private uint activeBits = uint.MaxValue;
    public UnityAction<bool> setBuyActive;
    private UnityAction<bool> _mToggle;
    private bool _mBuyActive;

    public static UIMainContext Instance
    {
        get
        {
            return (mInstance ?? (mInstance = new UIMainContext()));
        }
    }

    public bool active
    {
        get
        {
            return (this.activeBits == uint.MaxValue);
        }
    }

    public UnityAction<bool> toggle
    {
        get
        {
            return _mToggle;
        }
        set
        {
            _mToggle = value;
        }
    }

    public void SetActive(bool value, UIMainActiveChannel channel)
    {
        // The channel's enum value is the bit index, e.g. channel 3 gives 8; C# masks the shift
        // count to five bits, so 32 wraps to bit 0.
        uint num = ((uint) 1) << (int) channel;
        if (value)
        {
            this.activeBits |= num;
        }
        else
        {
            this.activeBits &= ~num;
        }
        // Compares against the global flag, so toggle fires only when that flag actually changes.
        if (Global.mainUIVisible != this.active)
        {
            Global.mainUIVisible = this.active;
            if (this.toggle != null)
            {
                this.toggle(this.active);
            }
        }
    }

    public bool buyActive
    {
        get
        {
            return _mBuyActive;
        }
        private set
        {
            _mBuyActive = value;
        }
    }

    public void SetBuyActive(bool value)
    {
        // Forced false while guide is nonzero, e.g. value true with guide 1 stores false.
        this.buyActive = value && (Global.userData.guide == 0);
        if (this.setBuyActive != null)
        {
            this.setBuyActive(this.buyActive);
        }
    }

    public static void DestroySelf()
    {
        // The next Instance access creates a fresh object with every bit set.
        mInstance = null;
    }

    public override string ToString()
    {
        // Binary form, e.g. all bits set prints 32 ones; clearing channel 0 ends the string in 0.
        return Convert.ToString((long) this.activeBits, 2);
    }
}
