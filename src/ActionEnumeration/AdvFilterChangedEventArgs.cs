/*
 * Carries the details of an advanced-filter change as event data: an optional combine mode and
 * three collections of criteria that were added, removed or changed. The constructor fills each
 * collection with an empty array and leaves the mode null, so a raiser can set only the parts that
 * apply.
 */
namespace ActionEnumeration
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using Tordaza.BowTieXP.Data;
    using static Tordaza.BowTieXP.Data.AdvFilterSettings;

    public sealed class AdvFilterChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Hidden from the debugger so that only the matching public properties appear when
        /// inspecting an instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CriteriumCombineMode? mode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<AdvFilterCriterium> addedCriteria;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<AdvFilterCriterium> removedCriteria;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<AdvFilterCriterium> changedCriteria;

        public AdvFilterChangedEventArgs()
        {
            // Empty arrays let handlers enumerate all three collections without a null check,
            // though each setter still accepts null.
            this.AddedCriteria = new AdvFilterCriterium[0];
            this.RemovedCriteria = new AdvFilterCriterium[0];
            this.ChangedCriteria = new AdvFilterCriterium[0];
        }

        /// <summary>
        /// Null until assigned, since the constructor does not set it.
        /// </summary>
        public CriteriumCombineMode? Mode
        {
            get => this.mode; 
            set => this.mode = value;
        }

        public IEnumerable<AdvFilterCriterium> AddedCriteria
        {
            get => this.addedCriteria; 
            set => this.addedCriteria = value;
        }

        public IEnumerable<AdvFilterCriterium> RemovedCriteria
        {
            get => this.removedCriteria; 
            set => this.removedCriteria = value;
        }

        public IEnumerable<AdvFilterCriterium> ChangedCriteria
        {
            get => this.changedCriteria; 
            set => this.changedCriteria = value;
        }
    }
}
