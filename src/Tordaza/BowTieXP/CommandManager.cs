using System;
using System.Collections.Generic;
using System.Text;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP
{
    /// <summary>
    /// Singleton that owns the undo stack, the redo stack and a stack of open transactions. Only
    /// top-level entries live on the undo and redo stacks; nested work is held inside
    /// CompositeCommand entries.
    /// </summary>
    public class CommandManager
    {
        #region Singleton
        /// <summary>
        /// Created on the first read of Inst and kept for the life of the process.
        /// </summary>
        static private CommandManager s_instance;

        private Stack<Command> m_undoStack = null;
        private Stack<Command> m_redoStack = null;
        private Stack<Command> m_transationStack = null;
        private bool m_bDebug = false;
        /// <summary>
        /// Two independent counts: the public one belongs to callers, the private one to Undo and
        /// Redo. Tracking is off while either is above zero.
        /// </summary>
        private int m_DisableUndoTrackingRequestCount = 0;
        private int m_PrivateDisableUndoTrackingRequestCount = 0;
        private bool m_InCloningOperation = false;
        private bool m_AutoLayoutSuspended = false;
        private bool m_InUndo = false;
        private bool m_InRedo = false;
        /// <summary>
        /// Set when a top-level transaction begins. When true, that transaction raises no begin or
        /// end notifications.
        /// </summary>
        private bool NoEditTransaction = false;
        /// <summary>
        /// Undo stack depth at which the document counts as clean. Purging sets it to -1, which no
        /// depth can match, so Clean stays false until it is set again.
        /// </summary>
        private int m_CleanAt = 0;

        private CommandManager()
        {
            m_undoStack = new Stack<Command>();
            m_redoStack = new Stack<Command>();
            m_transationStack = new Stack<Command>();
        }

        private void Log(string logStr)
        {
            Console.WriteLine(logStr);
        }

        private bool UndoTrackingEnabled
        {
            get { return m_DisableUndoTrackingRequestCount + m_PrivateDisableUndoTrackingRequestCount <= 0; }
        }
        public bool InCloningOperation
        {
            get { return m_InCloningOperation; }
            internal set { m_InCloningOperation = value; }
        }
        public bool SuspendAutoLayoutAdjust
        {
            get { return m_AutoLayoutSuspended; }
            internal set { m_AutoLayoutSuspended = value; }
        }

        public bool IsCommandManagerUndoing
        {
            get { return m_InUndo; }
        }
        public bool IsCommandManagerRedoing
        {
            get { return m_InRedo; }
        }
        public void DisableUndoTracking()
        {
            m_DisableUndoTrackingRequestCount++;
        }
        /// <summary>
        /// Used by Undo and Redo so that commands run during them are not recorded, without
        /// touching the caller's count.
        /// </summary>
        private void PrivateDisableUndoTracking()
        {
            m_PrivateDisableUndoTrackingRequestCount++;
        }
        /// <summary>
        /// Each call must pair with an earlier DisableUndoTracking; one enable too many throws.
        /// </summary>
        public void EnableUndoTracking()
        {
            m_DisableUndoTrackingRequestCount--;
            if (m_DisableUndoTrackingRequestCount < 0)
                throw new ApplicationException("Negative undo tracking disable request counts, i.e. more EnableRequests then DisableRequests!");
        }
        private void PrivateEnableUndoTracking()
        {
            m_PrivateDisableUndoTrackingRequestCount--;
            if (m_PrivateDisableUndoTrackingRequestCount < 0)
                throw new ApplicationException("Negative private undo tracking disable request counts, i.e. more PrivateEnableRequests then PrivateDisableRequests!");
        }

        static public CommandManager Inst
        {
            get 
            {
                if (s_instance == null)
                    s_instance = new CommandManager();
                return s_instance; 
            }
        }

        #endregion

        #region All Commands

        /// <summary>
        /// This will clear the stacks, call this function when opening a document.
        /// </summary>
        public void Clear()
        {
            // Opening a document while a transaction is open or tracking is off would leave the
            // history half built, so both cases throw.
            CheckForTransationsInProcessIfCheckingNeeded();
            CheckForUndoRedoInProgress();
            m_undoStack.Clear();
            m_redoStack.Clear();
            // An empty history counts as clean.
            m_CleanAt = 0;

            OnStacksChanged();
        }

        #endregion

        #region Clear undo and redo specialized commands

        /// <summary>
        /// This will clear the stacks without checking for transactions or operations in progress and without
        /// resetting the clean mark, this function should only be called from BowTieDocument
        /// </summary>
        public void ClearStacks()
        {
            if (m_bDebug)
            {
                Log("Undo stack contents = " + m_undoStack.Count);
                Log("Redo stack contents = " + m_redoStack.Count);
            }

            // Unlike Clear, this keeps m_CleanAt, so Clean afterwards is true only if the mark was
            // 0.
            m_undoStack.Clear();
            m_redoStack.Clear();

            OnStacksChanged();
        }
        #endregion

        #region Transaction Commands
        /// <summary>
        /// Begins a transaction collecting the following commands into one undo/redo entry.  BeginTransaction is capable
        /// of nesting calls, each call must be matched by a corresponding EndTransaction call.
        /// </summary>
        /// <param name="description">A desription of the work performed</param>
        public void BeginTransaction(string description)
        {
            BeginTransaction(description, false);
        }
        private void BeginTransaction(string description, bool silent)
        {
            // While tracking is off, Begin and End both do nothing. A pair must therefore see the
            // same tracking state, or the transaction stack gets out of step.
            if (UndoTrackingEnabled == false)
                return;

                int cnt = m_transationStack.Count;
                if (cnt == 0)
                {
                    if (m_bDebug) Log(DumpNestLevel()+"Toplevel BeginTransaction for "+ description);
                    if (!silent)
                    {
                        NoEditTransaction = false;
                        OnBeginEdits();
                    }
                    else
                    {
                        NoEditTransaction = true;
                    }
                }
                else
                {
                    if(m_bDebug) Log(DumpNestLevel()+"Nested BeginTransaction for "+ description);
                }
                // Every level gets its own CompositeCommand; on End it is folded into its parent,
                // or into the undo stack at top level.
                CompositeCommand t = new CompositeCommand(description);
                m_transationStack.Push(t);
        }
        public void EndTransaction()
        {
            if (UndoTrackingEnabled == false)
                return;
            {
                int cnt = m_transationStack.Count;
                if (cnt == 0)
                    throw new ApplicationException("Cannot end undo transaction, stack is empty, i.e. no transaction begun!");

                // BeforeTransactionEnded fires while the top-level transaction is still open, so
                // its listeners can still add commands to it.
                if (cnt == 1)
                {
                    if (NoEditTransaction == false) OnEndEdits();
                    // The ending transaction is still on the stack, so one level is taken off to
                    // indent like its Begin.
                    if (m_bDebug) Log(DumpNestLevel(1) + "Toplevel EndTransaction for " + m_transationStack.Peek().Description);
                }
                else
                {
                    if(m_bDebug) Log(DumpNestLevel(1) + "Nested EndTransaction for " + m_transationStack.Peek().Description);
                }
                CompositeCommand t = (CompositeCommand)m_transationStack.Pop();
                // Nested transactions go into the parent; a top-level one goes onto the undo stack
                // and clears redo. An empty one is dropped.
                this.AddCommand(t);
                if (cnt == 1)
                {
                    // TransactionEnded fires only after the finished entry is on the undo stack.
                    if (NoEditTransaction == false) OnAfterEndEdits();
                }
            }
        }
        /// <summary>
        /// DEBUG HELPER
        /// This is called when debug info is requested
        /// </summary>
        private string DumpNestLevel(int deltaNest = 0)
        {
            StringBuilder s = new StringBuilder();
            int cnt = m_transationStack.Count - deltaNest;
            for (int i = 0; i < cnt; i++)
                s.Append(" ");
            return s.ToString();
        }

        /// <summary>
        /// Gets if current transaction (Top of the transation stack) is empty
        /// </summary>
        /// <returns>true means transaction is empty false otherwise</returns>
        public bool IsCurrentTransactionEmpty()
        {
            // Reports empty while tracking is off, since nothing is being recorded. With tracking
            // on and no open transaction it throws.
            if (UndoTrackingEnabled == false)
                return true;
            {
                if (m_transationStack.Count == 0)
                    throw new ApplicationException("Cannot peek into transaction command count, stack is empty, i.e. no transaction begun!");

                CompositeCommand c = (CompositeCommand)m_transationStack.Peek();
                return c.IsEmpty;
            }
        }
        #endregion

        #region Undo/Redo Commands
        /// <summary>
        /// Gets a value indicating whether a undo operation can be performed.
        /// </summary>
        public bool CanUndo
        {
            get { return m_undoStack.Count > 0; }
        }
        /// <summary>
        /// gets the undo description
        /// </summary>
        public string UndoDescription
        {
            get
            {
                if (CanUndo)
                {
                    // Wrapped in brackets for menu text, e.g. "(Move)". With no entry the result
                    // is "".
                    return "(" + m_undoStack.Peek().Description + ")";
                }
                return "";
            }
        }


        /// <summary>
        /// Gets a value indicating whether a redo operation can be performed.
        /// </summary>
        public bool CanRedo
        {
            get { return m_redoStack.Count > 0; }
        }
        public string RedoDescription
        {
            get
            {
                if (CanRedo)
                {
                    return "(" + m_redoStack.Peek().Description + ")";
                }
                return "";
            }
        }
        public bool Clean
        {
            get
            {
                // Example: marked clean at depth 3; one undo gives depth 2 and dirty; a redo back
                // to 3 is clean again.
                return (m_CleanAt == m_undoStack.Count);
            }
            set
            {
                // Only a clean mark can be set; dirtiness comes from the depth moving away from
                // the mark.
                if (value)
                {
                    m_CleanAt = m_undoStack.Count;
                }
                else
                    throw new ApplicationException("Cannot mark dirty!");
            }
        }
        /// <summary>
        /// This will add a new command to be perform undo/redo later, if a transaction is is in progress then the
        /// command m_undoStack will not be affected. Otherwise clear the redo stack.
        /// </summary>
        public void AddCommand(Command c)
        {
            if (UndoTrackingEnabled == false)
            {
                // Commands raised while undoing or redoing are never recorded. With tracking off
                // otherwise, only LayoutChangedCommand gets through.
                if (IsCommandManagerUndoing || IsCommandManagerRedoing)
                {
                    return;
                } else if (!(c is LayoutChangedCommand)) {
                    return;
                }
            }
            // Exact type check: an empty CompositeCommand is discarded, but an empty subclass of
            // it is kept.
            if (c.GetType() == typeof(CompositeCommand) && ((CompositeCommand)c).IsEmpty)
                return;

            // Inside a transaction the undo and redo stacks are left alone and no StacksChanged is
            // raised.
            if (m_transationStack.Count > 0)
            {
                CompositeCommand t = (CompositeCommand)m_transationStack.Peek();
                t.AddCommand(c);
            }
            else
            {
                m_undoStack.Push(c);
                m_redoStack.Clear();      // any new command will cause redo stack to be cleared.
                OnStacksChanged();
            }
        }


        /// <summary>
        /// Shoves the top two command stack entries into one event.  Used to combined multiple edits into one
        /// undo/redo entry.
        /// </summary>
        public void MergeLastTwoCompundTransactions()
        {
            // Fewer than two entries is a quiet no-op, checked before the tracking and redo checks
            // that throw.
            if (m_undoStack.Count < 2)
                return;

            if (UndoTrackingEnabled == false)
                throw new ApplicationException("Cannot merge, command manager is in operation");

            if (m_redoStack.Count > 0)
                throw new ApplicationException("Did not expect stuff on the redo stack, will not continue");

            // ToArray lists a stack from the top down, so s[0] is the newest entry and s[1] the
            // one below it.
            Command[] s = m_undoStack.ToArray();

            CompositeCommand t0 = s[0] as CompositeCommand;
            CompositeCommand t1 = s[1] as CompositeCommand;

            if (t0 == null || t1 == null)
                return;

            // The newest entry leaves the undo stack and becomes the last child of the entry below
            // it.
            m_undoStack.Pop();

            t1.AddCommand(t0);

            OnStacksChanged();
        }
        /// <summary>
        /// This will perform an undo operation.  This will undo all commands in the top most command range structure.
        /// If the command undoes successfully it is moved to the redo stack and true is returned, otherwise
        /// false is returned.
        /// </summary>
        /// <returns>Returns true if un operation was possible false otherwise.</returns>
        public bool Undo()
        {
            // Callers should test CanUndo first; an empty stack throws.
            if (CanUndo == false) throw new ApplicationException("Cannot undo, stack empty.");

            CheckForTransationsInProcessIfCheckingNeeded();
            CheckForUndoRedoInProgress();
            // TransactionBegun and then EndEditsRequest fire before anything is undone, so
            // listeners can finish edits in progress first.
            OnBeginEdits();
            // Blocks recording of the commands the undo itself performs.
            PrivateDisableUndoTracking();

            m_InUndo = true;
            Command c = m_undoStack.Pop();
            Boolean r = c.Undo();
            // A command whose Undo returns false is dropped from both stacks.
            if (r) m_redoStack.Push(c);
            OnStacksChanged();
            if (!NoEditTransaction) { 
                OnEndEdits();
            }
            m_InUndo = false;
            PrivateEnableUndoTracking();

            // Raised after tracking is back on, so commands added by TransactionEnded listeners
            // are recorded.
            OnAfterEndEdits();

            return r;
        }
        public void DumpStackFromUndo()
        {
            if (m_bDebug == false)
                return;
            Log("Before Undo - Undo Stack:");
            DumpStack(m_undoStack, 1);
            Log("");
        }
        public void DumpStackFromRedo()
        {
            if (m_bDebug == false)
                return;
            Log("Before Redo - RedoStack:");
            DumpStack(m_redoStack, 1);
            Log("");
        }
        private void DumpStack(Stack<Command> stk, int level)
        {
            if (m_bDebug == false)
                return;
            Command[] s = stk.ToArray();
            for (int i=0; i<s.Length; i++) {
                Command c = s[i];
                if (c is CompositeCommand)
                {
                    CompositeCommand cc = (CompositeCommand)c;
                    // A composite with a single child logs only that child; its own line appears
                    // only when it holds more than one.
                    if (cc.UndoStack.Count > 1)
                        Log(spaces(level) + c.GetType().Name + " - " + c.Description);
                    if (cc.UndoStack.Count > 0)
                        DumpStack(cc.UndoStack, level + 1);
                } else
                {
                    Log(spaces(level) + c.GetType().Name + " - " + c.Description);
                }
             }
        }
        private string spaces(int level)
        {
            string s = "";
            for (int i = 0; i < level; i++)
                s = s + " ";
            return s;
        }
        /// <summary>
        /// Performs a redo operation. Takes top commannd from top of redo stack and redoes it, if successfull then the command is moved to
        /// the undo stack and all related Redo events are thrown.  If the command fails false is returned.
        /// </summary>
        /// <returns>Returns true if un operation was possible false otherwise.</returns>
        public bool Redo()
        {
            // Callers should test CanRedo first; an empty stack throws.
            if (CanRedo == false) throw new ApplicationException("Cannot redo, stack empty.");

            CheckForTransationsInProcessIfCheckingNeeded();
            CheckForUndoRedoInProgress();
            OnBeginEdits();
            PrivateDisableUndoTracking();

            m_InRedo = true;
            Command c = m_redoStack.Pop();
            Boolean r = c.Redo();
            if (r) m_undoStack.Push(c);
            OnStacksChanged();
            // Raised before the redo flag clears, so BeforeTransactionEnded listeners still see
            // IsCommandManagerRedoing as true.
            if (!NoEditTransaction) OnEndEdits();
            m_InRedo = false;
            PrivateEnableUndoTracking();

            OnAfterEndEdits();

            return r;
        }
        /// <summary>
        /// This function will purge (Removed from the stack and ignore) all commands in the stack the are of type t. E.G.
        /// the the stack contains the command objects {a1, b1, a2, b2, b3}
        /// purging the type (a1.GetType()) would result in the stack containing {b1, b2, b3}
        /// it will check the undo stack including the nested command ranges and clear the redo stack.
        /// </summary>
        /// <param name="t">t must be assignable from Command.  The command t should not be a command range.</param>
        public void PurgeCommands(Type t)
        {
            purgeCommands(null, t);
        }
        /// <summary>
        /// r is null only for the outer call on the undo stack; recursive calls work on a
        /// composite's own stack.
        /// </summary>
        private void purgeCommands(CompositeCommand r, Type t)
        {
            Stack<Command> stack = null;
            if (r == null)
            {
                CheckForTransationsInProcessIfCheckingNeeded();
                CheckForUndoRedoInProgress();
                stack = m_undoStack;
            }
            else
            {
                stack = r.UndoStack;
            }
            // Popping into temp reverses the order and popping back restores it, so the kept
            // entries stay in their original order.
            Stack<Command> temp = new Stack<Command>();
            while (stack.Count > 0)
            {
                Command c = stack.Pop();
                // When the purged type is CompositeCommand itself, composites are not searched but
                // matched like any other type.
                if (c is CompositeCommand && t != typeof(CompositeCommand))
                {
                    CompositeCommand cc = (CompositeCommand)c;
                    purgeCommands(cc, t);
                    temp.Push(cc);
                }
                else if (!t.IsAssignableFrom(c.GetType()))
                {
                    temp.Push(c);
                }
                else
                {
                    if (m_bDebug) Log("Dropping command '" + c.Description +"'");
                }
            }
            while (temp.Count > 0)
                stack.Push(temp.Pop());

            // Only the outer call clears redo and resets the clean mark. Redo entries could depend
            // on purged commands, and the shortened history no longer matches the saved state.
            if (r == null)
            {
                m_redoStack.Clear();
                OnStacksChanged();
                m_CleanAt = -1;
            }
        }


        #endregion

        #region Helpers

        /// <summary>
        /// Private function to check if a transaction is in progress
        /// </summary>
        private void CheckForTransationsInProcessIfCheckingNeeded()
        {
                if (m_transationStack.Count > 0)
                    throw new ApplicationException("Cannot clear undo/redo stacks: transaction in progress!");
        }
        /// <summary>
        /// Private function to check if undo tracking is disabled, i.e. an operation is in progress
        /// </summary>
        private void CheckForUndoRedoInProgress()
        {
                if(UndoTrackingEnabled == false)
                    throw new ApplicationException("Cannot clear undo/redo stacks: operation in progress!");
        }
        #endregion

        #region StacksChanged Handling

        public class StacksChangedEventArgs : System.EventArgs
        {
            public bool CanUndo = false;
            public bool CanRedo = false;
            public StacksChangedEventArgs()
            {
            }
        }        

        public delegate void StacksChangedEventHandler(object sender, StacksChangedEventArgs e);

        public event StacksChangedEventHandler StacksChanged;

        public void OnStacksChanged(object sender, StacksChangedEventArgs e) {
            if (StacksChanged != null)
                StacksChanged(sender, e);
        }

        public void OnStacksChanged() {
            // A snapshot of both flags at the moment of the change.
            StacksChangedEventArgs e = new StacksChangedEventArgs();
            e.CanUndo = CanUndo;
            e.CanRedo = CanRedo;
            OnStacksChanged(this, e);
        }

        #endregion

        #region TransactionBegun handling
        public event System.EventHandler TransactionBegun;
        private void OnBeginEdits(object sender, System.EventArgs e)  {
            // IsInTransaction stays true until OnAfterEndEdits, so it covers undo and redo as well
            // as transactions with notifications.
            IsInTransaction = true;
            if (TransactionBegun != null)
                TransactionBegun(sender, e);
            // Every begin is followed at once by EndEditsRequest.
            OnEndEditsRequest();
        }

        public bool IsInTransaction { get; private set; } = false;

        private void OnBeginEdits()  {
            OnBeginEdits(this, new System.EventArgs());
        }
        #endregion
        #region TransactionEnded handling
        public event System.EventHandler TransactionEnded;
        private void OnAfterEndEdits(object sender, System.EventArgs e) {
            IsInTransaction = false;
            if (TransactionEnded != null)
                TransactionEnded(sender, e);
        }

        private void OnAfterEndEdits() {
            OnAfterEndEdits(this, new System.EventArgs());
        }
        #endregion
        #region BeforeTransactionEnded handling
        public event System.EventHandler BeforeTransactionEnded;
        private void OnEndEdits(object sender, System.EventArgs e) {
            if (BeforeTransactionEnded != null)
                BeforeTransactionEnded(sender, e);
        }

        private void OnEndEdits()
        {
            OnEndEdits(this, new System.EventArgs());
        }
        #endregion
        #region EndEditsRequest handling
        public event System.EventHandler EndEditsRequest;
        private void OnEndEditsRequest(object sender, System.EventArgs e) {
            if (EndEditsRequest != null)
                EndEditsRequest(sender, e);
        }

        public void OnEndEditsRequest() {
            OnEndEditsRequest(this, new System.EventArgs());
        }
        #endregion
    }
}
