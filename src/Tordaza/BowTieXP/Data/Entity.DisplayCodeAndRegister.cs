using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    public abstract partial class Entity
    {
        /// <summary>
        /// The display code of a risk assessment code, from the risk matrix the property belongs
        /// to (RiskAssessment1..8 use RiskMatrix1..8); the code itself when no matrix fits.
        /// </summary>
        internal static string GetRiskAssessmentDisplayCode(BowTieCaseFile caseFile, string propertyName, string code)
        {
            RiskMatrixData matrix = null;
            switch (propertyName[propertyName.Length - 1])
            {
                case '1': matrix = caseFile.RiskMatrix1; break;
                case '2': matrix = caseFile.RiskMatrix2; break;
                case '3': matrix = caseFile.RiskMatrix3; break;
                case '4': matrix = caseFile.RiskMatrix4; break;
                case '5': matrix = caseFile.RiskMatrix5; break;
                case '6': matrix = caseFile.RiskMatrix6; break;
                case '7': matrix = caseFile.RiskMatrix7; break;
                case '8': matrix = caseFile.RiskMatrix8; break;
            }
            return matrix == null ? code : matrix.GetAssessmentDisplayCode(code);
        }

        /// <summary>
        /// The register of the entity's type in its case file: each register key with the
        /// entities filed under it (result) and the keys in the order met (registerGroup).
        /// </summary>
        internal static void GetRegister(Entity entity, List<string> registerGroup, Dictionary<string, List<Entity>> result)
        {
            BowTieCaseFile caseFile = entity.OwningBowTieCaseFile;
            if (caseFile == null) return;
            foreach (Entity member in caseFile.GetAllEntitiesForLinking(entity.GetType()))
            {
                if (member.GetType() != entity.GetType() || member.IsNullValue) continue;
                string key = GetGroupRegisterKey(member);
                if (string.IsNullOrEmpty(key)) continue;
                List<Entity> members;
                if (!result.TryGetValue(key, out members))
                {
                    members = new List<Entity>();
                    result.Add(key, members);
                    registerGroup.Add(key);
                }
                members.Add(member);
            }
        }
    }
}
