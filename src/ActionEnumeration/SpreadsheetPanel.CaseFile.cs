/*
 * Keeps a SpreadsheetGear workbook view in step with a BowTie case file. InitializeSpreadsheet
 * builds the workbook set and subscribes to application-wide command manager events, and the
 * CaseFile setter swaps the observed case file, clearing the workbook and moving its event
 * subscriptions. Each case file change event passes licensing filters, then either goes straight
 * to BowTieSheetWriter under the view's lock or, inside a transaction while collecting, is queued
 * with a weight. When the outermost transaction ends, the queue is replayed if its total weight is
 * below 15 and the sheet is rebuilt otherwise; handling slower than 150 ms raises a values-changed
 * notification.
 */
using System;
using System.CodeDom;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

using SpreadsheetGear.Windows;
using SpreadsheetGear.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration{
    public sealed partial class SpreadsheetPanel : System.Windows.Forms.UserControl, System.IDisposable, Tordaza.BowTieXP.Data.UI.IBowTieDockableControl{

        /// <summary>
        /// One-time setup of the workbook view. The workbook set has to exist before
        /// ConfigureWorkbookView runs and before the custom function host is added to
        /// ActiveWorkbookSet, so these steps keep this order.
        /// </summary>
        void InitializeSpreadsheet(){
            Tordaza.BowTieXP.CommandManager.Inst.EndEditsRequest+=new EventHandler(HandleEndEditsRequest);
            // Each workbook set mutation here and below runs between GetLock and ReleaseLock, with
            // the release in finally so that an exception cannot leave the view locked.
            workbookView.GetLock();
            try{ 
                CreateWorkbookSet();
            }finally{
                workbookView.ReleaseLock();
            }
            ConfigureWorkbookView(workbookView);
            workbookView.GetLock();
            try{ 
                workbookView.ActiveWorkbookSet.Add(CustomFunctionHost.Instance);
            }finally{
                workbookView.ReleaseLock();
            }            
            // The sheet command manager is only created outside developer mode, so in developer
            // mode commandManager is not assigned here.
            if(!DeveloperMode)
                commandManager=new SheetCommandManager(
                    workbookView.ActiveWorkbookSet, workbookView);                                
            // The shared writer renders into this view, so every later BowTieSheetWriter.Instance
            // call in this class writes to this workbook.
            BowTieSheetWriter.Instance.WorkbookView=workbookView;                        
            // These two handlers track transaction nesting through activeIndex, which decides
            // whether case file changes are queued or applied at once.
            Tordaza.BowTieXP.CommandManager.Inst.TransactionBegun+=new EventHandler(HandleTransactionBegun);
            Tordaza.BowTieXP.CommandManager.Inst.TransactionEnded+=new EventHandler(HandleTransactionEnded);                                    
            changeNotifier.SheetInserted+=new SheetEventSource.ChangeHandler(HandleSheetInserted); 
            workbookView.Calculate+=new SpreadsheetGear.Windows.Forms.CalculateEventHandler(OnCalculate);
        }
        #region Edit requests
        /// <summary>
        /// Commits any in-cell edit in the workbook view when the command manager asks for pending
        /// edits to end.
        /// </summary>
        void HandleEndEditsRequest(object sender, EventArgs e){
            workbookView.EndEdit();
        }                
        #endregion
        /// <summary>
        /// Setting the same instance again does nothing. Any other assignment detaches from the old
        /// case file, clears the workbook and, for a non-null value, attaches the serialization
        /// handler; entity handlers are attached only while the chart explorer is visible.
        /// </summary>
        public BowTieCaseFile CaseFile{
            get{ return caseFile; }
            set{
                if(caseFile!=value){
                    if(value!=null){
                        if(caseFile!=null){
                            // Removing a delegate that was never added is a no-op in C#, so this
                            // is harmless when entity handlers were not attached because the chart
                            // explorer was hidden.
                            DetachEntityHandlers();
                            DetachSerializationHandler();
                        }                        
                        // The workbook is cleared while caseFile still refers to the old case
                        // file; the new one is stored only afterwards.
                        ResetWorkbook();
                        caseFile=value;
                        escalationToolButton.ToolTipText=caseFile.ToTerm(TermKeys.SpreadSheetControl_AddOrRemoveEscalationFactorM);
                        AttachSerializationHandler();
                        if(ChartExplorerVisible){
                            AttachEntityHandlers();
                            UpdateChartExplorer();
                        }
                    }else{
                        if(caseFile!=null){
                            DetachEntityHandlers();
                            DetachSerializationHandler();
                        }
                        ResetWorkbook();
                        caseFile=null;
                    }
                }
            }
        }
        /// <summary>
        /// Subscribes to every case file event that can alter sheet content. DetachEntityHandlers
        /// must remove exactly this set of handlers, so both lists must change together.
        /// </summary>
        void AttachEntityHandlers(){
            caseFile.EntityInserted+=new EntityInsertedEventHandler(HandleEntityInserted);
            caseFile.EntityDeleted+=new EntityDeletedEventHandler(HandleEntityDeleted);
            caseFile.CollectionReordered+=new CollectionReorderedEventHandler(HandleCollectionReordered);
            caseFile.EntityPropertiesChanged+=new EventHandler(HandleEntityChanged);
            caseFile.UserDataKeyRegistered+=new UserDataKeysModifiedEventHandler(HandleUserDataKeysModified);
            caseFile.UserDataKeyUnregistered+=new UserDataKeysModifiedEventHandler(HandleUserDataKeysChanged);
            caseFile.UserDataKeysReordered+=new UserDataKeysReorderedEventHandler(HandleUserDataKeysReordered);
        }
        /// <summary>
        /// Kept apart from the entity handlers because serialization requests are handled whether
        /// or not the chart explorer is visible.
        /// </summary>
        void AttachSerializationHandler(){
            caseFile.SpreadsheetSerializationRequest+=new EventHandler(HandleSpreadsheetSerializationRequest);    
        }
        void DetachEntityHandlers(){
            caseFile.EntityInserted-=new EntityInsertedEventHandler(HandleEntityInserted);
            caseFile.EntityDeleted-=new EntityDeletedEventHandler(HandleEntityDeleted);
            caseFile.CollectionReordered-=new CollectionReorderedEventHandler(HandleCollectionReordered);
            caseFile.EntityPropertiesChanged-=new EventHandler(HandleEntityChanged);
            caseFile.UserDataKeyRegistered-=new UserDataKeysModifiedEventHandler(HandleUserDataKeysModified);
            caseFile.UserDataKeyUnregistered-=new UserDataKeysModifiedEventHandler(HandleUserDataKeysChanged);
            caseFile.UserDataKeysReordered-=new UserDataKeysReorderedEventHandler(HandleUserDataKeysReordered);
        }
        void DetachSerializationHandler(){
            caseFile.SpreadsheetSerializationRequest-=new EventHandler(HandleSpreadsheetSerializationRequest);  
        }
        /// <summary>
        /// Closes all workbooks and disables the view only when the spreadsheet has been created;
        /// control states are refreshed with null either way.
        /// </summary>
        void ResetWorkbook(){
            if(isSpreadsheetCreated){
                BowTieSheetWriter.Instance.Reset();
                workbookView.GetLock();
                try{ 
                    workbookView.ActiveWorkbookSet.Workbooks.Close();
                }finally{
                    workbookView.ReleaseLock();
                }
                workbookView.Enabled=false;
            }
            // Runs even when no spreadsheet exists, so the controls still reflect the cleared
            // state.
            RefreshControlStates(null);
        }
        /// <summary>
        /// Reading gives false when there is no case file. Writing stores the flag on CaseFile and
        /// rebuilds the whole sheet under the lock, but only when the value actually changes.
        /// </summary>
        public bool AddEscalationFactor{
            get{
                if(CaseFile==null) return false;
                else return CaseFile.AddEscalationFactorsAndControlsToSpreadsheet;
            }
            set{
                if(CaseFile.AddEscalationFactorsAndControlsToSpreadsheet != value){
                    CaseFile.AddEscalationFactorsAndControlsToSpreadsheet = value;
                    workbookView.GetLock();
                    try{ 
                        RebuildSpreadsheet();
                    }finally{
                        workbookView.ReleaseLock();
                    }
                }
            }
        }
        #region Change collection
        /// <summary>
        /// True while the writer is itself changing ranges; the case file handlers below ignore
        /// events raised during that time.
        /// </summary>
        internal bool IsUpdating{
            get{ return BowTieSheetWriter.Instance.IsRangeChanging; }
        }
        internal bool IsSaving{
            get{ return BowTieSheetWriter.Instance.SuppressRowRefresh; }
        }
        /// <summary>
        /// activeIndex counts nested transactions, so any value above zero means at least one is
        /// still open.
        /// </summary>
        bool IsInTransaction{
            get{ return activeIndex>0; }
        }
        /// <summary>
        /// Adds a change to the queue and raises changeCount by its weight, which
        /// ApplyPendingChanges compares with 15. Calling it while not collecting throws
        /// InvalidOperationException.
        /// </summary>
        void QueueChange(PendingChange change){
            if(!isCollecting) throw new InvalidOperationException();
            pendingChanges.Add(change);
            switch(change.Kind){
                case ChangeKind.EntityInserted:
                    // An insertion weighs the new entity plus all of its descendants, because each
                    // of them gets written to the sheet.
                    changeCount+=
                        CountInsertedEntities((EntityInsertedEventArgs)change.Args);
                    break;
                case ChangeKind.EntityDeleted:
                    ++changeCount;
                    break;
                case ChangeKind.CollectionReordered:
                    ++changeCount;
                    break;
                case ChangeKind.EntityChanged:
                    ++changeCount;
                    break;
                case ChangeKind.UserDataKeyRegistered:
                    ++changeCount;
                    break;
                case ChangeKind.UserDataKeyUnregistered:
                    ++changeCount;
                    break;
                case ChangeKind.UserDataKeysReordered:
                    ++changeCount;
                    break;
                // A kind not listed above throws ApplicationException, so a new ChangeKind member
                // needs a case here and in ReplayPendingChanges.
                default:
                    throw new ApplicationException();
            }
        }
        
        /// <summary>
        /// Recursively counts an inserted entity and every entity under its non-linked child
        /// collections. For example, an entity with one child collection of two childless items
        /// gives 1 + 1 + 1 = 3.
        /// </summary>
        int CountInsertedEntities(EntityInsertedEventArgs args){
            if(!isCollecting) throw new InvalidOperationException();
            int value=1;
            // Linked child collections are skipped, so entities that are only linked are not
            // counted again.
            IBowTieList[] children=args.InsertedEntity.GetNonLinkedChildCollections();
            for(int i=0;i<children.Length;++i){
                IBowTieList collection=children[i];
                for(int j=0;j<collection.Count;++j){
                    Entity item=(Entity)collection[j];
                    value+=CountInsertedEntities(new EntityInsertedEventArgs(
                        collection, item, j));
                }
            }
            return value;
        }
        #endregion
        #region Transactions        
        /// <summary>
        /// Background calculation is switched off while a transaction is open, and the nesting
        /// depth is increased.
        /// </summary>
        void HandleTransactionBegun(object sender, EventArgs e){
            workbookView.BackgroundCalculation=false;
            ++activeIndex;            
        }
        /// <summary>
        /// Only the end of the outermost transaction, when activeIndex returns to 0, applies queued
        /// changes and checks the time spent. Background calculation is switched back on at every
        /// end, nested or not.
        /// </summary>
        void HandleTransactionEnded(object sender, EventArgs e){
            --activeIndex;
            workbookView.BackgroundCalculation=true;
            if(activeIndex==0){
                if(isCollecting)
                    ApplyPendingChanges();
                // elapsedTicks holds DateTime ticks of 100 ns, so dividing by 10000 gives
                // milliseconds; 2,000,000 ticks is 200 ms, which is over 150 and raises the
                // notification.
                long milliseconds=elapsedTicks/10000L;
                if(milliseconds>150) RaiseValuesChanged();
                elapsedTicks=0;
            }
        }
        /// <summary>
        /// Does nothing without a case file. Below 15 weighted changes it replays the queue one
        /// change at a time; from 15 on, rebuilding the whole sheet replaces the replay. Either way
        /// the queue and count are cleared afterwards.
        /// </summary>
        void ApplyPendingChanges(){
            if(CaseFile!=null){
                Console.WriteLine("INCREMENTALS: {0}", changeCount);
                // For example, inserting one entity that has 20 descendants weighs 21, so it takes
                // the rebuild branch even though it is a single queued change.
                if(changeCount<15){
                    long time=DateTime.Now.Ticks;
                    Console.Write("INCREMENTAL UPDATE from {0}: ");
                    ReplayPendingChanges();
                    pendingChanges.Clear();
                    changeCount=0;
                    long end=DateTime.Now.Ticks-time;
                    // Ticks divided by 1e7 gives seconds for the console timing output.
                    double s=end/1e7;
                    Console.WriteLine("{0} secs", s.ToString("#.#"));
                }else{
                    long time=DateTime.Now.Ticks;
                    Console.Write("STARTING REDRAWBY {0}: ");
                    workbookView.GetLock();
                    try{ 
                        RebuildSpreadsheet();
                        pendingChanges.Clear();
                        changeCount=0;
                    }finally{
                        workbookView.ReleaseLock();
                    }
                    long end=DateTime.Now.Ticks-time;
                    double s=end/1e7;
                    Console.WriteLine("{0} secs", s.ToString("#.#"));
                }
            }
        }
        /// <summary>
        /// Feeds each queued change back to its handler in the order it was queued. This runs after
        /// activeIndex has returned to 0, so IsInTransaction is false and the handlers apply the
        /// change at once instead of queuing it again.
        /// </summary>
        void ReplayPendingChanges(){
            if(!isCollecting) throw new InvalidOperationException();
            foreach(PendingChange change in pendingChanges){
                switch(change.Kind){
                    case ChangeKind.EntityInserted:
                        HandleEntityInserted(change.Sender,
                            (EntityInsertedEventArgs)change.Args);
                        break;
                    case ChangeKind.EntityDeleted:
                        HandleEntityDeleted(change.Sender,
                            (EntityDeletedEventArgs)change.Args);
                        break;
                    case ChangeKind.CollectionReordered:
                        HandleCollectionReordered(change.Sender,
                            (CollectionReorderedEventArgs)change.Args);
                        break;
                    case ChangeKind.EntityChanged:
                        HandleEntityChanged(change.Sender,
                            (EventArgs)change.Args);
                        break;
                    case ChangeKind.UserDataKeyRegistered:
                        HandleUserDataKeysModified(change.Sender,
                            (UserDataKeysModifiedEventArgs)change.Args);
                        break;
                    case ChangeKind.UserDataKeyUnregistered:
                        HandleUserDataKeysChanged(change.Sender,
                            (UserDataKeysModifiedEventArgs)change.Args);
                        break;
                    case ChangeKind.UserDataKeysReordered:
                        HandleUserDataKeysReordered(change.Sender,
                            (UserDataKeysReorderedEventArgs)change.Args);
                        break;
                    default:
                        throw new ApplicationException();
                }
            }
        }        
        #endregion        
        #region Case file events
        /// <summary>
        /// Ignores insertions made while the writer is changing ranges, and insertions where the
        /// entity or the owner of its collection is not a licensed type. Inside a transaction while
        /// collecting it queues the insertion; otherwise it writes it at once.
        /// </summary>
        void HandleEntityInserted(object sender, EntityInsertedEventArgs e){
            if(IsUpdating){
            }else{
                if(!(e.InsertedEntity.IsLicensedType && e.Collection.Owner.IsLicensedType)) return;
                // Entities that are not yet part of the case file tree are skipped here as well as
                // the licensing checks above.
                if(!e.InsertedEntity.IsPartOfCaseFileTree) return;
                if(IsInTransaction && isCollecting){
                    QueueChange(new PendingChange(
                        ChangeKind.EntityInserted, sender, e));
                }else{
                    long start=DateTime.Now.Ticks;
                    workbookView.GetLock();
                    try{ 
                        BowTieSheetWriter.Instance.HandleEntityInserted(e);
                    }finally{
                        workbookView.ReleaseLock();
                    }
                    // Accumulated time is checked against 150 ms when the outermost transaction
                    // ends; replayed changes add to it as well.
                    elapsedTicks+=DateTime.Now.Ticks-start;
                }
            }
        }
        /// <summary>
        /// Same pattern as the insertion handler, but without the case file tree check on the
        /// deleted entity.
        /// </summary>
        void HandleEntityDeleted(object sender, EntityDeletedEventArgs e){
            if(IsUpdating) return;
            if(!(e.DeletedEntity.IsLicensedType && e.Collection.Owner.IsLicensedType)) return;
            if(IsInTransaction && isCollecting){
                QueueChange(new PendingChange(
                    ChangeKind.EntityDeleted, sender, e));
            }else{
                long start=DateTime.Now.Ticks;
                workbookView.GetLock();
                try{ 
                    BowTieSheetWriter.Instance.HandleEntityDeleted(e);
                }finally{
                    workbookView.ReleaseLock();
                }                
                elapsedTicks+=DateTime.Now.Ticks-start;
            }            
        }
        void HandleCollectionReordered(object sender, CollectionReorderedEventArgs e){
            if(IsUpdating) return;
            // Licensing is decided by the collection's item type through CaseFile rather than by
            // any single entity.
            if(!(CaseFile.IsLicensedType(e.Collection.ItemType)
                && e.Collection.Owner.IsLicensedType)) return;
            if(IsInTransaction && isCollecting){
                QueueChange(new PendingChange(
                    ChangeKind.CollectionReordered, sender, e));
            }else{
                long start=DateTime.Now.Ticks;
                workbookView.GetLock();
                try{ 
                    BowTieSheetWriter.Instance.HandleCollectionReordered(e);
                }finally{
                    workbookView.ReleaseLock();
                }
                elapsedTicks+=DateTime.Now.Ticks-start;
            }           
        }
        /// <summary>
        /// The sender is cast to Entity, so this event must be raised by an Entity, or the cast
        /// throws InvalidCastException.
        /// </summary>
        void HandleEntityChanged(object sender, EventArgs e){
            if(IsUpdating){
            }else{
                Entity entity=(Entity)sender;
                if(!entity.IsLicensedType) return;
                if(IsInTransaction && isCollecting){
                    QueueChange(new PendingChange(
                        ChangeKind.EntityChanged, sender, e));
                }else{
                    long start=DateTime.Now.Ticks;
                    workbookView.GetLock();
                    try{ 
                        BowTieSheetWriter.Instance.HandleEntityChanged(entity);
                    }finally{
                        workbookView.ReleaseLock();
                    }
                    elapsedTicks+=DateTime.Now.Ticks-start;
                }                
            }
        }
        /// <summary>
        /// Handles UserDataKeyRegistered and is queued as that kind; keys for unlicensed types are
        /// ignored.
        /// </summary>
        void HandleUserDataKeysModified(object sender, UserDataKeysModifiedEventArgs e){
            if(IsUpdating){
            }else{                
                if(!CaseFile.IsLicensedType(e.Type)) return;
                if(IsInTransaction && isCollecting){
                    QueueChange(new PendingChange(
                        ChangeKind.UserDataKeyRegistered, sender, e));
                }else{
                    long start=DateTime.Now.Ticks;
                    workbookView.GetLock();
                    try{ 
                        BowTieSheetWriter.Instance.HandleUserDataKeysModified(e);
                    }finally{
                        workbookView.ReleaseLock();
                    }
                    elapsedTicks+=DateTime.Now.Ticks-start;
                }                
            }
        }
        /// <summary>
        /// Subscribed to UserDataKeyUnregistered and queued under that kind, then passed to the
        /// writer's HandleUserDataKeysChanged; keys for unlicensed types are ignored.
        /// </summary>
        void HandleUserDataKeysChanged(object sender, UserDataKeysModifiedEventArgs e){
            if(IsUpdating){
            }else{                
                if(!CaseFile.IsLicensedType(e.Type)) return;
                if(IsInTransaction && isCollecting){
                    QueueChange(new PendingChange(
                        ChangeKind.UserDataKeyUnregistered, sender, e));
                }else{
                    long start=DateTime.Now.Ticks;
                    workbookView.GetLock();
                    try{ 
                        BowTieSheetWriter.Instance.HandleUserDataKeysChanged(e);
                    }finally{
                        workbookView.ReleaseLock();
                    }
                    elapsedTicks+=DateTime.Now.Ticks-start;
                }                
            }
        }
        #endregion
    }
}
