/*
 * Declares the fields and native imports of one part of a sealed main window class. The fields
 * hold its menus, tool and split buttons, separators, status bar parts, a context menu, sixteen
 * dockable panels and a preview control, plus a few plain values: a saved window state, border
 * style and bounds, the current file name, a refresh timer and a blink counter. The imports reach
 * Win32 functions that move a window, install, chain and remove a Windows hook on one thread, and
 * shorten a file path to a character limit. Constants give the message numbers for focus and extra
 * mouse button events. Only the background image and the hook delegate are static and shared by
 * every instance; all other fields belong to one form.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class MainForm2 : Form
    {
        #region Class Fields and Properties

        /// <summary>
        /// A ToolStripControlHost wraps an ordinary Windows Forms control so it can sit among tool
        /// strip items; which control it shows depends only on what it was built around, so this
        /// field on its own does not fix its contents.
        /// </summary>
        private ToolStripControlHost controlHost;
        private ScrollHost entityTree;
        private MenuStrip mainMenu;
        private ToolStripMenuItem menuItem1;
        private ToolStripButton toolButton1;
        private ToolStripMenuItem menuItem2;
        private ToolStripMenuItem menuItem3;
        private ToolStripMenuItem menuItem4;
        private CommandItem commandItem1;
        private CommandItem commandItem2;
        private CommandItem newItem;
        private ToolStripMenuItem menuItem5;
        private CommandItem deleteItem;
        private ToolStripMenuItem changeOrderItem;
        private ToolStripMenuItem menuItem6;
        private ToolStripMenuItem menuItem7;
        private ToolStripMenuItem menuItem8;
        private CommandItem commandItem3;
        private CommandItem commandItem4;
        private CommandItem commandItem5;
        private CommandItem commandItem6;
        private CommandItem commandItem7;
        private ToolStripMenuItem menuItem9;
        private ToolStripMenuItem menuItem10;
        private ToolStripMenuItem menuItem11;
        private ToolStripMenuItem menuItem12;
        private ToolStripMenuItem menuItem13;
        private ToolStripMenuItem menuItem14;
        private ToolStripMenuItem menuItem15;
        private ToolStripMenuItem menuItem16;
        private ToolStripMenuItem menuItem17;
        private ToolStripMenuItem menuItem18;
        private ToolStripButton focusButton;
        private ToolStripButton toolButton2;
        private ToolStripButton toolButton3;
        private ToolStripButton toolButton4;
        private ToolStripButton toolButton5;
        private ToolStripMenuItem menuItem19;
        private ToolStripMenuItem menuItem20;
        private ToolStripMenuItem menuItem21;
        private ToolStripMenuItem menuItem22;
        private ToolStripMenuItem menuItem23;
        private ToolStripMenuItem menuItem24;
        private ToolStripMenuItem menuItem25;
        private ToolStripMenuItem menuItem26;
        private ToolStripMenuItem menuItem27;
        private ToolStripMenuItem menuItem28;
        private ToolStripMenuItem menuItem29;
        private ToolStripMenuItem menuItem30;
        private ToolStripMenuItem menuItem31;
        private ToolStripMenuItem menuItem32;
        private ToolStripMenuItem menuItem33;
        private ToolStripMenuItem menuItem34;
        private ToolStripMenuItem menuItem35;
        private ToolStripMenuItem menuItem36;
        private ToolStripMenuItem menuItem37;
        private ToolStripMenuItem menuItem38;
        private ToolStripMenuItem menuItem39;
        private ToolStripMenuItem menuItem40;
        private ToolStripMenuItem menuItem41;
        private ToolStripMenuItem menuItem42;
        private ToolStripMenuItem menuItem43;
        private ToolStripMenuItem menuItem44;
        private ToolStripMenuItem menuItem45;
        private ToolStripMenuItem menuItem46;
        private ToolStripMenuItem menuItem47;
        private ToolStripMenuItem menuItem48;
        private ToolStripMenuItem menuItem49;
        private ToolStripMenuItem menuItem50;
        private ToolStripMenuItem menuItem51;
        private ToolStripMenuItem menuItem52;
        private ToolStripMenuItem menuItem53;
        private ToolStripMenuItem menuItem54;
        private ToolStripMenuItem menuItem55;
        private ToolStripMenuItem menuItem56;
        private ToolStripMenuItem menuItem57;
        private ToolStripMenuItem menuItem58;
        private ToolStripMenuItem menuItem59;
        private ToolStripMenuItem menuItem60;
        private ToolStripMenuItem menuItem61;
        private ToolStripMenuItem menuItem62;
        private ToolStripMenuItem menuItem63;
        private ToolStripMenuItem menuItem64;
        private ToolStripMenuItem menuItem65;
        private ToolStripMenuItem menuItem66;
        private ToolStripMenuItem menuItem67;
        private Panel panel1;
        private StatusStrip statusStrip;
        private Panel panel2;
        private Label label1;
        private ToolStripMenuItem menuItem68;
        private ToolStripMenuItem menuItem69;
        private ToolStripMenuItem menuItem70;
        private ToolStripMenuItem menuItem71;
        private ToolStripMenuItem menuItem72;
        private ToolStripMenuItem menuItem73;
        private ToolStripMenuItem menuItem74;
        private ToolStripMenuItem menuItem75;
        private ToolStripMenuItem menuItem76;
        private ToolStripMenuItem menuItem77;
        private ToolStripMenuItem menuItem78;
        private ToolStripMenuItem menuItem79;
        private ToolStripMenuItem menuItem80;
        private ToolStripMenuItem editMenu;
        private ToolStripMenuItem menuItem81;
        private ToolStripButton toolButton6;
        private ToolStripButton toolButton7;
        private ToolStripMenuItem menuItem82;
        private ToolStripMenuItem menuItem83;
        private ToolStripMenuItem menuItem84;
        private ToolStripMenuItem menuItem85;
        private ToolStripMenuItem menuItem86;
        private ToolStripMenuItem backMenuItem;
        private ToolStripMenuItem forwardMenuItem;
        private ToolStripMenuItem menuItem87;
        private ToolStrip mainToolStrip;
        private ToolStripButton toolButton8;
        private ToolStripMenuItem menuItem88;
        /// <summary>
        /// A ToolStripSplitButton has a main face that raises ButtonClick and an arrow that opens
        /// its DropDownItems, so a single button carries both a default action and a list of
        /// alternatives, and the two halves are handled separately.
        /// </summary>
        private ToolStripSplitButton backButton;
        private ToolStripSplitButton forwardButton;
        private ToolStripMenuItem menuItem89;
        private ToolStripSplitButton splitButton1;
        private ToolStripMenuItem menuItem90;
        private ToolStripMenuItem menuItem91;
        private ToolStripMenuItem menuItem92;
        private ToolStripMenuItem menuItem93;
        private ToolStripMenuItem menuItem94;
        private ToolStripMenuItem menuItem95;
        private ToolStripMenuItem menuItem96;
        private ToolStripMenuItem menuItem97;
        private ToolStripMenuItem menuItem98;
        private Panel panel3;
        private Label label2;
        private ToolStripMenuItem menuItem99;
        private ToolStripMenuItem menuItem100;
        private ToolStripMenuItem menuItem101;
        private ToolStripMenuItem menuItem102;
        private ToolStripMenuItem menuItem103;
        private ToolStripMenuItem menuItem104;
        private ToolStripMenuItem menuItem105;
        private ToolStripMenuItem menuItem106;
        private ToolStripMenuItem menuItem107;
        private ToolStripMenuItem menuItem108;
        private ToolStripMenuItem menuItem109;
        private ToolStripMenuItem menuItem110;
        private ToolStripMenuItem menuItem111;
        private ToolStripMenuItem menuItem112;
        private ToolStripMenuItem menuItem113;
        private ToolStripMenuItem menuItem114;
        private ToolStripMenuItem menuItem115;
        private ToolStripMenuItem menuItem116;
        private ToolStripMenuItem menuItem117;
        private ToolStripMenuItem menuItem118;
        private ToolStripMenuItem menuItem119;
        private ToolStripMenuItem menuItem120;
        private ToolStripMenuItem menuItem121;
        private ToolStripMenuItem menuItem122;
        private ToolStripMenuItem menuItem123;
        private ToolStripMenuItem menuItem124;
        private ToolStripMenuItem editInPopUpItem;
        private ToolStripMenuItem editInPlaceItem;
        private ToolStripMenuItem menuItem125;
        private ToolStripMenuItem menuItem126;
        private ToolStripMenuItem menuItem127;
        private ToolStripMenuItem menuItem128;
        private ToolStripMenuItem menuItem129;
        private ToolStripMenuItem menuItem130;
        private ToolStripMenuItem menuItem131;
        private ToolStripMenuItem menuItem132;
        private ToolStripMenuItem menuItem133;
        private ToolStripMenuItem menuItem134;
        private ToolStripMenuItem menuItem135;
        private ToolStripMenuItem menuItem136;
        private ToolStripMenuItem menuItem137;
        private ToolStripMenuItem menuItem138;
        private ToolStripMenuItem goToRelatedItem;
        private ToolStripMenuItem menuItem139;
        private ToolStripMenuItem menuItem140;
        private ToolStripMenuItem menuItem141;
        private ToolStripMenuItem menuItem142;
        private ToolStripMenuItem menuItem143;
        private ToolStripMenuItem menuItem144;
        private ToolStripMenuItem menuItem145;
        private ToolStripMenuItem menuItem146;
        private ToolStripMenuItem menuItem147;
        private ToolStripMenuItem menuItem148;
        private ToolStripMenuItem menuItem149;
        private ToolStripMenuItem menuItem150;
        private ToolStripMenuItem editAllInGroupItem;
        private ToolStripMenuItem menuItem151;
        private ToolStripMenuItem menuItem152;
        private ToolStripMenuItem menuItem153;
        private ToolStripMenuItem menuItem154;
        private ToolStripMenuItem menuItem155;
        private ToolStripButton toolButton9;
        private ToolStripMenuItem menuItem156;
        private ToolStripMenuItem menuItem157;
        private ToolStripMenuItem menuItem158;
        private ToolStripMenuItem menuItem159;
        private ToolStripMenuItem menuItem160;
        private ToolStripMenuItem menuItem161;
        private ToolStripMenuItem menuItem162;
        private ToolStripMenuItem menuItem163;
        private ToolStripMenuItem menuItem164;
        private ToolStripMenuItem menuItem165;
        private ToolStripMenuItem menuItem166;
        /// <summary>
        /// A ContextMenuStrip appears only once it is attached to a control's ContextMenuStrip
        /// property or shown explicitly; declaring it places it nowhere on the form.
        /// </summary>
        private ContextMenuStrip contextMenu;
        private ToolStripTextBox toolTextBox;
        private ToolStripSplitButton splitButton2;
        /// <summary>
        /// Separators are items as well, so each one counts in its owner's Items collection; any
        /// code that reaches into a menu or strip by index has to allow for them, or it will land
        /// on the wrong entry.
        /// </summary>
        private ToolStripSeparator separator1;
        private ToolStripSeparator separator2;
        private ToolStripSeparator separator3;
        private ToolStripSeparator separator4;
        private ToolStripSeparator separator5;
        private ToolStripSeparator separator6;
        private ToolStripSeparator separator7;
        private ToolStripSeparator separator8;
        private ToolStripSeparator separator9;
        private ToolStripSeparator separator10;
        private ToolStripSeparator separator11;
        private ToolStripSeparator separator12;
        private ToolStripSeparator separator13;
        private ToolStripSeparator separator14;
        private ToolStripSeparator separator15;
        private ToolStripSeparator separator16;
        private ToolStripSeparator separator17;
        private ToolStripSeparator separator18;
        private ToolStripSeparator separator19;
        private ToolStripSeparator separator20;
        private ToolStripSeparator separator21;
        private ToolStripSeparator separator22;
        private ToolStripSeparator separator23;
        private ToolStripSeparator separator24;
        private ToolStripSeparator separator25;
        private ToolStripSeparator separator26;
        private ToolStripSeparator separator27;
        private ToolStripSeparator separator28;
        private ToolStripSeparator separator29;
        private ToolStripSeparator separator30;
        private ToolStripSeparator separator31;
        private ToolStripSeparator separator32;
        private ToolStripSeparator separator33;
        private ToolStripSeparator separator34;
        private ToolStripSeparator separator35;
        private ToolStripSeparator separator36;
        private ToolStripSeparator separator37;
        private ToolStripSeparator separator38;
        private ToolStripSeparator separator39;
        private ToolStripSeparator separator40;
        private ToolStripSeparator separator41;
        private ToolStripSeparator separator42;
        private ToolStripSeparator separator43;
        private ToolStripSeparator separator44;
        private ToolStripSeparator separator45;
        private ToolStripSeparator separator46;
        private ToolStripSeparator separator47;
        private ToolStripSeparator separator48;
        private ToolStripSeparator separator49;
        private ToolStripSeparator separator50;
        private ToolStripSeparator separator51;
        private ToolStripStatusLabel statusLabel1;
        private ToolStripStatusLabel statusLabel2;
        private ToolStripStatusLabel statusLabel3;
        private ToolStripStatusLabel updateStatusLabel;
        /// <summary>
        /// A ToolStripProgressBar keeps Value between Minimum and Maximum, which default to 0 and
        /// 100; assigning 101, or -1, throws ArgumentOutOfRangeException, so progress counts have
        /// to be scaled or clamped into that range first.
        /// </summary>
        private ToolStripProgressBar progressBar;
        private ToolStripMenuItem menuItem167;
        private ToolStripMenuItem menuItem168;
        private ToolStripSplitButton offlineStoreButton;
        private ToolStripSeparator separator52;
        private ToolStripMenuItem menuItem169;
        private ToolStripMenuItem menuItem170;
        private ToolStripButton toolButton10;
        private ToolStripButton toolButton11;
        private ToolStripMenuItem menuItem171;
        private ToolStripMenuItem menuItem172;
        private ToolStripMenuItem menuItem173;
        private ToolStripMenuItem menuItem174;
        private ToolStripMenuItem menuItem175;
        private ToolStripMenuItem menuItem176;
        private ToolStripMenuItem menuItem177;
        private ToolStripButton toolButton12;
        private ToolStripMenuItem menuItem178;
        private ToolStripMenuItem menuItem179;
        private ToolStripMenuItem menuItem180;
        private ToolStripSeparator separator53;
        private ToolStripMenuItem menuItem181;
        private ToolStripMenuItem menuItem182;
        private ToolStripMenuItem menuItem183;
        private ToolStripMenuItem menuItem184;
        private ToolStripMenuItem menuItem185;
        private ToolStripMenuItem menuItem186;
        private ToolStripMenuItem menuItem187;
        private ToolStripMenuItem menuItem188;
        private ToolStripMenuItem menuItem189;
        private PreviewControl previewControl;
        private ToolStripSeparator separator54;
        private ToolStripButton toolButton13;
        private ToolStripButton toolButton14;
        private ToolStripButton toolButton15;

        private ToolStripButton toolButton16;
        private ToolStripSeparator separator55;
        private ToolStripMenuItem menuItem190;
        private ToolStripMenuItem menuItem191;
        private ToolStripMenuItem menuItem192;
        private ToolStripMenuItem menuItem193;


        /// <summary>
        /// Each of these sixteen DockablePanel fields, from scrapBookPanel through
        /// spreadSheetPanel, refers to a separate panel, and each stays null until it is assigned.
        /// </summary>
        private DockablePanel scrapBookPanel;
        private DockablePanel diagramOverviewPanel;
        private DockablePanel findResultsPanel;
        private DockablePanel qualityChecksPanel;
        private DockablePanel colorLegendPanel;
        private DockablePanel treeViewPanel;
        private DockablePanel editorPanel;
        private DockablePanel detailsPanel;
        private DockablePanel caseOverviewPanel;
        private DockablePanel relationshipModelPanel;
        private DockablePanel hazardView;
        private DockablePanel diagramView;
        private DockablePanel timelineView;
        private DockablePanel incidentManagerPanel;
        private DockablePanel soobMatrixPanel;
        private DockablePanel spreadSheetPanel;
        private PageLayout pageLayout;
        private PageState pageState;
        /// <summary>
        /// These three are value types, an enum, an enum and a Rectangle struct, so whatever is
        /// stored in them stays as it was even after the form's live WindowState, FormBorderStyle
        /// and Bounds change.
        /// </summary>
        private FormWindowState savedWindowState;
        private FormBorderStyle savedBorderStyle;
        private Rectangle savedBounds;
        /// <summary>
        /// A string field starts as null, not as an empty string, so code that builds a path or a
        /// caption from it has to check for null before it uses it.
        /// </summary>
        private string currentFileName;
        /// <summary>
        /// With System.Windows.Forms imported and neither System.Threading nor System.Timers, Timer
        /// here is the Windows Forms timer, whose Tick event runs on the UI thread, so a handler
        /// can touch controls directly, but a long handler stalls the window.
        /// </summary>
        private Timer refreshTimer;
        /// <summary>
        /// Static, so one image is shared by every MainForm2 instance; disposing it through one
        /// form would leave it unusable for all the others.
        /// </summary>
        private static Image backgroundImage;
        /// <summary>
        /// 7 is the Win32 WM_SETFOCUS message number, so a message whose Msg equals this constant
        /// means the window is receiving keyboard focus.
        /// </summary>
        private const int WmSetFocus = 7;
        /// <summary>
        /// A delegate handed to SetWindowsHookEx is called from native code, which the garbage
        /// collector does not track; holding it in a static field keeps it reachable for as long as
        /// the hook stays installed, since a collected delegate would leave the hook calling freed
        /// memory.
        /// </summary>
        private static HookProc hookProcedure;
        /// <summary>
        /// These three are the Win32 messages for the extra mouse buttons, XBUTTON1 and XBUTTON2,
        /// being pressed, released and double-clicked; the high word of wParam tells which of the
        /// two buttons sent the message, 1 for the first and 2 for the second.
        /// </summary>
        private const int WmXButtonDown = 0x20B; // 523
        private const int WmXButtonUp = 0x20C; // 524
        private const int WmXButtonDoubleClick = 0x20D; // 525
        /// <summary>
        /// Like every int field, it starts at zero; in an unchecked context, counting past
        /// 2,147,483,647 wraps it round to a negative number.
        /// </summary>
        private int blinkCount;

        #endregion

        #region Defaults
        /// <summary>
        /// SetWindowPos moves, resizes or reorders a window in a single call; hWndInsertAfter picks
        /// its place in the Z order, and the flags can tell it to skip the move, the resize or the
        /// reorder, so x, y, width and height are only used when the flags don't say to ignore
        /// them. This declaration returns void, so whether the call succeeded is not seen here.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern void SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
            int x, int y, int width, int height, uint flags);

        /// <summary>
        /// SetWindowsHookEx installs the callback for one hook type and returns a handle; that
        /// handle must be kept, because both CallNextHookEx and UnhookWindowsHookEx need it. A
        /// non-zero threadId limits the hook to events on that one thread, rather than hooking
        /// every thread on the desktop.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int SetWindowsHookEx(int hookType, HookProc callback, IntPtr hInstance, int threadId);

        /// <summary>
        /// UnhookWindowsHookEx removes the hook that SetWindowsHookEx installed, identified by the
        /// handle it returned. It has to run before the callback delegate is let go, or native code
        /// may still call into a delegate that has been collected.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern bool UnhookWindowsHookEx(int hookHandle);

        /// <summary>
        /// A hook procedure calls CallNextHookEx to pass the event on to the next hook in the
        /// chain; skipping it hides the event from any hooks installed later. When code is
        /// negative, the procedure is expected to pass the event straight on without handling it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int CallNextHookEx(int hookHandle, int code, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// GetCurrentThreadId returns the operating-system id of the calling thread, which is a
        /// different number from the managed thread id, and it is the native id that
        /// SetWindowsHookEx expects as its threadId.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        /// <summary>
        /// PathCompactPathEx writes into result a version of path cut down to fit maxChars
        /// characters, counting the terminating null, by putting an ellipsis in place of part of
        /// the path. With maxChars of 20, at most 19 visible characters come back. The
        /// StringBuilder must have room for at least maxChars characters before the call, because
        /// the native code writes into that buffer, and flags is a reserved value passed as zero.
        /// </summary>
        [DllImport("Shlwapi.dll", CharSet = CharSet.Auto)]
        private static extern bool PathCompactPathEx([MarshalAs(UnmanagedType.LPTStr)]
                                                       StringBuilder result,
                                                       [MarshalAs(UnmanagedType.LPTStr)]
                                                       string path,
                                                       [MarshalAs(UnmanagedType.U4)]
                                                        int maxChars,
                                                       [MarshalAs(UnmanagedType.U4)]
                                                        int flags);
        #endregion
    }
}
