// The two program namespaces use each other's types throughout.
global using ActionEnumeration;
global using BowTieReports;
global using StringTable = ActionEnumeration.StringTable;
global using static Tordaza.Windows.Forms.DpiControlExtensions;
