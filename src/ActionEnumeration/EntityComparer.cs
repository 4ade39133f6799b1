/*
 * Compares an array of same-typed entities and fills three caller-supplied lists with what differs
 * among them: editable property names, user-data keys and linked-collection item types. Each check
 * asks Entity for what all entities share and records whatever the first entity has that the
 * shared set lacks. The lists are cleared first, so they hold only this call's results.
 */
using System.Linq;

namespace ActionEnumeration
{
    internal static class EntityComparer
    {
        internal static void FindDifferences(Tordaza.BowTieXP.Data.Entity[] entities, System.Collections.Generic.List<string> differingProperties, System.Collections.Generic.List<string> differingUserDataKeys, System.Collections.Generic.List<System.Type> differingLinkTypes)
        {
            differingProperties.Clear();
            differingUserDataKeys.Clear();
            differingLinkTypes.Clear();
            // An empty array leaves all three lists empty rather than throwing.
            if (entities.Length == 0)
            {
                return;
            }
            if (!Tordaza.BowTieXP.Data.Entity.AreOfSameEntityType(entities)) throw new System.ArgumentException(StringTable.GetResourceString(245909));
            Tordaza.BowTieXP.Data.Entity first = entities[0];
            Tordaza.BowTieXP.Data.EntityPropertyInfo[] editableProperties = Tordaza.BowTieXP.Data.Entity.GetEditableEntityPropertyInfosForType(first.GetType());
            Tordaza.BowTieXP.Data.EntityPropertyInfo[] commonProperties = Tordaza.BowTieXP.Data.Entity.GetCommonEntityPropertyValues(entities);
            // Equal counts are taken to mean nothing differs, so the name-by-name scan is skipped.
            if (editableProperties.Length != commonProperties.Length)
            {
                foreach (Tordaza.BowTieXP.Data.EntityPropertyInfo pi in editableProperties)
                {
                    string name = pi.PropertyName;
                    // Font-typed properties are never reported as differing.
                    if (pi.PropertyType == typeof(Tordaza.BowTieXP.Data.BowTieFont))
                    {
                        continue;
                    }

                    // Names ending in a suffix from the string table are also never reported.
                    if (name.EndsWith(StringTable.GetResourceString(246053)))
                    {
                        continue;
                    }

                    bool found = false;
                    foreach (Tordaza.BowTieXP.Data.EntityPropertyInfo pic in commonProperties)
                        if (pic.PropertyName == name) { found = true; break; }
                    if (!found) differingProperties.Add(name);
                }
            }
            string[] usedKeys = first.UserData.UsedKeys;
            System.Collections.Generic.Dictionary<string, string> commonUserData = Tordaza.BowTieXP.Data.Entity.GetCommonEntityUserData(entities);
            if (usedKeys.Length != commonUserData.Count)
            {
                foreach (string key in usedKeys)
                    if (!commonUserData.ContainsKey(key)) differingUserDataKeys.Add(key);
            }
            // The grid has one row per linked collection kind and one column per entity, so column
            // 0 always exists here because the array is non-empty.
            Tordaza.BowTieXP.Data.IBowTieList[,] linkedCollections = Tordaza.BowTieXP.Data.Entity.GetLinkedChildCollections(entities);
            int rowCount = linkedCollections.GetLength(0);
            int columnCount = linkedCollections.GetLength(1);
            for (int row = 0; row < rowCount; ++row)
            {
                Tordaza.BowTieXP.Data.IBowTieList firstList = linkedCollections[row, 0];
                bool sameCount = true;
                for (int column = 1; column < columnCount; ++column)
                {
                    // A count mismatch in any column is enough to flag the row without comparing
                    // elements.
                    if (!(linkedCollections[row, column].Count == firstList.Count))
                    {
                        sameCount = false;
                        break;
                    }
                }
                if (!sameCount)
                {
                    differingLinkTypes.Add(firstList.ItemType);
                    continue;
                }
                // With equal counts, the row differs unless every link is shared: if each entity
                // links 3 items but only 2 are common, the type is added.
                System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity> commonLinks =  Tordaza.BowTieXP.Data.Entity.GetCommonEntityLinks(entities, firstList);
                if (!(commonLinks.Count == firstList.Count)) differingLinkTypes.Add(firstList.ItemType);
            }
            // Checking only the first entity is enough because all entities share one type.
            if (first is Tordaza.BowTieXP.Data.BowTieControl)
            {
                System.Collections.Generic.IEnumerable<Tordaza.BowTieXP.Data.BowTieControl> controls = entities.Cast<Tordaza.BowTieXP.Data.BowTieControl>();
                if (Tordaza.BowTieXP.Data.BowTieControl.HaveDiffsInPerformanceData(controls)) differingProperties.Add(StringTable.GetResourceString(245490));
            }
        }
    }
}
