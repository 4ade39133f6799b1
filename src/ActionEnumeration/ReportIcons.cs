namespace ActionEnumeration
{
    /// <summary>
    /// The image a report is listed with in the report chooser. LicenseRequired marks a report
    /// the case file is not licensed for; None is no image.
    /// </summary>
    public enum ReportIcons
    {
        None,
        ExcelReport,
        LicenseRequired,
        LopaReport,
        XpIcon16,
        table,
        ReportActivities16,
        ListReport,
        HazardRegister,
        BowTieLogo,
        table_export,
        Report,
        ReportIcon,
        Reportxl,
        ExcelIcon,
        Sheet,
        SpreadsheetReport,
        ControlSheet,
        ControlRegister,
        Icon_Register,
        QuestionnaireReport,
        TimelineIcon,
        TimelineEventsIcon,
        RcaFailureStateIcon,
        rptIncidentReport,
        ScrapBookIcon,
        AuditReport,
        ActivityListIcon,
        ActivitiesLinkedToControls,
        ActionsInContext,
        DocumentLinks,
        ECosSystemII,
        icon_flatbowtiecontrolsregister,
        bomb,
        BowTie_Icon_16,
    }
}
