using System.Reflection;
using SpreadsheetGear.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Reads one value of an entity for a sheet column.
    /// </summary>
    internal delegate object EntityHandler(Entity entity);

    /// <summary>
    /// A sheet edit run through the workbook view's command manager: calls the method on the target with the
    /// arguments, under the view's lock.
    /// </summary>
    internal sealed class MethodCommand : SpreadsheetGear.Commands.Command
    {
        private readonly WorkbookView workbookView;
        private readonly MethodInfo method;
        private readonly object target;
        private readonly object[] arguments;

        public MethodCommand(WorkbookView workbookView, MethodInfo method, object target, object[] arguments)
        {
            this.workbookView = workbookView;
            this.method = method;
            this.target = target;
            this.arguments = arguments;
        }

        protected override bool Execute()
        {
            if (method == null) return false;
            object result = method.Invoke(target, arguments);
            return !(result is bool) || (bool)result;
        }
    }
}
