/*
 * Static WinForms helpers that widen a combo box's drop-down to its longest item, strip margins
 * from tool-strip drop-downs, find separators in menu trees, host any control inside a drop-down
 * button, and make selectable controls tab stops. Cue-banner text for text boxes and combo edit
 * fields is set through the Win32 EM_SETCUEBANNER message. That message needs a window handle, so
 * calls made before the handle exists wait in a shared HandleCallbackQueue and run when
 * HandleCreated fires. CreateDropDownHost calls CompactDropDownMenu once its items are added.
 */
using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    public static class ControlTools
    {
        #region 注入式提示文字
        /// <summary>
        /// Edit-control message whose string lParam becomes the grey placeholder text.
        /// </summary>
        private const uint EM_SETCUEBANNER = 0x1501;

        /// <summary>
        /// lParam is marshalled as a UTF-16 pointer, so the cue text reaches the control as a wide
        /// string.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string lParam);


        // ComboBox 內部 IntPtr 取得
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        /// <summary>
        /// The one queue instance used by both cue-banner setters; its pending work lives in a
        /// static dictionary.
        /// </summary>
        private static readonly HandleCallbackQueue HandleCallbacks = new HandleCallbackQueue();
        #endregion

        // 調整以自動算出最寬項目再 + 20px
        public static void SizeDropDownToItems(ComboBox comboBox)
        {
            // Starting from the current width means the drop-down is never narrower than the box
            // itself.
            int newWidth = comboBox.Width;
            foreach (var item in comboBox.Items)
            {
                var text = item.ToString();
                var textWidth = TextRenderer.MeasureText(text, comboBox.Font).Width;
                if (textWidth > newWidth)
                    newWidth = textWidth;
            }
            // Example: a 100px box with items measuring 80 and 130 gets 130 plus the 20 passed
            // through DpiTools.From96Dpi.
            comboBox.DropDownWidth = newWidth + DpiTools.From96Dpi(comboBox, 20);
        }

        #region 右拉相容 DropButton
        /// <summary>
        /// 設定 DropDown 樣式與間距等屬性。
        /// </summary>
        public static void CompactDropDownMenu(ToolStripDropDownItem item, bool patchShadow = false)
        {
            var dropDown = item.DropDown as ToolStripDropDownMenu;
            // A drop-down of any other type is left unchanged.
            if (dropDown == null) return;
            dropDown.ShowCheckMargin = false;
            dropDown.ShowImageMargin = false;
            dropDown.Margin = Padding.Empty;
            dropDown.Padding = Padding.Empty;

            if (patchShadow)
            {
                try
                {
                    dropDown.BackColor = SystemColors.Window;
                    var t = typeof(ToolStripDropDownMenu);
                    var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                    // The private fields are looked up by name; if either is absent, GetField
                    // returns null, SetValue throws, and the catch below swallows it, leaving
                    // BackColor already changed and any later step skipped.
                    t.GetField("defaultPadding", flags).SetValue(dropDown, new Padding(4, 0, -8, 0));
                    t.GetField("defaultGripMargin", flags).SetValue(dropDown, new Padding(0));
                }
                catch
                {
                    // 忽略不同 Windows/Framework 差異造成的例外
                }
            }
        }
        /// <summary>
        /// 取得 ToolStrip 中（或下拉選單中）的所有分隔符。
        /// </summary>
        public static IEnumerable<ToolStripSeparator> EnumerateSeparators(System.Collections.IEnumerable items)  // ToolStripItemCollection
        {
            // Depth-first: each separator is yielded where it stands, and a menu item's nested
            // separators follow right after it; only ToolStripMenuItem children are descended
            // into.
            foreach (ToolStripItem item in items)
            {
                if (item is ToolStripSeparator sep) yield return sep;
                if (item is ToolStripMenuItem menu)
                    foreach (var subSep in EnumerateSeparators(menu.DropDownItems))
                        yield return subSep;
            }
        }
        /// <summary>
        /// 取得 ToolStrip 中（或下拉選單中）多餘的分隔符。
        /// </summary>
        public static IEnumerable<ToolStripSeparator> EnumerateSeparatorsRecursive(System.Collections.IEnumerable items, bool availableOnly)
        {
            var separators = new List<ToolStripSeparator>();

            ToolStripSeparator last = null;
            ToolStripSeparator cur = null;
            var initial = true;
            foreach (ToolStripItem item in items)
            {
                if (initial)
                {
                    // The first item is handled before the availability filter; a leading
                    // separator is yielded at once and never becomes last.
                    if (item is ToolStripSeparator first) yield return first;
                    initial = false;
                    continue;
                }

                // With availableOnly, hidden items are skipped, so in A, S1, hidden B, S2 the
                // separators S1 and S2 count as adjacent.
                if (availableOnly)
                {
                    if (!item.Available) continue;
                }

                // cur is null for non-separators, so last holds the previous kept item only if it
                // was a separator; of two adjacent separators the earlier is collected. Example:
                // A, S1, S2, B, S3 collects S1 here and S3 as trailing, yielding S1 then S3.
                cur = item as ToolStripSeparator;
                if (cur != null && last != null)
                    separators.Add(last);
                last = cur;
            }

            // A trailing separator at this level is also collected.
            if (last != null) separators.Add(last);

            foreach (var separator in separators)
                yield return separator;

            // Submenus are searched only after this level's results, and this pass ignores
            // availableOnly when choosing which menu items to descend into.
            foreach (ToolStripItem item in items)
            {
                if (item is ToolStripMenuItem menu)
                {
                    foreach (var subSep in EnumerateSeparatorsRecursive(menu.DropDownItems, availableOnly)) yield return subSep;
                }
            }
        }
        /// <summary>
        /// 建立一個可讓 ToolStrip 包含任意控制項的 ToolStripControlHost，並附加於下拉按鈕之下。
        /// </summary>
        public static ToolStripControlHost CreateDropDownHost(ToolStripDropDownButton item, Control control, bool patchDropDownShadow = false)   //ToolStripDropDownItem
        {
            // The empty label goes in ahead of the host, so the hosted control is the second
            // drop-down item.
            item.DropDownItems.Add(new ToolStripLabel(""));
            item.DropDownDirection = ToolStripDropDownDirection.BelowLeft;
            var container = new ToolStripControlHost(control);
            container.AutoSize = false;
            container.Size = control.Size;
            // AutoSize is off, so this handler is what keeps the host matched to the control
            // whenever the control resizes.
            control.SizeChanged += (s, e) => container.Size = control.Size;
            item.DropDownItems.Add(container);
            // Runs after both items are added, so the drop-down already exists when it is cast and
            // compacted.
            CompactDropDownMenu(item, patchDropDownShadow);
            return container;
        }
        #endregion


        /// <summary>
        /// 設定 TextBox 提示文字（必須等控制代碼已建立）
        /// </summary>
        /// <param name="textBox">目標 TextBox</param>
        /// <param name="argvCueString">提示文字</param>
        /// <summary>
        /// A tooltip also shows when its control takes the keyboard focus; a control that can take
        /// the focus but is no tab stop (an image viewer, say) is made one, so that the keyboard
        /// reaches its tooltip too.
        /// </summary>
        public static void MakeNonTabbableControlsSupportTooltips(this Control parent)
        {
            // Recurses through every descendant; CanSelect is read now, so a control hidden or
            // disabled at call time keeps its TabStop.
            foreach (Control control in parent.Controls)
            {
                if (!control.TabStop && control.CanSelect) control.TabStop = true;
                control.MakeNonTabbableControlsSupportTooltips();
            }
        }

        /// <summary>
        /// wParam 0 makes the cue text disappear while the box has focus; before the handle exists
        /// the message is deferred.
        /// </summary>
        public static void SetCueBanner(TextBox textBox, string argvCueString)
        {
            // 確保控制代碼已建立，否則加入待應用隊列
            HandleCallbacks.RunWhenHandleCreated(textBox, () =>
            {
                // TextBox 本身即為 EditControl
                SendMessage(textBox.Handle, EM_SETCUEBANNER, 0, argvCueString);
            });
        }

        /// <summary>
        /// 套用提示文字至 ComboBox 的內部 EditControl（下拉輸入框）
        /// </summary>
        /// <param name="comboBox">目標 ComboBox</param>
        /// <param name="argvCueString">提示文字</param>
        public static void SetComboCueBanner(ComboBox comboBox, string argvCueString)
        {
            HandleCallbacks.RunWhenHandleCreated(comboBox, () =>
            {
                // EditControl 為 ComboBox 第1個子控制代碼
                IntPtr editHandle = GetWindow(comboBox.Handle, 5 /* GW_CHILD */);
                if (editHandle != IntPtr.Zero)
                {
                    SendMessage(editHandle, EM_SETCUEBANNER, 0, argvCueString);
                }
            });
        }

        /// <summary>
        /// 控制代碼建立前暫存待執行的動作，建立後依序執行。
        /// </summary>
        private sealed class HandleCallbackQueue
        {
            /// <summary>
            /// Static, so every queue instance shares it; a control stays keyed here until its
            /// handle is created.
            /// </summary>
            private static readonly Dictionary<Control, List<Action>> Pending = new Dictionary<Control, List<Action>>();

            public void RunWhenHandleCreated(Control control, Action action)
            {
                // With a handle already present the action runs synchronously and nothing is
                // stored.
                if (control.IsHandleCreated)
                {
                    action();
                    return;
                }

                List<Action> actions;
                if (!Pending.TryGetValue(control, out actions))
                {
                    actions = new List<Action>();
                    Pending[control] = actions;
                }
                actions.Add(action);
                // The handler is attached once per queued action; two queued actions attach it
                // twice, the first firing runs both and removes the entry, and the second finds
                // nothing and only detaches.
                control.HandleCreated += OnHandleCreated;
            }

            private void OnHandleCreated(object sender, EventArgs e)
            {
                var control = (Control)sender;
                List<Action> actions;
                if (Pending.TryGetValue(control, out actions))
                {
                    // Actions run in the order queued; if one throws, the entry and the handler
                    // both remain.
                    foreach (var action in actions)
                        action();
                    // Once the entry is removed, a later handle recreation does not rerun these
                    // actions.
                    Pending.Remove(control);
                }
                control.HandleCreated -= OnHandleCreated;
            }
        }
    }
}
