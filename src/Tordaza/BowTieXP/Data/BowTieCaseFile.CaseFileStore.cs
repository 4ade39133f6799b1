using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The parts of saving and opening that follow the containers (the sections at the end of
    /// the file), the recalculations after opening, and the highest risk assessments of a set of
    /// consequences.
    /// </summary>
    public partial class BowTieCaseFile
    {
        #region Sections at the end of the file

        // This build keeps no local (CLocal), case state, recoverable-file or cached control
        // effectiveness data with the case file: each section is written empty, and read by
        // skipping it, so files whose sections hold data still open.

        private void WriteCLocal(BowTieXmlWriter writer)
        {
            writer.BeginElement("CLocal");
            writer.EndElement();
        }

        private void WriteCaseState(BowTieXmlWriter writer)
        {
            writer.BeginElement("CaseState");
            writer.EndElement();
        }

        private void WriteRecoverableFile(BowTieXmlWriter writer)
        {
            writer.BeginElement("RecoverableFile");
            writer.EndElement();
        }

        private void WriteCachedControlEffectiveness(BowTieXmlWriter writer)
        {
            writer.BeginElement("CachedControlEffectiveness");
            writer.EndElement();
        }

        private void WriteSnapshotData(BowTieXmlWriter writer)
        {
            writer.BeginElement("SnapshotData");
            writer.EndElement();
        }

        /// <summary>
        /// Reads what WriteToXml writes after the audits.
        /// </summary>
        private void ReadCaseFileTail(XmlCaseReader reader)
        {
            // The file's profiles replace the defaults of a new case file.
            diagramDisplayOptionsProfiles.Clear();
            DiagramDisplayOptionsProfile.ReadDisplayOptionsProfilesFromXml(reader, diagramDisplayOptionsProfiles);

            reader.SkipElement("CLocal");
            reader.SkipElement("CaseState");
            reader.SkipElement("RecoverableFile");
            reader.SkipElement("CachedControlEffectiveness");

            ServerCheckOutSpec = reader.ReadStringElement("ServerCheckOutSpec");
            Server = reader.ReadStringElement("Server");
            CustomizedServerPermissions = reader.ReadStringElement("CustomizedServerPermissions");
            serverMandatedPluginIds = reader.ReadStringElement("ServerMandatedPluginIds");
            SavedWithOfflineChanges = reader.ReadBoolElement("SavedWithOfflineChanges");

            lopaConfig.ReadFromXML(reader);

            reader.SkipElement("SnapshotData");
        }

        #endregion

        #region Recalculation after opening

        /// <summary>
        /// Works out the online status of every system, bottom-up.
        /// </summary>
        public void CalculateOnlineStatus()
        {
            foreach (BowTieSystemGroup group in SystemGroupContainer.SystemGroups)
                foreach (BowTieSystem system in group.Systems)
                    system.CalculateOnlineStatus();
        }

        /// <summary>
        /// Recalculates the LOPA results of every hazard.
        /// </summary>
        public void RecalculateLopa()
        {
            foreach (Hazard hazard in BowTieGroupContainer.AllRecursiveHazards)
                hazard.RecalculateLopa();
        }

        #endregion

        #region Highest risk assessments

        private RiskMatrixData GetRiskMatrix(int index)
        {
            switch (index)
            {
                case 0: return RiskMatrix1;
                case 1: return RiskMatrix2;
                case 2: return RiskMatrix3;
                case 3: return RiskMatrix4;
                case 4: return RiskMatrix5;
                case 5: return RiskMatrix6;
                case 6: return RiskMatrix7;
                default: return RiskMatrix8;
            }
        }

        /// <summary>
        /// Compares cell (x, y) of risk matrix row + 1 with the candidate cell (xCand, yCand):
        /// -1 when the candidate is the more severe (its category has the higher severity index),
        /// 1 when it is the less severe, 0 when equal. A cell with no category (or -1
        /// coordinates) ranks below every cell that has one.
        /// </summary>
        internal int RiskAssessmentClassComparer(int row, int x, int y, int xCand, int yCand)
        {
            RiskMatrixData matrix = GetRiskMatrix(row);
            int severity = GetSeverity(matrix, x, y);
            int severityCand = GetSeverity(matrix, xCand, yCand);
            if (severity < severityCand)
                return -1;
            if (severity > severityCand)
                return 1;
            return 0;
        }

        private static int GetSeverity(RiskMatrixData matrix, int x, int y)
        {
            RiskMatrixCategory category = matrix.GetRiskMatrixCategory(RiskMatrixData.GetStringFromCoords(x, y));
            return category == null ? -1 : category.SeverityIndex;
        }

        /// <summary>
        /// Per risk matrix (row i for matrix i + 1), the most severe initial and residual
        /// assessment among the given items: [category index, x, y], all -1 where none of them
        /// has a valid assessment on that matrix. Of equally severe cells the first found stays.
        /// </summary>
        internal void GetMaxRiskAssessments(IEnumerable<IHasRiskAssessments> items, out int[,] maxAssessments, out int[,] maxResidualAssessments)
        {
            maxAssessments = new int[8, 3];
            maxResidualAssessments = new int[8, 3];
            for (int i = 0; i < 8; i++)
                for (int j = 0; j < 3; j++)
                {
                    maxAssessments[i, j] = -1;
                    maxResidualAssessments[i, j] = -1;
                }

            foreach (IHasRiskAssessments item in items)
            {
                string[] initial = new string[] { item.RiskAssessment1, item.RiskAssessment2, item.RiskAssessment3, item.RiskAssessment4,
                    item.RiskAssessment5, item.RiskAssessment6, item.RiskAssessment7, item.RiskAssessment8 };
                string[] residual = new string[] { item.ResidualRiskAssessment1, item.ResidualRiskAssessment2, item.ResidualRiskAssessment3, item.ResidualRiskAssessment4,
                    item.ResidualRiskAssessment5, item.ResidualRiskAssessment6, item.ResidualRiskAssessment7, item.ResidualRiskAssessment8 };
                for (int i = 0; i < 8; i++)
                {
                    TakeIfMoreSevere(i, initial[i], maxAssessments);
                    TakeIfMoreSevere(i, residual[i], maxResidualAssessments);
                }
            }
        }

        private void TakeIfMoreSevere(int row, string assessment, int[,] max)
        {
            RiskMatrixData matrix = GetRiskMatrix(row);
            if (!IsValidAssessment(matrix, assessment))
                return;
            int categoryIndex, x, y;
            matrix.TryGetAssessmentCharacteristics(assessment, out categoryIndex, out x, out y);
            if (RiskAssessmentClassComparer(row, max[row, 1], max[row, 2], x, y) == -1)
            {
                max[row, 0] = categoryIndex;
                max[row, 1] = x;
                max[row, 2] = y;
            }
        }

        #endregion
    }
}
