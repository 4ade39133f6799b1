/*
 * Keeps, for each entity type, a saved list of the properties a view groups by, and turns that
 * list to and from XML. Store reduces chosen group-by parameters to property names plus, for date
 * groupings, the date option, and files them under a key built from the generic type's name.
 * Retrieve matches those saved entries against freshly built candidates and hands back clones of
 * the matches. GetPossibleGroupByParms builds the candidates from a case file, and the nested
 * XmlHelper does every XML read and write. The register dictionary is the only shared state.
 */
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Tordaza.BowTieXP.Data
{
    public class GroupByConfig
    {
        /// <summary>
        /// Maps a config key to its ordered list of saved entries; Retrieve keeps this order. Store
        /// never leaves an empty list here, but Load can add one when an Entry has an empty list.
        /// </summary>
        Dictionary<string, List<GroupByItemConfig>> _register = new Dictionary<string, List<GroupByItemConfig>>();


        /// <summary>
        /// Written out by append as the Version element.
        /// </summary>
        Version _version = new Version("1.0");

        public GroupByConfig()
        {

        }

        /// <summary>
        /// An empty register yields an empty string, which TryLoadFromXml accepts as an empty
        /// configuration. Otherwise the shape is xml &gt; GroupByRegister &gt; Version, then one
        /// Entry per key holding Key and a list of gb elements.
        /// </summary>
        public string ToXml()
        {
            if (!_register.Any()) return "";

            XmlDocument doc = new XmlDocument();
            var root = doc.CreateElement("xml");
            doc.AppendChild(root);
            append(root);
            return doc.OuterXml;
        }

        /// <summary>
        /// result is always set to a new config, and null or empty input counts as success. Any
        /// exception, including a missing element in GetChildElement, returns false, and result
        /// then keeps whatever entries Load added before the failure.
        /// </summary>
        public static bool TryLoadFromXml(string xml, out GroupByConfig result)
        {
            result = new GroupByConfig();

            if (string.IsNullOrEmpty(xml)) return true;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                result.Load(doc.DocumentElement);

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Entries are written in the dictionary's enumeration order, and each item writes itself
        /// into its own gb element.
        /// </summary>
        private void append(XmlElement root)
        {
            var gbregister = XmlHelper.AppendChildElement(root, "GroupByRegister");
            XmlHelper.SetChildText(gbregister, "Version", _version.ToString());
            foreach (var key in _register.Keys)
            {
                var ent = XmlHelper.AppendChildElement(gbregister, "Entry");
                XmlHelper.SetChildText(ent, "Key", key);

                var groupbyconfigs = _register[key];
                var list = XmlHelper.AppendChildElement(ent, "list");
                foreach (var item in groupbyconfigs)
                {
                    var gb = XmlHelper.AppendChildElement(list, "gb");
                    item.WriteXml(gb);
                }
            }
        }


        /// <summary>
        /// Reads only the first GroupByRegister child of the root. A missing Version, Key or list
        /// element throws. When two Entry elements share a key, the later one replaces the earlier.
        /// </summary>
        private void Load(XmlElement root)
        {
            var groupbyregs = XmlHelper.GetChildElement(root, "GroupByRegister");
            var version = XmlHelper.GetChildText(groupbyregs, "Version");

            var entries = XmlHelper.GetChildElements(groupbyregs, "Entry").ToArray();
            foreach (var entry in entries)
            {
                var key = XmlHelper.GetChildText(entry, "Key");
                var list = XmlHelper.GetChildElement(entry, "list");
                var l = new List<GroupByItemConfig>();
                foreach (var gb in XmlHelper.GetChildElements(list, "gb"))
                {
                    var gbc = new GroupByItemConfig();
                    gbc.ReadXml(gb);
                    l.Add(gbc);
                }

                _register[key] = l;
            }
        }


        /// <summary>
        /// Example: typeof(Hazard) with no suffix gives "GROUPBY_PARMS_HAZARD", and with suffix
        /// "main" gives "GROUPBY_PARMS_HAZARD_MAIN". Only the short type name is used, so
        /// same-named types in different namespaces share a key.
        /// </summary>
        public static string GetConfigKeyForType(Type t, string sfx = "")
        {
            var sfx2 = "";
            if (!string.IsNullOrEmpty(sfx))
                sfx2 = "_" + sfx.ToUpper();

            return "GROUPBY_PARMS_" + t.Name.ToUpper() + sfx2;
        }

        /// <summary>
        /// Uses the same suffix-free key that Store writes under.
        /// </summary>
        public IGroupByParms<T>[] Retrieve<T>(IEnumerable<IGroupByParms<T>> possibleItems)
        {
            var key = GetConfigKeyForType(typeof(T));
            return Retrieve<T>(key, possibleItems);
        }

        /// <summary>
        /// Returns null both when the key is absent and when no saved entry finds a match, never an
        /// empty array. Each saved entry takes the first candidate with the same PropertyName.
        /// Saved entries with no match are dropped, so the result can be shorter than what was
        /// stored. The result holds the output of Clone on each match, not the candidate itself.
        /// </summary>
        public IGroupByParms<T>[] Retrieve<T>(string key, IEnumerable<IGroupByParms<T>> possibleItems)
        {
            if (!_register.TryGetValue(key, out var ret)) return null;


            List<IGroupByParms<T>> rett = new List<IGroupByParms<T>>();

            var count = ret.Count;
            for (int i = 0; i < count; i++)
            {
                var stored = ret[i];

                var theProp = stored.PropertyName;

                var found = possibleItems.Where(x => x.PropertyName == theProp).FirstOrDefault();
                // If the first name match groups dates, it is discarded and the search is redone
                // so that DateOptions also agrees with the saved setting. Example: a saved "Month"
                // picks the Month candidate even when Year comes first. A missing setting, an
                // unparsable value or None drops the entry.
                if (found?.IsGroupingDates ?? false)
                {
                    found = null;
                    if (stored.Settings.TryGetValue("DateOptions", out var p4))
                    {
                        var ok = Enum.TryParse<GroupByDateOptions>(p4, out var dateoption);
                        if (ok)
                        {
                            if (dateoption != GroupByDateOptions.None)
                                found = possibleItems.Where(x => x.PropertyName == theProp && x.DateOptions == dateoption).FirstOrDefault();
                        }
                    }
                }

                if (found != null)
                {
                    var cloned = (IGroupByParms<T>)found.Clone();
                    rett.Add(cloned);
                }
            }

            if (!rett.Any()) return null;

            return rett.ToArray();
        }

        /// <summary>
        /// Only property names and the date option are kept. A null or empty array removes the key,
        /// after which Retrieve returns null.
        /// </summary>
        public void Store<T>(IGroupByParms<T>[] parms)
        {
            var key = GetConfigKeyForType(typeof(T));
            var lst = new List<GroupByItemConfig>();
            if (parms != null)
            {
                foreach (var parm in parms)
                {
                    var p = parm.PropertyName;
                    var gpc = new GroupByItemConfig()
                    {
                        PropertyName = p,
                    };

                    // The enum name is stored, which Enum.TryParse in Retrieve reads back.
                    if (parm.IsGroupingDates)
                        gpc.Settings["DateOptions"] = parm.DateOptions.ToString();


                    lst.Add(gpc);
                }
            }

            if (!lst.Any())
                _register.Remove(key);
            else
            {
                _register[key] = lst;
            }
        }

        /// <summary>
        /// Null and empty arrays are not equivalent to each other. Comparison is by position, so
        /// the same items in a different order give false.
        /// </summary>
        public static bool IsEquivalent(IGroupByParms[] a, IGroupByParms[] b)
        {
            if (a == null && b == null) return true;
            if (a != null && b == null) return false;
            if (a == null && b != null) return false;

            if (a.Length == 0 && b.Length == 0) return true;

            var ret = false;
            if (a.Length == b.Length)
            {
                ret = true;
                for (int i = 0; i < a.Length; i++)
                {
                    if (!a[i].IsEquivalent(b[i]))
                    {
                        ret = false;
                        break;
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// Standard candidates come first, then type-specific extras. The type test is exact, so a
        /// subclass of Hazard gets no Hazard extras. Each cast holds because T is that very type
        /// inside its branch.
        /// </summary>
        public static IGroupByParms<T>[] GetPossibleGroupByParms<T>(BowTieCaseFile btf)
         where T : Entity
        {

            List<IGroupByParms<T>> ret = new List<IGroupByParms<T>>();
            ret.AddRange(GetStandardParms<T>(btf));

            if (typeof(T) == typeof(BowTieGroup))
            {
                foreach (var item in GetBowTieGroupParms(btf))
                    ret.Add((IGroupByParms<T>)item);
            }

            if (typeof(T) == typeof(Tordaza.BowTieXP.Data.Incidents.Incident))
            {
                foreach (var item in GetIncidentParms(btf))
                    ret.Add((IGroupByParms<T>)item);
            }

            if (typeof(T) == typeof(Hazard))
            {
                foreach (var item in GetHazardParms(btf))
                    ret.Add((IGroupByParms<T>)item);
            }


            return ret.ToArray();
        }

        /// <summary>
        /// Builds candidates from two sources. The first is editable properties whose type derives
        /// from Entity, grouped by the property value read as an Entity and labelled from the type
        /// description, or with an empty label when there is none. The second is each user data
        /// definition, keyed by KeyName and labelled by DisplayName.
        /// </summary>
        private static IGroupByParms<T>[] GetStandardParms<T>(BowTieCaseFile btf) where T : Entity
        {
            var t0 = typeof(T);
            var td = btf.GetTypeDescriptionObject(t0);

            var ret = new List<IGroupByParms<T>>();

            var editableProperties = Entity.GetEditableEntityPropertyInfosForType(t0);

            // IsSubclassOf is false for Entity itself, so a property typed exactly as Entity is
            // not offered.
            foreach (var prop in editableProperties.Where(x => x.PropertyType.IsSubclassOf(typeof(Entity))))
            {
                if (!td.TryGetPropertyDescription(prop.PropertyName, out var baddesc))
                {
                    baddesc = "";
                }

                GroupByParms<T, Entity> gb = new GroupByParms<T, Entity>(prop.PropertyName, x => x.GetProperty(prop.PropertyName) as Entity, baddesc);
                ret.Add(gb);
            }

            foreach (var item in btf.GetUserDataDefinitions(t0))
            {
                var desc = item.DisplayName;

                GroupByParms<T, string> gb = new GroupByParms<T, string>(item.KeyName, x => x.UserData[item.KeyName], desc);
                ret.Add(gb);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Returns three candidates that share one key and value selector and differ only in
        /// option: Year, Quarter, then Month. The label is the optional prefix, a space, then the
        /// localized option name. The throwing branch is reached only for other options, which g is
        /// never given here.
        /// </summary>
        private static IGroupByParms<T>[] GetDateTimeOffsetParms<T, TValue>(string key, Func<T, TValue> f, string pfx = "")
        {
            Func<GroupByDateOptions, GroupByParms<T, TValue>> g = (option) =>
            {

                var desc = "";
                if (!string.IsNullOrEmpty(pfx))
                    desc = pfx + " ";

                switch (option)
                {
                    case GroupByDateOptions.Year:
                        desc += LocalizedStrings.GroupBy_Year;
                        break;
                    case GroupByDateOptions.Quarter:
                        desc += LocalizedStrings.GroupBy_Quarter;
                        break;
                    case GroupByDateOptions.Month:
                        desc += LocalizedStrings.GroupBy_Month;
                        break;
                    default:
                        throw new ArgumentException("unknown date grouping mode");
                }

                var gb2 = new GroupByParms<T, TValue>(key, f, desc, option);

                return gb2;
            };

            return new IGroupByParms<T>[]
            {
                g(GroupByDateOptions.Year),
                g(GroupByDateOptions.Quarter),
                g(GroupByDateOptions.Month)
            };
        }




        /// <summary>
        /// Adds the Year, Quarter and Month candidates for DateAndTime with no label prefix, plus
        /// grouping by the type of the incident's org unit.
        /// </summary>
        private static IGroupByParms<Incidents.Incident>[] GetIncidentParms(BowTieCaseFile btf)
        {
            var ret = new List<IGroupByParms<Incidents.Incident>>();

            var t0 = typeof(Incidents.Incident);
            var td = btf.GetTypeDescriptionObject(t0);

            ret.AddRange(GetDateTimeOffsetParms<Incidents.Incident, DateTimeOffset>("DateAndTime", x => x.DateAndTime));

            ret.Add(new GroupByParms<Incidents.Incident, OrgUnitType>("Type", x => x.OrgUnit.Type, btf.ToTerm("#OrgUnit@s# #OrgUnit@p:Type#")));



            return ret.ToArray();
        }


        /// <summary>
        /// Adds three candidates over the group's org units: the units themselves, their types and
        /// their plot plans, each collected as a list.
        /// </summary>
        private static IGroupByParms<BowTieGroup>[] GetBowTieGroupParms(BowTieCaseFile btf)
        {


            List<IGroupByParms<BowTieGroup>> l = new List<IGroupByParms<BowTieGroup>>();
            l.Add(new GroupByParms<BowTieGroup, IList<OrgUnit>>("OrgUnits", x => x.OrgUnits, btf.ToTerm("#OrgUnit@s#")));

            l.Add(new GroupByParms<BowTieGroup, List<OrgUnitType>>("Type", x => x.OrgUnits.Select(y => y.Type).ToList(), btf.ToTerm("#OrgUnit@s# #OrgUnit@p:Type#")));

            l.Add(new GroupByParms<BowTieGroup, List<PlotPlan>>("PlotPlan", x => x.OrgUnits.Select(y => y.PlotPlan).ToList(), btf.ToTerm("#OrgUnit@s# #OrgUnit@p:PlotPlan#")));

            var ret = l;

            return ret.ToArray();
        }

        /// <summary>
        /// Adds seven candidates: Year, Quarter and Month for SignOffDate and for InfoBoxRevDate,
        /// each prefixed with that property's description, plus the SignOffBuildComplete flag.
        /// </summary>
        private static IGroupByParms<Hazard>[] GetHazardParms(BowTieCaseFile btf)
        {
            var ret = new List<IGroupByParms<Hazard>>();
            var baddesc = btf.GetPropertyDescription(typeof(Hazard), nameof(Hazard.SignOffDate));
            ret.AddRange(GetDateTimeOffsetParms<Hazard, DateTime>(nameof(Hazard.SignOffDate), x => x.SignOffDate, baddesc));

            baddesc = btf.GetPropertyDescription(typeof(Hazard), nameof(Hazard.InfoBoxRevDate));
            ret.AddRange(GetDateTimeOffsetParms<Hazard, DateTime>(nameof(Hazard.InfoBoxRevDate), x => x.InfoBoxRevDate, baddesc));

            baddesc = btf.GetPropertyDescription(typeof(Hazard), nameof(Hazard.SignOffBuildComplete));
            ret.Add(new GroupByParms<Hazard, bool>(nameof(Hazard.SignOffBuildComplete), x => x.SignOffBuildComplete, baddesc));

            return ret.ToArray();
        }


        /// <summary>
        /// Holds the saved form of one parameter: a property name plus string settings. Store only
        /// ever writes "DateOptions".
        /// </summary>
        private class GroupByItemConfig
        {
            private string _property;
            private Dictionary<string, string> _settings = new Dictionary<string, string>();

            public string PropertyName
            {
                get => _property;
                set => _property = value;
            }

            public Dictionary<string, string> Settings => _settings;

            /// <summary>
            /// Writes PropertyName, then one Setting element with key and val children for each
            /// entry.
            /// </summary>
            public void WriteXml(XmlElement xml)
            {
                XmlHelper.SetChildText(xml, "PropertyName", PropertyName);
                foreach (var setting in Settings)
                {
                    var settingElement = XmlHelper.AppendChildElement(xml, "Setting");
                    XmlHelper.SetChildText(settingElement, "key", setting.Key);
                    XmlHelper.SetChildText(settingElement, "val", setting.Value);
                }
            }

            /// <summary>
            /// A missing PropertyName throws. Repeated setting keys keep the last value.
            /// </summary>
            public void ReadXml(XmlElement xml)
            {
                PropertyName = XmlHelper.GetChildText(xml, "PropertyName");
                var settingElements = XmlHelper.GetChildElements(xml, "Setting").ToArray();
                foreach (var settingElement in settingElements)
                {
                    var key = XmlHelper.GetChildText(settingElement, "key");
                    var val = XmlHelper.GetChildText(settingElement, "val");
                    Settings[key] = val;
                }
            }
        }


        /// <summary>
        /// Matches only direct children, by exact element name.
        /// </summary>
        private class XmlHelper
        {
            public static void SetChildText(XmlElement elem, string tagname, string dat)
            {
                // Always appends a new child, so repeating a tag creates a second element, and
                // GetChildText reads only the first.
                var child = AppendChildElement(elem, tagname);
                child.InnerText = dat;
            }

            public static XmlElement AppendChildElement(XmlElement elem, string tagname)
            {
                // Creates the child through the parent's OwnerDocument so it belongs to the same
                // document.
                var child = elem.OwnerDocument.CreateElement(tagname);
                elem.AppendChild(child);
                return child;
            }

            public static string GetChildText(XmlElement elem, string tagname)
            {
                var child = GetChildElement(elem, tagname);
                return child.InnerText;
            }

            public static IEnumerable<XmlElement> GetChildElements(XmlElement elem, string tagname)
            {
                // Text, comment and other non-element nodes are skipped. The sequence is lazy,
                // which is why Load copies it with ToArray before looping.
                foreach (var node in elem.ChildNodes)
                {
                    var el = node as XmlElement;
                    if (el == null) continue;
                    var tname = el.Name;
                    if (tname != tagname) continue;

                    yield return el;
                }

                yield break;
            }

            public static XmlElement GetChildElement(XmlElement elem, string tagname)
            {
                // First throws InvalidOperationException when no child matches, and TryLoadFromXml
                // turns that into a false result.
                return GetChildElements(elem, tagname).First();
            }
        }

    }
}
