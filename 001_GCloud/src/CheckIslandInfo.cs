using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Who and which island the island viewer shows, and the panels to close on entry and reopen on
/// leaving. Own past islands can be stepped through from the map.
/// </summary>
public class CheckIslandInfo
{
    /// <summary>
    /// The panels a jump to the island viewer closes, and those it reopens on the way back.
    /// </summary>
    public class JumpInfo
    {
        private List<Action> _openPanels = new List<Action>();
        private List<Action> _closePanels = new List<Action>();
        // Runs after the reopened panels and is kept when they are set anew.
        internal Action onBack;

        public void SetOpenPanel(params Action[] actions)
        {
            _openPanels.Clear();
            AddOpenPanel(actions);
        }

        public void SetClosePanel(params Action[] actions)
        {
            _closePanels.Clear();
            AddClosePanel(actions);
        }

        // Null entries are skipped, so callers can pass a callback that may be unset.
        public void AddOpenPanel(params Action[] actions)
        {
            foreach (var action in actions)
            {
                if (action != null)
                    _openPanels.Add(action);
            }
        }

        public void AddClosePanel(params Action[] actions)
        {
            foreach (var action in actions)
            {
                if (action != null)
                    _closePanels.Add(action);
            }
        }

        public void ClosePanels()
        {
            foreach (var action in _closePanels)
                action();
        }

        /// <summary>
        /// Waits one frame so the viewer has closed before the panels come back.
        /// </summary>
        public IEnumerator OpenPanels()
        {
            yield return null;
            foreach (var action in _openPanels)
                action();
            if (onBack != null)
                onBack();
        }
    }

    public int uid;
    public string nick;
    public string headURL;
    public bool isVip;
    // The player's star count, shown as the level.
    public int lv;
    public int islandID;
    public JumpInfo CheckJumpInfo = new JumpInfo();

    public CheckIslandInfo(int uid, string nick, string headURL, bool isVip, int star)
    {
        this.uid = uid;
        this.nick = nick;
        this.headURL = headURL;
        this.isVip = isVip;
        lv = star;
    }

    public CheckIslandInfo(int uid, string nick, string headURL, bool isVip, int star, int islandID)
        : this(uid, nick, headURL, isVip, star)
    {
        this.islandID = islandID;
    }

    /// <summary>
    /// onBack runs when the viewer is left, after the other panels reopen.
    /// </summary>
    public CheckIslandInfo(int uid, string nick, string headURL, bool isVip, int star, Action onBack, int islandID = 0)
        : this(uid, nick, headURL, isVip, star, islandID)
    {
        CheckJumpInfo.onBack = onBack;
    }

    public string islandName
    {
        get { return AssetBundleManager.GetIslandAsset(islandID).islandName; }
    }

    // Only islands before the player's current one can be viewed.
    public bool canCheckPrevious
    {
        get { return islandID > 1; }
    }

    public bool canCheckNext
    {
        get { return islandID < Global.islandData.islandId - 1; }
    }

    public void PreviousIsland()
    {
        if (canCheckPrevious)
            islandID--;
    }

    public void NextIsland()
    {
        if (canCheckNext)
            islandID++;
    }
}
