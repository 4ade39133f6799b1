using System;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    /// <summary>
    /// Whether the program checks that case files open with this version, and whether it then
    /// updates the association itself or asks first. The choice is kept in the settings.
    /// </summary>
    internal sealed class FileAssociationChecker
    {
        public enum CheckBehaviour
        {
            CheckAndAsk,
            CheckAndUpdate,
            DontCheck,
        }

        const string BehaviourKey = "FileAssociationCheckBehaviour";

        public static FileAssociationChecker Instance { get; } = new FileAssociationChecker();

        private FileAssociationChecker()
        {
        }

        public CheckBehaviour Behaviour
        {
            get
            {
                CheckBehaviour value;
                return Enum.TryParse(Config.Inst.GetValue(BehaviourKey), out value) ? value : CheckBehaviour.CheckAndAsk;
            }
            set { Config.Inst.SetValue(BehaviourKey, value.ToString()); }
        }
    }
}
