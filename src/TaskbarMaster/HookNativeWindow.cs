/*
 * Creates a native window that turns custom window messages into events and into drags of taskbar
 * buttons. WndProc dispatches on the message number. Hot keys, redraw toggles and three
 * notification codes raise HotKey, SetRedraw and InterestingMessage, and a few codes answer
 * through m.Result. The tracking codes drive a drag in the order StartTrack, any number of Track
 * calls, then EndTrack. These share fields holding the dragged button's index and command id and
 * the last tracked position. Track and EndTrack load a cached Taskbar of indices and command ids,
 * pick a source range and drop target with TrackCalculateTarget, and move buttons through
 * MoveButtonOrGroup.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace TaskbarMaster
{
    class HookNativeWindow : NativeWindow
    {
        #region Constructor, Destructor & Finalizer

        /// <summary>
        /// Creates the handle inside the constructor, so the window can receive messages as soon as
        /// the object exists.
        /// </summary>
        public HookNativeWindow(IntPtr parent)
        {
            CreateParams createParams = new CreateParams();
            createParams.Caption = "TaskbarMasterHookNativeWindow";
            createParams.ClassName = null;
            createParams.ClassStyle = 0x0008;         // CS_DBLCLKS
            createParams.Style = 0x00CF0000;          // WS_OVERLAPPEDWINDOW
            createParams.X = 100;
            createParams.Y = 100;
            createParams.Width = 100;
            createParams.Height = 100;
            CreateHandle(createParams);
        }


        #endregion
        #region Window Proc
        protected override void WndProc(ref Message m)
        {
            // The default handling runs first for every message, so any case below that sets
            // m.Result overwrites what the default left there.
            base.WndProc(ref m);

            const uint WM_HOTKEY = 0x0312;
            const uint WM_STARTTRACKING = 0x1201;
            const uint WM_ENDTRACKING = 0x1202;
            const uint WM_TRACK_CANCEL = 0x1203;
            const uint WM_SETREDRAW = 0x1210;

            const uint WM_INTERESTING_1 = 0x1211;
            const uint WM_INTERESTING_2 = 0x1212;
            const uint WM_INTERESTING_3 = 0x1213;

            const uint WM_BLOCKINSERT = 0x1221;

            const uint WM_MOVEINTRAY = 0x1231;
            const uint WM_FILTERRTMIXED = 0x1234;
            const uint WM_CLOSEAPP = 0x1242;

            int buttonIndex = 0;
            Common.MOD hotKeyState = Common.MOD.NONE;

            switch ((uint)m.Msg)
            {
                case WM_HOTKEY:
                    // wParam is the hot key's id, taken as the button index, and the low word of
                    // lParam is the modifier set (the high word is the virtual key). For example,
                    // wParam 3 with lParam 0x00310002 gives index 3 with modifier value 2.
                    Debug.Assert(m.WParam.ToInt64() >= 0 && m.WParam.ToInt64() < 0x7fffffff);
                    buttonIndex = m.WParam.ToInt32();
                    hotKeyState = (Common.MOD)(m.LParam.ToInt32() & 0xffff);
                    // _HotKey starts as an empty delegate, so raising it needs no null check even
                    // with no subscribers.
                    _HotKey(this, new HotKeyEventArgs(hotKeyState, buttonIndex));
                    break;

                case WM_STARTTRACKING:
                    // wParam carries the dragged button's command id, and lParam carries a packed
                    // index and placement that UnwrapLParam decodes.
                    StartTrack(m.WParam.ToInt32(), m.LParam.ToInt32());
                    break;

                case WM_TRACKING:
                    Track(m.WParam.ToInt32(), m.LParam.ToInt32());
                    break;

                case WM_ENDTRACKING:
                    EndTrack(m.WParam.ToInt32(), m.LParam.ToInt32());
                    break;

                case WM_TRACK_CANCEL:
                    CancelTrack();
                    break;

                case WM_SETREDRAW:
                    SetRedrawCalled(m.WParam != IntPtr.Zero);
                    break;

                case WM_INTERESTING_1:
                case WM_INTERESTING_2:
                case WM_INTERESTING_3:
                    _InterestingMessage(this, EventArgs.Empty);
                    break;

                case WM_BLOCKINSERT:
                    // Hide.BlockInsert computes the reply from lParam, and the sender reads it as
                    // the message's return value.
                    m.Result = Hide.BlockInsert(m.LParam);
                    break;

                case WM_MOVEINTRAY:
                    // Replies 1 when Glob.MoveInTray is set and 0 otherwise.
                    m.Result = (IntPtr)(Glob.MoveInTray ? 1 : 0);
                    break;

                case WM_FILTERRTMIXED:
                    m.Result = (IntPtr)1;
                    break;

                case WM_CLOSEAPP:
                    // Application.Exit queues the shutdown, and the sender still gets 1 as the
                    // reply.
                    Application.Exit();
                    m.Result = (IntPtr)1;
                    break;
            }

            if (m.Msg >= 0x1300 && m.Msg < 0x1400)  // Explorer's internal TB_*-messages
            {
                // The range 0x1300–0x13FF is shifted onto the 0x0400 base; for example, 0x1317
                // becomes 0x0417.
                ToolbarMessageCalled(m.Msg - 0x1300 + 0x0400L, m.WParam, m.LParam);
            }
        }
        #endregion
        #region HotKey

        // Event
        public event EventHandler<HotKeyEventArgs> HotKey
        {
            // Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
            // cannot lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _HotKey += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _HotKey -= value; }

        }
        private EventHandler<HotKeyEventArgs> _HotKey = delegate { };

        #endregion
        #region Track

        /// <summary>
        /// Declared at class level because WndProc's switch and Track's PeekMessage filter both use
        /// it.
        /// </summary>
        private const uint WM_TRACKING = 0x1200;
        private const uint PM_SETREDRAW = 0x4212;
        private const uint PM_DROP = 0x4243;
        private const uint PM_DROPINFO = 0x4244;

        /// <summary>
        /// The low 28 bits hold the index, 0x40000000 marks an explicit placement, and 0x20000000
        /// then means "after". For example, 0x60000005 gives index 5, placed after.
        /// </summary>
        private const int INDEX_MASK = 0x0FFFFFFF;
        private const int INDEX_BEFOREAFTERPLACEMENT = 0x40000000;
        private const int INDEX_BEFOREAFTER = 0x20000000;

        protected override void OnHandleChange()
        {
            base.OnHandleChange();
        }

        private int _BaseButtonIndex = -1;          // only valid after StartTrack, during Track and EndTrack
        private int _BaseButtonCommand = -1;        // only valid after StartTrack, during Track and EndTrack
        private bool _IsGlomming = Glob.IsGlomming; // only valid after StartTrack, during Track and EndTrack
        private bool _LiveMoving = Glob.LiveMoving; // only valid after StartTrack, during Track and EndTrack

        /// <summary>
        /// Negative arguments leave the previous drag state untouched, so a rejected start has no
        /// effect on later Track calls.
        /// </summary>
        private void StartTrack(int buttonCommand, int buttonIndexAndPlacement)
        {
            // start dragging of button node
            if (buttonIndexAndPlacement < 0 || buttonCommand < 0)
            {
                return;
            }

            int buttonIndex;
            bool buttonBefore;
            UnwrapLParam(buttonIndexAndPlacement, out buttonIndex, out buttonBefore);

            _BaseButtonIndex = buttonIndex;
            _BaseButtonCommand = buttonCommand;
            // Seeds the last tracked position with the start position, so Track ignores messages
            // until the pointer reaches another button.
            _TrackCurrentButtonIndex = buttonIndex;
            _TrackCurrentButtonBefore = buttonBefore;
            _TrackCurrentHasBeenDragged = false;
            // Snapshots the settings at drag start so that a settings change in mid-drag does not
            // alter the running drag.
            _IsGlomming = Glob.IsGlomming;
            _LiveMoving = Glob.LiveMoving;
        }

        /// <summary>
        /// These fields record the last position Track handled. The dragged flag turns true once
        /// the index differs from the start, and StartTrack resets it.
        /// </summary>
        private int _TrackCurrentButtonIndex = -1;
        private bool _TrackCurrentButtonBefore = false;
        private bool _TrackCurrentHasBeenDragged = false;

        private void Track(int buttonCommand, int buttonIndexAndPlacement)
        {
            // this is where we really perform the actual move for a drag and drop action

            // buttonCommand cannot be relied upon when dragging hidden (slave) items

            // make sure there are no more move requests in the message queue
            if (Common.User32.PeekMessage(out Common.MSG msg, Handle, WM_TRACKING, WM_TRACKING, Common.User32.PM_NOREMOVE))
            {
                // A newer move message is already queued, so this one is dropped and the queued
                // one handles the later position. The tracked fields stay as they were.
                return;
            }

            int buttonIndex;
            bool buttonBefore;
            UnwrapLParam(buttonIndexAndPlacement, out buttonIndex, out buttonBefore);

            if (buttonIndex == _TrackCurrentButtonIndex && buttonBefore == _TrackCurrentButtonBefore)
            {
                return;
            }

            if (buttonIndex != _TrackCurrentButtonIndex)
            {
                _TrackCurrentHasBeenDragged = true;
            }

            // Until the pointer has left the starting button at least once, changes of placement
            // alone are ignored.
            if (_TrackCurrentHasBeenDragged == false)
            {
                return;
            }

            // The finally block records the handled position even on the early returns inside the
            // try block.
            try
            {
                if (buttonIndex < 0)
                {
                    // A negative index means no button is under the pointer, so both drop messages
                    // are posted with -1 pairs.
                    Taskbar.PostMessage(PM_DROP, -1, -1);
                    Taskbar.PostMessage(PM_DROPINFO, -1, -1);
                    return;
                }

                Taskbar.PostMessage(PM_SETREDRAW, 0, 0);

                using (var tb = Taskbar.Load(cacheOnly: true, TaskbarLoad.IndicesAndCommandIdsOnly))
                {
                    if (tb == null)
                    {
                        // Storing -2 as the current index makes the next real position count as a
                        // change, so it is tried again.
                        buttonIndex = -2;
                        return;
                    }

                    TrackCalculateTarget(tb, buttonIndex, buttonBefore,
                        out int baseIndexA, out int baseIndexB, out int targetIndex, out bool targetBefore, out bool liveMoving);

                    if (liveMoving)
                    {
                        // In live mode the buttons move at once. Placement is derived from
                        // direction: moving toward lower indices places the button before the
                        // target.
                        if (buttonIndex != _BaseButtonIndex && MoveButtonOrGroup(tb, buttonIndex, buttonIndex < _BaseButtonIndex) == false)
                        {
                            buttonIndex = -3;
                            return;
                        }

                        // After a live move the source and target are the same, so the drop marker
                        // collapses onto the base button's refreshed index.
                        Taskbar.PostMessage(PM_DROP, _BaseButtonIndex, _BaseButtonIndex);
                        Taskbar.PostMessage(PM_DROPINFO, -1, -1);
                    }
                    else if (buttonIndex == _BaseButtonIndex)
                    {
                        Taskbar.PostMessage(PM_DROP, -1, -1);
                        Taskbar.PostMessage(PM_DROPINFO, -1, -1);
                    }
                    else
                    {
                        // Without live moving, only the drop marker is updated. PM_DROP receives
                        // the source index range, and PM_DROPINFO receives 1 for "before" or 0 for
                        // "after" together with the target index.
                        Taskbar.PostMessage(PM_DROP, baseIndexA, baseIndexB);
                        Taskbar.PostMessage(PM_DROPINFO, targetBefore ? 1 : 0, targetIndex);
                    }
                }
            }
            finally
            {
                _TrackCurrentButtonIndex = buttonIndex;
                _TrackCurrentButtonBefore = buttonBefore;
            }
        }

        /// <summary>
        /// Works out the source range and drop target for a pointer over the button at index. Both
        /// nodes are lifted to their master nodes, and hidden groups are treated as a whole.
        /// </summary>
        private void TrackCalculateTarget(Taskbar tb, int index, bool before,
                     out int baseIndexA, out int baseIndexB, out int targetIndex, out bool targetBefore, out bool liveMoving)
        {
            if (index == _BaseButtonIndex)
            {
                baseIndexA = baseIndexB = _BaseButtonIndex;
                targetIndex = index;
                targetBefore = before;
                liveMoving = _LiveMoving;
                return;
            }

            // calc target using a cache that just has index and command-id's for all buttons
            // doesn't incur the cost of loading icon cache or window lists
            // targets master nodes for hidden (slave) buttons and first/last for grouped buttons

            var baseNode = tb.FindNodeByCommand(_BaseButtonCommand);
            var trackNode = tb.FindNodeByIndex(index);

            // A node that is not a Master is treated as belonging to its parent, which acts as its
            // group's master.
            var baseMasterNode = baseNode.Data.DataType == TraybuttonType.Master ? baseNode : baseNode.Parent;
            var trackMasterNode = trackNode.Data.DataType == TraybuttonType.Master ? trackNode : trackNode.Parent;

            liveMoving = _LiveMoving;
            // With glomming on, a move across groups is never live; only the marker is shown until
            // EndTrack.
            if (_IsGlomming && trackMasterNode != baseMasterNode)
            {
                liveMoving = false;
            }

            targetBefore = before;

            var firstNode = baseNode;
            var lastNode = baseNode;

            // When the dragged button sits in a hidden group and the pointer is in another group,
            // the whole group's first and last children bound the source.
            if (baseMasterNode.Data.IsHidden && trackMasterNode != baseMasterNode)
            {
                firstNode = baseMasterNode.Child;
                lastNode = baseMasterNode.LastChild;
            }

            // adjust before according to prev/next visible flag
            if (trackNode == tb.FindPrevVisible(firstNode))
            {
                // The nearest visible neighbour before the source can only be passed by dropping
                // before it, and the one after it only by dropping after it.
                targetBefore = true;
            }
            if (trackNode == tb.FindNextVisible(lastNode))
            {
                targetBefore = false;
            }

            if (baseMasterNode == trackMasterNode)
            {
                // we're probably hovering over a hidden (slave) item that belongs to the same logical group
                baseIndexA = baseIndexB = _BaseButtonIndex;
                targetIndex = index;
                return;
            }

            // setup source to be moved
            if (baseMasterNode.Data.IsHidden)
            {
                // A hidden group moves as one contiguous range from its first child's index to its
                // last child's index.
                baseIndexA = baseMasterNode.Child.Data.Index;
                baseIndexB = baseMasterNode.LastChild.Data.Index;
            }
            else
            {
                baseIndexA = baseIndexB = baseMasterNode.Data.Index;
            }

            // setup target
            if (trackMasterNode.Data.IsHidden)
            {
                int childCount = trackMasterNode.DirectChildCount;
                if (childCount > 1)
                {
                    // If the target group sits directly before the dragged group, the drop goes
                    // before it, and if directly after, it goes after it.
                    if (baseMasterNode.Previous == trackMasterNode)
                    {
                        targetBefore = true;
                    }
                    else if (baseMasterNode.Next == trackMasterNode)
                    {
                        targetBefore = false;
                    }
                    else
                    {
                        int trackChildIndex = trackNode.BranchIndex;
                        // Otherwise the hovered child's half of the group decides. With 4
                        // children, child 1 means before and child 2 means after; with 5 children,
                        // middle child 2 keeps the earlier choice.
                        if (childCount % 2 == 0 || trackChildIndex != childCount / 2)
                        {
                            targetBefore = trackChildIndex < childCount / 2;
                        }
                    }
                }

                // The target index is the group's first child when dropping before it, and its
                // last child when dropping after.
                targetIndex = (targetBefore ? trackMasterNode.Child : trackMasterNode.LastChild).Data.Index;
            }
            else
            {
                targetIndex = trackMasterNode.Data.Index;
            }
        }

        /// <summary>
        /// Does nothing, so the drag fields keep their values until the next StartTrack resets
        /// them.
        /// </summary>
        private void CancelTrack()
        {
        }

        /// <summary>
        /// Performs the final move at the target computed from the release position. A negative
        /// index ends the drag without moving anything.
        /// </summary>
        private void EndTrack(int buttonCommand, int buttonIndexAndPlacement)
        {
            int buttonIndex;
            bool buttonBefore;
            UnwrapLParam(buttonIndexAndPlacement, out buttonIndex, out buttonBefore);
            if (buttonIndex < 0)
            {
                return;
            }

            // end dragging of button node

            using (var tb = Taskbar.Load(cacheOnly: true, TaskbarLoad.IndicesAndCommandIdsOnly))
            {
                if (tb == null)
                {
                    return;
                }

                TrackCalculateTarget(tb, buttonIndex, buttonBefore, out int _, out int _, out int targetIndex, out bool targetBefore, out bool _);

                MoveButtonOrGroup(tb, targetIndex, targetBefore);
            }
        }

        /// <summary>
        /// Returns false only when there is no taskbar or the move fails. A negative index or the
        /// base index counts as success with no move.
        /// </summary>
        private bool MoveButtonOrGroup(Taskbar tb, int index, bool before)
        {
            if (tb == null)
            {
                return false;
            }

            if (index < 0 || index == _BaseButtonIndex)
            {
                return true;
            }

            bool retVal = true;

            using (var nr = Taskbar.SuspendRedraw)
            {
                var trackNode = tb.FindNodeByIndex(index);
                // Turns "before or after this node" into one anchor node according to the
                // direction of the move. For example, with base 7, "after 3" anchors on the next
                // visible node after 3, and with base 2, "before 5" anchors on the previous
                // visible node before 5.
                if (index < _BaseButtonIndex && before == false) trackNode = tb.FindNextVisible(trackNode);
                if (index > _BaseButtonIndex) { if (before) trackNode = tb.FindPrevVisible(trackNode); }

                // Each step runs only if the earlier one succeeded, but AutoMove.RunRules runs
                // afterwards in either case.
                if (retVal) retVal = tb.StoreMoveButtonOrGroup(_BaseButtonCommand, trackNode.Data.TBButton.idCommand);
                if (retVal) retVal = tb.ExecuteMove();

                AutoMove.RunRules();
            }

            // next time we search for this button by command ID get it's current index
            // needed in case the button moved groups to avoid constantly resetting it's index in drag & drop (if doing a live move)
            _BaseButtonIndex = Taskbar.SendMessage(Common.User32.TB_COMMANDTOINDEX, _BaseButtonCommand, 0).ToInt32();

            // The base index has already been re-read from the toolbar at this point, whether or
            // not the move succeeded.
            return retVal;
        }

        /// <summary>
        /// A negative value yields index -1. Without the placement flag, placement defaults to
        /// "before" when the value is below the base index; for example, 5 with base 8 gives
        /// before.
        /// </summary>
        private void UnwrapLParam(int buttonIndexAndPlacement, out int index, out bool before)
        {
            index = buttonIndexAndPlacement;
            before = index < _BaseButtonIndex;

            if (buttonIndexAndPlacement < 0)
            {
                index = -1;
                return;
            }

            index = buttonIndexAndPlacement & INDEX_MASK;

            if ((buttonIndexAndPlacement & INDEX_BEFOREAFTERPLACEMENT) != 0)
            {
                before = ((buttonIndexAndPlacement & INDEX_BEFOREAFTER) == 0);
            }
        }

        #endregion
        #region SetRedraw


        public event EventHandler<SetRedrawEventArgs> SetRedraw
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _SetRedraw += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _SetRedraw -= value; }
        }
        private EventHandler<SetRedrawEventArgs> _SetRedraw = delegate { };

        public class SetRedrawEventArgs : EventArgs
        {
            public bool IsOn { get; set; }
        }

        /// <summary>
        /// IsOn is true whenever the message's wParam was nonzero.
        /// </summary>
        private void SetRedrawCalled(bool isOn)
        {
            _SetRedraw(this, new SetRedrawEventArgs() { IsOn = isOn });
        }
        #endregion
        #region InterestingMessage

        /// <summary>
        /// Raised for any of the three notification codes, with no data in the arguments.
        /// </summary>
        public event EventHandler InterestingMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _InterestingMessage += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _InterestingMessage -= value; }
        }
        private EventHandler _InterestingMessage = delegate { };
        #endregion
        #region ToolbarMessage

        /// <summary>
        /// Receives each message from the 0x1300 range translated to its 0x0400-based number, with
        /// the original parameters, and takes no action.
        /// </summary>
        private void ToolbarMessageCalled(long msg, IntPtr wParam, IntPtr lParam)
        {
        }

        #endregion
    }
}
