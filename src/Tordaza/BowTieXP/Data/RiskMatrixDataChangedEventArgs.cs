/*
 * Event data carrying the RiskMatrixData instance that changed; the reference is set at
 * construction and exposed read-only.
 */
using System;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    public class RiskMatrixDataChangedEventArgs : System.EventArgs
    {
        private RiskMatrixData riskMatrixData = null;

        public RiskMatrixDataChangedEventArgs(RiskMatrixData riskMatrixData)
        {
            this.riskMatrixData = riskMatrixData;
        }

        public RiskMatrixData RiskMatrixData { get => riskMatrixData; }
    }
}
