using System;
using System.ComponentModel;
using System.Reflection;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Requests from the editors that the main window carries out: a fill-out report, and the
    /// readable description of an enum value.
    /// </summary>
    internal static partial class EntityActionService
    {
        /// <summary>Entities are to be edited.</summary>
        public static event RequestEditEntitiesEventHandler EntityActionRequested;

        /// <summary>A file dialog is asked for.</summary>
        public static event ConnectionManager.EntitySelectorRequestHandler EntitySelectorRequested;

        /// <summary>A report on fill-outs is asked for.</summary>
        public static event EventHandler<ConnectionManager.ReportRequest> FillOutReportRequested;

        /// <summary>The value's [Description] text, or its name when it has none.</summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
