/*
 * Compares two soob matrices and returns the differences as an ordered array of report sections.
 * Compare first indexes each matrix's soob values by column and row entity. It then walks both
 * sides' soob categories, operations, hazards, threats, consequences, controls, escalation factors
 * and operational risk factors, pairing entities with equal Text through a sorted merge. Each
 * pairing step records left-only, right-only and, optionally, changed entities as CompareInfo
 * entries, and differences found below a matched pair are hung as children under that pair's
 * entry. Matched entities reached on the way are checked against each matched operation for
 * differing soob values, which collect in shared state and become the last section.
 */
using System;
using System.Collections;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Set LeftMatrix and RightMatrix before calling Compare: both are dereferenced without a null
    /// check. The private state below is rebuilt during each Compare call, so results from one run
    /// do not carry into the next.
    /// </summary>
    public class SoobMatrixComparer
    {
        /// <summary>
        /// The left soob matrix
        /// </summary>
        public SoobMatrix LeftMatrix = null;
        /// <summary>
        /// The rights soob matrix
        /// </summary>
        public SoobMatrix RightMatrix = null;

        /// <summary>
        /// Soob value differences gathered by CompareSoobValues(lsv, rsv) during every phase. The
        /// parameterless CompareSoobValues only turns this list into the final section, so it has
        /// to run after all phases that can add to it.
        /// </summary>
        private ArrayList contextSoobDifferences = new ArrayList();
        /// <summary>
        /// Index of the left matrix's soob values, rebuilt in Compare. It is always queried with
        /// left-side operations and entities, because the hash lookups go by the entity objects
        /// themselves.
        /// </summary>
        private SoobValueIndex leftMatrixSoobValues = null;
        /// <summary>
        /// Right-side counterpart of leftMatrixSoobValues, queried only with right-side operations
        /// and entities.
        /// </summary>
        private SoobValueIndex rightMatrixSoobValues = null;
        /// <summary>
        /// The reporting property diffs
        /// </summary>
        public bool REPORT_PROPERTY_DIFFS = false;

        /// <summary>
        /// Sections in the order Compare adds them: soob categories, matrix linked operations,
        /// associated hazards, associated threats and consequences, operation definitions, and
        /// finally soob values.
        /// </summary>
        private ArrayList sections = null;
        /// <summary>
        /// Operations present by name in both matrices. This list is filled in step with
        /// equalrightentites, so index i on both lists holds the same name.
        /// CompareAssociationsOperations loops over both lists, so they must be filled before any
        /// entity is checked for soob value differences.
        /// </summary>
        private EntityList<Entity> equalleftentites = null;
        private EntityList<Entity> equalrightentites = null;
        /// <summary>
        /// The soob matrix comparer
        /// </summary>
        public SoobMatrixComparer()
        {
        }

        /// <summary>
        /// Returns the entry in cics that already holds e on either side, or appends a new one with
        /// e on the side chosen by isleftside. A found entry comes back unchanged, so the caller's
        /// later writes to Modification or EntityRight overwrite whatever an earlier pass stored
        /// there.
        /// </summary>
        private CompareInfo FindOrCreateCompareInfoForEntity(ArrayList cics, Entity e, bool isleftside)
        {
            var index = CompareInfo.FindIndexOfEntity(cics,e);
            CompareInfo ci;
            if (index < 0)
            {
                ci = new CompareInfo();
                if (isleftside) ci.EntityLeft = e; else ci.EntityRight = e;
                cics.Add(ci);
            }
            else
                ci = (CompareInfo)cics[index];
            return ci;
        }

        /// <summary>
        /// Overload for bowtie lists: copies both lists into Entity arrays and hands them to the
        /// array merge below.
        /// </summary>
        private void BuildCompareListByName(IBowTieList leftList, IBowTieList rightList,
           ArrayList cics, IBowTieList equalleftrows, IBowTieList equalrightrows, bool reportChanges)
        {
            var lhs = convertIblistToEntityarray(leftList);
            var rhs = convertIblistToEntityarray(rightList);
            BuildCompareListByName(lhs, rhs, cics, equalleftrows, equalrightrows, reportChanges);
        }

        /// <summary>
        /// Copies the list into an array of the same Count. Items that are not an Entity become
        /// null slots because of the 'as' cast.
        /// </summary>
        private Entity[] convertIblistToEntityarray(IBowTieList iblist)
        {
            Entity[] arry = new Entity[iblist.Count];
            for (int i = 0; i < iblist.Count; i++)
            {
                arry[i] = iblist[i] as Entity;
            }
            return arry;
        }

        /// <summary>
        /// Pairs the entities of two arrays by Text with a merge over both arrays once they are
        /// sorted. Left-only entities get MissingInRight entries, right-only ones get
        /// MissingInLeft, and each matched pair is appended to equalleftrows and equalrightrows at
        /// the same index. Example: left [A, B, D] and right [B, C] give A MissingInRight, B
        /// matched, C MissingInLeft, and D MissingInRight once the right array runs out.
        /// </summary>
        private void BuildCompareListByName(Entity[] leftArray, Entity[] rightArray,
            ArrayList cics, IBowTieList equalleftrows, IBowTieList equalrightrows, bool reportChanges)
        {
            int indxleft = 0;
            int indxright = 0;
            // The passed arrays are reordered in place by Entity's own comparison. The merge below
            // walks them by Text.CompareTo, so both orderings have to agree for equal names to
            // meet.
            Array.Sort(leftArray);
            Array.Sort(rightArray);
            // Runs until both indexes pass their ends. With two empty arrays the loop body never
            // runs and nothing is recorded.
            while (indxleft < leftArray.Length || indxright < rightArray.Length)
            {
                if (indxleft < leftArray.Length && indxright < rightArray.Length)
                {
                    Entity le = leftArray[indxleft];
                    Entity re = rightArray[indxright];
                    // string.CompareTo is culture-sensitive, so names are ordered by the current
                    // culture. Equal names pair one to one: with two left B entries and one right
                    // B, the second left B is compared with the next right entry.
                    var comparison = le.Text.CompareTo(re.Text);
                    if (comparison < 0)
                    {
                        //its only on the left
                        var ci = FindOrCreateCompareInfoForEntity(cics, le, true);
                        ci.Modification = CompareInfo.Modifications.MissingInRight;
                        indxleft++;
                        continue;
                    }
                    if (comparison > 0)
                    {
                        //its only on the right
                        var ci = FindOrCreateCompareInfoForEntity(cics, re, false);
                        ci.Modification = CompareInfo.Modifications.MissingInLeft;
                        indxright++;
                        continue;
                    }
                    else
                    {
                        // Both lists are appended in the same branch, which keeps them parallel
                        // for the callers' index loops.
                        equalleftrows.Add(le);
                        equalrightrows.Add(re);
                        if (reportChanges)
                        {
                            var pds = Entity.GetPropertyDiffs(le, re, true);
                            // Only a non-empty difference array creates an entry. With
                            // reportChanges off, or with no differences, a matched pair leaves
                            // cics untouched.
                            if (pds.Length > 0)
                            {
                                // The entry is found or created through the left entity and then
                                // given the right one, so both the left and the right dump can
                                // show it.
                                var parent = FindOrCreateCompareInfoForEntity(cics, le, true);
                                parent.Modification = CompareInfo.Modifications.Changed;
                                parent.EntityRight = re;
                                foreach (var pd in pds)
                                {
                                    parent.PropertyDiffs.Add(pd);
                                }
                            }
                        }
                        indxleft++;
                        indxright++;
                        continue;
                    }
                }
                // Once the right array is used up, each remaining left entity becomes
                // MissingInRight.
                if (indxleft < leftArray.Length && indxright >= rightArray.Length)
                {
                    Entity le = leftArray[indxleft];
                    var ci = FindOrCreateCompareInfoForEntity(cics, le, true); 
                    ci.Modification = CompareInfo.Modifications.MissingInRight;
                    indxleft++;
                    indxright++;
                    continue;
                }
                // Mirror case once the left array is used up: each remaining right entity becomes
                // MissingInLeft.
                if (indxleft >= leftArray.Length && indxright < rightArray.Length)
                {
                    Entity re = rightArray[indxright];
                    var ci = FindOrCreateCompareInfoForEntity(cics, re, false);
                    ci.Modification = CompareInfo.Modifications.MissingInLeft;
                    indxleft++;
                    indxright++;
                    continue;
                }
            }
        }

        /// <summary>
        /// cleans up entity children and adds an additional layer that displays the entity type for viewing
        /// in the comparison table
        /// </summary>
        /// <param name="cics"></param>
        /// <param name="eleft"></param>
        /// <param name="eright"></param>
        /// <param name="compareInfoList"></param>
        private void cleanCompareInfoListWithExtraInfo(ArrayList cics, Entity eleft, Entity eright,
            ArrayList compareInfoList, string prefix)
        {
            // A null prefix counts as empty, and a non-blank prefix gets a trailing space. A
            // prefix P and a type description D therefore produce the label "P D", and no prefix
            // gives just "D".
            if (prefix == null) prefix = "";
            if (prefix.Trim() != "") prefix = prefix + ' ';
            // With no child entries nothing happens, so a parent pair with no differences below it
            // adds no entry to compareInfoList.
            if (cics.Count > 0)
            {
                CompareInfo parent = null;
                // The parent entry is looked up first by the left entity, then by the right.
                // Whichever entry is found receives the other entity, so it ends up holding both
                // sides.
                var parentindex = CompareInfo.FindIndexOfEntity(compareInfoList, eleft);
                if (parentindex < 0)
                {
                    parentindex = CompareInfo.FindIndexOfEntity(compareInfoList, eright);
                    if (parentindex >= 0)
                    {
                        parent = (CompareInfo)compareInfoList[parentindex];
                        parent.EntityLeft = eleft;
                    }
                }
                else
                {
                    parent = (CompareInfo)compareInfoList[parentindex];
                    parent.EntityRight = eright;
                }
                // No entry exists yet, so a new one holding both parents is created. Its
                // Modification stays None, which DumpToConsole prints as a plain heading without a
                // change label.
                if (parent == null)
                {
                    parent = FindOrCreateCompareInfoForEntity(compareInfoList, eleft, true);
                    parent.EntityRight = eright;
                }
                // Each child gets labels from its own entity's type description, one per side. A
                // left-only child therefore has only SectionLeft set and a right-only child only
                // SectionRight.
                foreach (CompareInfo ci in cics)
                {
                    if (ci.EntityLeft != null) ci.SectionLeft = prefix + ci.EntityLeft.GetTypeDescription();
                    if (ci.EntityRight != null) ci.SectionRight = prefix + ci.EntityRight.GetTypeDescription();
                    parent.ChildCompareInfos.Add(ci);
                }
            }
        }

        /// <summary>
        /// Builds a readable location string for an entity; it supplies the column and row details
        /// of soob value differences. Null gives an empty string, and otherwise the result starts
        /// from the entity's Text.
        /// </summary>
        public static string GetPathFromEntity(Entity entity)
        {
            string path = "";
            if (entity == null) return path;
            path = entity.Text;
            // IsSubclassOf is false for GraphableEntity itself, so only derived types get a
            // prefixed path. The loop prepends "abbreviation Text/" for each ancestor. It stops at
            // a null parent or a BowTieGroup, or right after a Hazard has been added. Example:
            // entity E whose parent is hazard H gives "aH H.Text/aE E.Text", where aH and aE are
            // the abbreviated type descriptions.
            if (entity.GetType().IsSubclassOf(typeof(GraphableEntity)))
            {
                path = entity.GetAbbreviatedTypeDescription() + ' ' + path;
                Entity e = entity.Parent;
                while (e != null && e.GetType()!= typeof(BowTieGroup))
                {
                    path = e.GetAbbreviatedTypeDescription() + ' ' + e.Text + '/' + path;
                    if (e.GetType() != typeof(Hazard))
                    {
                        // Every ancestor below the Hazard is cast to GraphableEntity, so the walk
                        // expects the parent chain up to the hazard to consist of GraphableEntity
                        // types.
                        e = (GraphableEntity)e.Parent;
                    }
                    else
                    {
                        e = null;
                    }
                }
            }
            // Exact type test: an OperationalRiskFactor gets its abbreviated type description in
            // front of its Text.
            if (entity.GetType()== typeof(OperationalRiskFactor))
            {
                path = entity.GetAbbreviatedTypeDescription() + ' ' + path;
                var factor = ((OperationalRiskFactor)entity).Parent;
                while (factor != null && factor.GetType() == typeof(GraphableEntity))
                {
                    path = factor.GetAbbreviatedTypeDescription() + ' ' + factor.Text + '/' + path;
                    factor = ((OperationalRiskFactor)factor).Parent;
                }

            }
            return path;
        }

        /// <summary>
        /// Compares this instance.
        /// </summary>
        /// <returns></returns>
        public Section[] Compare()
        {
            // All per-run state starts from fresh objects here, so calling Compare again does not
            // mix results with an earlier run.
            sections = new ArrayList();
            contextSoobDifferences = new ArrayList();
            // Assigning Matrix triggers the index build, so each index holds the soob values its
            // matrix has at this moment.
            rightMatrixSoobValues = new SoobValueIndex();
            rightMatrixSoobValues.Matrix = RightMatrix;
            leftMatrixSoobValues = new SoobValueIndex();
            leftMatrixSoobValues.Matrix = LeftMatrix;
            // Order matters. The first phase fills the matched operation lists before any soob
            // value check runs. The last phase only emits contextSoobDifferences after the first
            // two phases have filled it.
            CompareSoobContenxtDefinition();
            CompareMatrixOperations();
            CompareSoobValues();
            // Sections come back in the order AddSection was called.
            return (Section[])sections.ToArray(typeof(Section));
        }

        /// <summary>
        /// Building the Section also writes its left and right views to the console.
        /// </summary>
        private void AddSection(Section.SectionTypes sectionType, IList compareInfos)
        {
            Section section = new Section(sectionType, LeftMatrix, RightMatrix, compareInfos);
            sections.Add(section);
        }

        private void CompareSoobContenxtDefinition()
        {
            // Console banner only; the comparison result is carried by the returned sections.
            Console.WriteLine("");
            Console.WriteLine("****************************************************************************************************");
            Console.WriteLine("************************* I. SOOB MATRIX DEFINITION DIFFERENCES ************************************");
            Console.WriteLine("****************************************************************************************************");
            Console.WriteLine("");
            ArrayList compareinfossoobcontext = new ArrayList();
            var equalleft = new EntityList<Entity>();
            var equalright = new EntityList<Entity>();
            // Soob categories always report property differences, whatever REPORT_PROPERTY_DIFFS
            // is set to.
            BuildCompareListByName(LeftMatrix.OwningBowTieCaseFile.SoobCategories.SoobCategories,
                RightMatrix.OwningBowTieCaseFile.SoobCategories.SoobCategories,
                    compareinfossoobcontext, equalleft, equalright, true);
            AddSection(SoobMatrixComparer.Section.SectionTypes.SoobCategories, compareinfossoobcontext);

            ArrayList compareinfosOPs = new ArrayList();
            // Matched operations go into the shared fields rather than locals, because every later
            // soob value check reads them through CompareAssociationsOperations.
            equalleftentites = new EntityList<Entity>();
            equalrightentites = new EntityList<Entity>();
            BuildCompareListByName(LeftMatrix.OperationsX.ToArray(), RightMatrix.OperationsX.ToArray(),
                    compareinfosOPs, equalleftentites, equalrightentites, REPORT_PROPERTY_DIFFS);
            // Each matched operation is also checked as a row entity: its soob value against every
            // matched operation column is compared.
            for (int i = 0; i < equalleftentites.Count; i++)
            {
                CompareAssociationsOperations(equalleftentites[i], equalrightentites[i]);
            }
            AddSection(SoobMatrixComparer.Section.SectionTypes.MatrixLinkedOperations, compareinfosOPs);

            ArrayList compareinfosOperations = new ArrayList();
            // Hazards gathered from each matrix's operations are paired by name. For each matched
            // pair, the hazard's own threats and consequences are compared and attached under that
            // hazard's entry.
            var hazardsl = Operation.GetHazardsFromOperations(LeftMatrix.OperationsX);
            var hazardsr = Operation.GetHazardsFromOperations(RightMatrix.OperationsX);
            var eqhazardsl = new EntityList<Entity>();
            var eqhazardsr = new EntityList<Entity>();
            BuildCompareListByName(hazardsl, hazardsr, compareinfosOperations,
                    eqhazardsl, eqhazardsr, REPORT_PROPERTY_DIFFS);
            for (int i = 0; i < eqhazardsl.Count; i++)
            {
                CompareHazards((Hazard)eqhazardsl[i], (Hazard)eqhazardsr[i], compareinfosOperations);
            }
            // Compares the case files' operational risk factors with soob value checks enabled.
            // Its CompareInfo list stays local, so the only output of this call is the soob value
            // differences it adds to contextSoobDifferences.
            CompareMatrixOperationRiskFactors();
            AddSection(SoobMatrixComparer.Section.SectionTypes.MatrixAssociatedHazards, compareinfosOperations);

            ArrayList compareinfosThreatsAndConsequences = new ArrayList();
            var hazardsLooseLinkL = new EntityList<Hazard>();
            var hazardsLooseLinkR = new EntityList<Hazard>();
            var threatsl = new EntityList<Threat>();
            var threatsr = new EntityList<Threat>();
            var csql = new EntityList<Consequence>();
            var csqr = new EntityList<Consequence>();
            // Fills the threat, consequence and hazard lists for each side from its operations.
            // The hazards are then paired by name, and the threats and consequences are split up
            // per hazard by their Parent.
            Operation.GetLooselyLinkedThreatsAndConsequencesFromOperations(LeftMatrix.OperationsX, threatsl, csql, hazardsLooseLinkL);
            Operation.GetLooselyLinkedThreatsAndConsequencesFromOperations(RightMatrix.OperationsX, threatsr, csqr, hazardsLooseLinkR);
            var eqh1 = new EntityList<Entity>();
            var eqh2 = new EntityList<Entity>();
            BuildCompareListByName(hazardsLooseLinkL, hazardsLooseLinkR, compareinfosThreatsAndConsequences,
                    eqh1, eqh2, REPORT_PROPERTY_DIFFS);
            // For each matched hazard pair, only threats and consequences whose Parent is that
            // side's hazard are passed on.
            for (int i = 0; i < eqh1.Count; i++)
            {
                var ltl = new EntityList<Threat>();
                var ltr = new EntityList<Threat>();
                var csqt = new EntityList<Consequence>();
                var csqc = new EntityList<Consequence>();
                var hl = (Hazard)eqh1[i];
                foreach (Threat t in threatsl)
                    if (t.Parent == hl) ltl.Add(t);
                foreach (Consequence c in csql)
                    if (c.Parent == hl) csqt.Add(c);
                var hr = (Hazard)eqh2[i];
                foreach (Threat t in threatsr)
                    if (t.Parent == hr) ltr.Add(t);
                foreach (Consequence c in csqr)
                    if (c.Parent == hr) csqc.Add(c);
                // Results attach under the hazard pair's entry in
                // compareinfosThreatsAndConsequences, with child labels built from the Associated
                // prefix.
                CompareLooselyLinkedThreats(hl, hr, ltl, ltr, compareinfosThreatsAndConsequences);
                CompareLooselyLinkedConsequences(hl, hr, csqt, csqc, compareinfosThreatsAndConsequences);
            }
            AddSection(SoobMatrixComparer.Section.SectionTypes.MatrixAssociatedThreatsAndConsequences, compareinfosThreatsAndConsequences);
        }

        /// <summary>
        /// Builds the operation definitions section. For each matched operation pair, differences
        /// in its hazards and then in its operational risk factors are attached under that
        /// operation's entry, with child labels built from the Linked prefix.
        /// </summary>
        private void CompareMatrixOperations()
        {
            Console.WriteLine("");
            Console.WriteLine("****************************************************************************************************");
            Console.WriteLine("************************* I. SOOB MATRIX LINKED OPERATION DIFFERENCES ******************************");
            Console.WriteLine("****************************************************************************************************");
            Console.WriteLine("");
            Operation[] leftOperations = LeftMatrix.OperationsX.ToArray();
            Operation[] rightOperations = RightMatrix.OperationsX.ToArray();
            ArrayList compareinfosOperationDefinitions = new ArrayList();
            var equalleftoperations = new EntityList<Entity>();
            var equalrightoperations = new EntityList<Entity>();
            BuildCompareListByName(leftOperations, rightOperations, compareinfosOperationDefinitions,
                    equalleftoperations, equalrightoperations, REPORT_PROPERTY_DIFFS);
            // The first pass adds hazard differences. The second pass below reuses the same entry
            // for each operation, because cleanCompareInfoListWithExtraInfo finds it again through
            // the left operation.
            for (int i = 0; i < equalleftoperations.Count; i++)
            {
                var op1 = (Operation)equalleftoperations[i];
                var op2 = (Operation)equalrightoperations[i];
                ArrayList compareinfosHazards = new ArrayList();
                Hazard[] hazardsl = Operation.GetHazardsFromOperation(op1);
                Hazard[] hazardsr = Operation.GetHazardsFromOperation(op2);
                var eqhazardsl = new EntityList<Entity>();
                var eqhazardsr = new EntityList<Entity>();
                BuildCompareListByName(hazardsl, hazardsr, compareinfosHazards,
                        eqhazardsl, eqhazardsr, REPORT_PROPERTY_DIFFS);
                cleanCompareInfoListWithExtraInfo(compareinfosHazards, op1, op2, compareinfosOperationDefinitions, LocalizedStrings.SoobMatrixComparer_Linked);
            }
            for (int i = 0; i < equalleftoperations.Count; i++)
            {
                var op1 = (Operation)equalleftoperations[i];
                var op2 = (Operation)equalrightoperations[i];
                ArrayList compareinfosFactors = new ArrayList();
                OperationalRiskFactor[] factorsl = op1.OperationalRiskFactors.ToArray();
                OperationalRiskFactor[] factorsr = op2.OperationalRiskFactors.ToArray();
                var eqfactorsl = new EntityList<Entity>();
                var eqfactorsr = new EntityList<Entity>();
                BuildCompareListByName(factorsl, factorsr, compareinfosFactors,
                        eqfactorsl, eqfactorsr, REPORT_PROPERTY_DIFFS);
                // Matched factors are compared down their nested factors with usechildchildren
                // false, so this section never looks up soob values.
                for (int j = 0; j < eqfactorsl.Count; j++)
                {
                    var f1 = (OperationalRiskFactor)eqfactorsl[j];
                    var f2 = (OperationalRiskFactor)eqfactorsr[j];
                    CompareOperationalRiskFactors(f1, f1.OperationalRiskFactors.ToArray(),
                        f2, f2.OperationalRiskFactors.ToArray(), compareinfosFactors, false);
                }
                cleanCompareInfoListWithExtraInfo(compareinfosFactors, op1, op2, compareinfosOperationDefinitions, LocalizedStrings.SoobMatrixComparer_Linked);
            }
            AddSection(SoobMatrixComparer.Section.SectionTypes.OperationDefinitions, compareinfosOperationDefinitions);
        }

        /// <summary>
        /// Only emits the soob value differences the earlier phases collected; nothing is compared
        /// here.
        /// </summary>
        private void CompareSoobValues()
        {
            Console.WriteLine("");
            Console.WriteLine("****************************************************************************************************");
            Console.WriteLine("************************* III. SOOB MATRIX VALUES DIFFERENCES **************************************");
            Console.WriteLine("****************************************************************************************************");
            Console.WriteLine("");
            AddSection(SoobMatrixComparer.Section.SectionTypes.Soobvalues, contextSoobDifferences);
        }

        /// <summary>
        /// A hazard's own threats and consequences go through the same routines as loosely linked
        /// ones and land under the hazard pair's entry in cics.
        /// </summary>
        private void CompareHazards(Hazard lefthazard, Hazard righthazard, ArrayList cics)
        {
            CompareLooselyLinkedThreats(lefthazard, righthazard, lefthazard.Threats, righthazard.Threats, cics);
            CompareLooselyLinkedConsequences(lefthazard, righthazard, lefthazard.Consequences, righthazard.Consequences, cics);
        }

        /// <summary>
        /// Pairs threats by name, compares each matched pair's children, and hangs all results
        /// under the hazard pair's entry in cics.
        /// </summary>
        private void CompareLooselyLinkedThreats(Hazard parent1, Hazard parent2, EntityList<Threat> leftList,
            EntityList<Threat> rightList, ArrayList cics)
        {
            var lhs = leftList.ToArray();
            var rhs = rightList.ToArray();
            var looseleftentites = new EntityList<Entity>();
            var looserightentites = new EntityList<Entity>();
            ArrayList compareinfos = new ArrayList();
            BuildCompareListByName(lhs, rhs, compareinfos,
                    looseleftentites, looserightentites, REPORT_PROPERTY_DIFFS);
            for (int i = 0; i < looseleftentites.Count; i++)
            {
                Threat te = (Threat)looseleftentites[i];
                Threat tc = (Threat)looserightentites[i];
                CompareThreats(te, tc, compareinfos);
            }
            cleanCompareInfoListWithExtraInfo(compareinfos, parent1, parent2, cics, LocalizedStrings.SoobMatrixComparer_Associated);
        }

        /// <summary>
        /// Consequence counterpart of CompareLooselyLinkedThreats, with the same pairing and
        /// attachment under the hazard pair's entry.
        /// </summary>
        private void CompareLooselyLinkedConsequences(Hazard parent1, Hazard parent2, EntityList<Consequence> leftList,
            EntityList<Consequence> rightList, ArrayList cics)
        {
            Consequence[] lhs = leftList.ToArray();
            Consequence[] rhs = rightList.ToArray();
            ArrayList compareinfos = new ArrayList();
            EntityList<Entity> looseleftentites = new EntityList<Entity>();
            EntityList<Entity> looserightentites = new EntityList<Entity>();
            BuildCompareListByName(lhs, rhs, compareinfos,
                    looseleftentites, looserightentites, REPORT_PROPERTY_DIFFS);
            for (int i = 0; i < looseleftentites.Count; i++)
            {
                var co1 = (Consequence)looseleftentites[i];
                var co2 = (Consequence)looserightentites[i];
                CompareConsequences(co1, co2, compareinfos);
            }
            cleanCompareInfoListWithExtraInfo(compareinfos, parent1, parent2, cics, LocalizedStrings.SoobMatrixComparer_Associated);
        }

        /// <summary>
        /// A consequence pair is compared through its children; the results attach under the
        /// consequence's entry in cics.
        /// </summary>
        private void CompareConsequences(Consequence cons1, Consequence cons2, ArrayList cics)
        {
            var l1 = convertIblistToEntityarray(cons1.Children);
            var l2 = convertIblistToEntityarray(cons2.Children);
            BuildAndCleanCompareListWithOwned(cons1, l1, cons2, l2, cics);
        }

        /// <summary>
        /// A threat pair is compared through its children; the results attach under the threat's
        /// entry in cics.
        /// </summary>
        private void CompareThreats(Threat threat, Threat threat2, ArrayList cics)
        {
            var l1 = convertIblistToEntityarray(threat.Children);
            var l2 = convertIblistToEntityarray(threat2.Children);
            BuildAndCleanCompareListWithOwned(threat, l1, threat2, l2, cics);
        }

        /// <summary>
        /// Pairs the children of two parents by name. Each matched child is checked for soob value
        /// differences against every matched operation, and its own children are compared as
        /// escalation factors. Together with CompareAssociationsEscalationFactors this recurses
        /// down alternating control and escalation factor levels until a level has no matched
        /// children.
        /// </summary>
        private void BuildAndCleanCompareListWithOwned(Entity leftParent, Entity[] leftChildren,
            Entity rightParent, Entity[] rightChildren, ArrayList cics)
        {
            var compareinfos = new ArrayList();
            var looseleftentites = new EntityList<Entity>();
            var looserightentites = new EntityList<Entity>();
            BuildCompareListByName(leftChildren, rightChildren, compareinfos,
                    looseleftentites, looserightentites, REPORT_PROPERTY_DIFFS);
            for (int i = 0; i < looseleftentites.Count; i++)
            {
                var e1 = looseleftentites[i];
                var e2 = looserightentites[i];
                CompareAssociationsOperations(e1, e2);
                // Matched children are expected to be BowTieControl. For a child of another type
                // the 'as' cast yields null, and the Children access below throws.
                var be1 = e1 as BowTieControl;
                var be2 = e2 as BowTieControl;
                var c1 = convertIblistToEntityarray(be1.Children);
                var c2 = convertIblistToEntityarray(be2.Children);
                CompareAssociationsEscalationFactors(e1, c1, e2, c2, compareinfos);
            }
            cleanCompareInfoListWithExtraInfo(compareinfos, leftParent, rightParent, cics, LocalizedStrings.SoobMatrixComparer_Associated);
        }

        /// <summary>
        /// Pairs operational risk factors by name and recurses into each matched pair's nested
        /// factors; the recursion ends at pairs with no nested factors. With usechildchildren set,
        /// each matched factor is also checked for soob value differences against every matched
        /// operation.
        /// </summary>
        private void CompareOperationalRiskFactors(Entity leftParent, Entity[] leftChildren,
            Entity rightParent, Entity[] rightChildren, ArrayList cics, bool usechildchildren)
        {
            ArrayList compareinfos = new ArrayList();
            var looseleftentites = new EntityList<Entity>();
            var looserightentites = new EntityList<Entity>();
            BuildCompareListByName(leftChildren, rightChildren, compareinfos,
                looseleftentites, looserightentites, REPORT_PROPERTY_DIFFS);
            for (int i = 0; i < looseleftentites.Count; i++)
            {
                var e1 = (OperationalRiskFactor)looseleftentites[i];
                var e2 = (OperationalRiskFactor)looserightentites[i];
                if (usechildchildren) CompareAssociationsOperations(e1, e2);
                var c1 = new Entity[0];
                var c2 = new Entity[0];
                var iblist = e1.OperationalRiskFactors.ToArray();
                c1 = iblist;
                iblist = e2.OperationalRiskFactors.ToArray();
                c2 = iblist;

                CompareOperationalRiskFactors(e1, c1, e2, c2, compareinfos, usechildchildren);
            }
            cleanCompareInfoListWithExtraInfo(compareinfos, leftParent, rightParent, cics, LocalizedStrings.SoobMatrixComparer_Associated);
        }

        /// <summary>
        /// Matched children are cast to EscalationFactor, so this level expects only escalation
        /// factors. Their children go back through BuildAndCleanCompareListWithOwned, which
        /// continues the recursion.
        /// </summary>
        private void CompareAssociationsEscalationFactors(Entity leftParent, Entity[] leftChildren,
            Entity rightParent, Entity[] rightChildren, ArrayList cics)
        {
            ArrayList compareinfos = new ArrayList();
            var looseleftentites = new EntityList<Entity>();
            var looserightentites = new EntityList<Entity>();
            BuildCompareListByName(leftChildren, rightChildren, compareinfos,
                looseleftentites, looserightentites, REPORT_PROPERTY_DIFFS);
            for (int i = 0; i < looseleftentites.Count; i++)
            {
                var e1 = (EscalationFactor)looseleftentites[i];
                var e2 = (EscalationFactor)looserightentites[i];
                var c1 = convertIblistToEntityarray(e1.Children);
                var c2 = convertIblistToEntityarray(e2.Children);
                BuildAndCleanCompareListWithOwned(e1, c1, e2, c2, compareinfos);
            }
            cleanCompareInfoListWithExtraInfo(compareinfos, leftParent, rightParent, cics, LocalizedStrings.SoobMatrixComparer_Associated);
        }

        /// <summary>
        /// Checks one row entity against each matched operation column. The soob value at
        /// (operation, entity) is looked up in each side's index with that side's own objects, and
        /// the two values are compared. Both entities must share Text, otherwise an
        /// ApplicationException is thrown.
        /// </summary>
        private void CompareAssociationsOperations(Entity eleft, Entity eright)
        {
            if (eleft.Text != eright.Text) throw new ApplicationException("Can not compare these Soobmatrix rows!");
            for (int i = 0; i < equalleftentites.Count; i++)
            {
                Operation op1 = (Operation)equalleftentites[i];
                Operation op2 = (Operation)equalrightentites[i];
                var sv1 = leftMatrixSoobValues.FindValue(op1, eleft);
                var sv2 = rightMatrixSoobValues.FindValue(op2, eright);
                CompareSoobValues(sv1, sv2);
            }
        }

        /// <summary>
        /// Records how two soob values differ in contextSoobDifferences. If both are null, nothing
        /// is recorded. If one is null, the present value gets a missing entry showing its category
        /// text. If both are present, they must sit at column and row entities of equal Text,
        /// otherwise an ApplicationException is thrown. Differing value text or category text then
        /// produce a Changed entry with one line for each differing property.
        /// </summary>
        private void CompareSoobValues(SoobValue lsv, SoobValue rsv)
        {
            if (lsv == null && rsv == null)
            {
                return;
            }
            CompareInfo ci = null;
            if (lsv == null && rsv != null)
            {
                // An existing entry for the same soob value is reused, so reaching that value
                // again along another path appends more lines to the same entry.
                ci = FindOrCreateCompareInfoForEntity(contextSoobDifferences, rsv, false);
                ci.Modification = CompareInfo.Modifications.MissingInLeft;
                ci.PropertyDiffs.Add(string.Format("{0}", rsv.Category.Text));
            }
            else if (lsv != null && rsv == null)
            {
                ci = FindOrCreateCompareInfoForEntity(contextSoobDifferences, lsv, true);
                ci.Modification = CompareInfo.Modifications.MissingInRight;
                ci.PropertyDiffs.Add(string.Format("{0}", lsv.Category.Text));
            }
            else
            {
                if (lsv.X.Text != rsv.X.Text || lsv.Y.Text != rsv.Y.Text)
                {
                    throw new ApplicationException("Soob Values can not be compared");
                }
                var categoryTextDiffers = false;
                var textDiffers = false;
                var consequencesDiffer = false;
                var leftcat = lsv.Category;
                var rightcat = rsv.Category;
                if (leftcat.Text != rightcat.Text )
                {
                    categoryTextDiffers = true;
                }
                if (lsv.Text != rsv.Text)
                {
                    textDiffers = true;
                }
                if (textDiffers || categoryTextDiffers || consequencesDiffer)
                {
                    // A changed value is keyed by the left soob value and then given the right
                    // one, matching how BuildCompareListByName records Changed entries.
                    ci = FindOrCreateCompareInfoForEntity(contextSoobDifferences, lsv, true);
                    ci.EntityRight = rsv;
                    ci.Modification = CompareInfo.Modifications.Changed;
                    if (textDiffers) ci.PropertyDiffs
                        .Add(string.Format(LocalizedStrings.SoobMatrixComparer_ChangedLeft1Right2,
                        lsv.GetPropertyDescription("Description"), lsv.Text, rsv.Text));
                    if (categoryTextDiffers) ci.PropertyDiffs
                        .Add(string.Format(LocalizedStrings.SoobMatrixComparer_ChangedLeft1Right2, leftcat.GetTypeDescription(),
                            leftcat.Text, rightcat.Text));
                }
            }
            // Column and row paths come from the left value when the entry has a left entity, and
            // otherwise from the right. In the MissingInLeft case lsv is null, which is why the
            // right-side branch is needed.
            if (ci != null)
            {
                if (ci.EntityLeft != null)
                {
                    ci.EntityDetails.Add(string.Format(
                        LocalizedStrings.SoobMatrixComparer_Column0, GetPathFromEntity(lsv.X)));
                    ci.EntityDetails.Add(string.Format(
                        LocalizedStrings.SoobMatrixComparer_Row0, GetPathFromEntity(lsv.Y)));
                }
                else if (ci.EntityRight != null)
                {
                    ci.EntityDetails.Add(string.Format(
                        LocalizedStrings.SoobMatrixComparer_Column0, GetPathFromEntity(rsv.X)));
                    ci.EntityDetails.Add(string.Format(
                        LocalizedStrings.SoobMatrixComparer_Row0, GetPathFromEntity(rsv.Y)));
                }
            }
        }

        /// <summary>
        /// Pairs the case files' top-level operational risk factors, with the two matrices standing
        /// in as parents and soob value checks enabled.
        /// </summary>
        private void CompareMatrixOperationRiskFactors()
        {
            var leftfactors = LeftMatrix.OwningBowTieCaseFile.OperationalRiskFactorContainer.OperationalRiskFactors.ToArray();
            var rightfactors = RightMatrix.OwningBowTieCaseFile.OperationalRiskFactorContainer.OperationalRiskFactors.ToArray();
            var compareinfos = new ArrayList();
            CompareOperationalRiskFactors(LeftMatrix, leftfactors, RightMatrix, rightfactors, compareinfos, true);
        }

        /// <summary>
        /// Information about a soob matrix comparison
        /// </summary>
        public class CompareInfo
        {
            /// <summary>
            /// The entity left
            /// </summary>
            public Entity EntityLeft = null;
            /// <summary>
            /// The entity right
            /// </summary>
            public Entity EntityRight = null;
            /// <summary>
            /// The entity details
            /// </summary>
            public ArrayList EntityDetails = new ArrayList();
            /// <summary>
            /// The property diffs
            /// </summary>
            public ArrayList PropertyDiffs = new ArrayList();
            /// <summary>
            /// The modification
            /// </summary>
            public Modifications Modification = Modifications.None;
            /// <summary>
            /// The child compare infos
            /// </summary>
            public ArrayList ChildCompareInfos = new ArrayList();
            /// <summary>
            /// The section left
            /// </summary>
            public string SectionLeft = "";
            /// <summary>
            /// The section right
            /// </summary>
            public string SectionRight = "";
            /// <summary>
            /// Modification types
            /// </summary>
            public enum Modifications
            {
                /// <summary>
                /// The none
                /// </summary>
                None,
                /// <summary>
                /// The changed
                /// </summary>
                Changed,
                /// <summary>
                /// The order changed
                /// </summary>
                OrderChanged,
                /// <summary>
                /// The missing in left
                /// </summary>
                MissingInLeft,
                /// <summary>
                /// The missing in right
                /// </summary>
                MissingInRight
            };
            /// <summary>
            /// Modifications to pretty text.
            /// </summary>
            /// <param name="modification">The modification.</param>
            /// <returns></returns>
            public static string ModificationToPrettyText(Modifications modification)
            {
                // Any value not listed in the switch yields an empty string.
                string str = "";
                switch (modification)
                {
                    case CompareInfo.Modifications.None:
                        str = LocalizedStrings.SoobMatrixComparer_NoChanges;
                        break;
                    case CompareInfo.Modifications.Changed:
                        str = LocalizedStrings.SoobMatrixComparer_Changed;
                        break;
                    case CompareInfo.Modifications.OrderChanged:
                        str = LocalizedStrings.SoobMatrixComparer_ChangedInOrder;
                        break;
                    case CompareInfo.Modifications.MissingInLeft:
                        str = LocalizedStrings.SoobMatrixComparer_MissingInLeft;
                        break;
                    case CompareInfo.Modifications.MissingInRight:
                        str = LocalizedStrings.SoobMatrixComparer_MissingInRight;
                        break;
                }
                return str;
            }

            /// <summary>
            /// Dumps to console.
            /// </summary>
            /// <param name="indent">The indent.</param>
            /// <param name="leftTree">if set to <c>true</c> [left tree].</param>
            public void DumpToConsole(int indent, bool leftTree)
            {
                // Two tabs per indent level, so indent 2 gives four tabs.
                string tabs = "";
                for (int i = 0; i < indent; i++) tabs += "\t\t";
                string section = "";
                if (leftTree)
                {
                    if (SectionLeft.Length > 0)
                    {
                        section = " " + SectionLeft;
                    }
                }
                else
                {
                    if (SectionRight.Length > 0)
                    {
                        section = " " + SectionRight;
                    }
                }

                // "null" is printed when this side has no entity, for example in the left view of
                // a MissingInLeft entry.
                string entitystring = "null";
                if (leftTree)
                {
                    if (EntityLeft != null)
                    {
                        entitystring = EntityLeft.Text;
                        if (EntityDetails.Count > 0)
                        {
                            foreach (string ed in EntityDetails)
                            {
                                entitystring += "\r\n" + ed;
                            }
                        }
                    }
                }
                else
                {
                    if (EntityRight != null)
                    {
                        entitystring = EntityRight.Text;
                        if (EntityDetails.Count > 0)
                        {
                            foreach (string ed in EntityDetails)
                            {
                                entitystring += "\r\n" + ed;
                            }
                        }
                    }
                }

                string pd = entitystring;

                // With a modification, the line reads label, section, colon, text: MissingInRight
                // with section " Hazard" and text T prints the localized missing-in-right text,
                // then " Hazard: T". Without a modification, the section and text are joined by a
                // space and trimmed.
                if (Modification != Modifications.None)
                {
                    pd = ModificationToPrettyText(Modification) + (section) + ": " + pd;
                }
                else
                {
                    pd = (section.Trim() + ' ' + pd).Trim();
                }
                Console.WriteLine(tabs + pd);
                // The separator follows every entry whose SectionLeft is empty. That includes
                // entries never attached as children and children with no left entity.
                if (SectionLeft.Length == 0) Console.WriteLine(tabs + "============================================================================");
                foreach (string s in PropertyDiffs)
                {
                    Console.WriteLine(tabs + "->\t" + s);
                }
                if (PropertyDiffs.Count > 0)
                {
                    Console.WriteLine(tabs);
                }
                // Children print one level deeper in the same view, so the dump follows the tree
                // built by cleanCompareInfoListWithExtraInfo.
                if (ChildCompareInfos.Count > 0)
                {
                    int idx = indent + 1;
                    foreach (CompareInfo ci in ChildCompareInfos)
                        ci.DumpToConsole(idx, leftTree);
                }
                // A blank line follows only top-level entries.
                if (indent == 0) Console.WriteLine("");
            }

            /// <summary>
            /// Finds the index of entity.
            /// </summary>
            /// <param name="compareObjects">The compare objects.</param>
            /// <param name="e">The e.</param>
            /// <returns></returns>
            public static int FindIndexOfEntity(IList compareObjects, Entity e)
            {
                // Returns -1 for a null entity, a null list or an empty list. Otherwise it returns
                // the index of the first entry holding e on either side, compared with ==. Every
                // item must be a CompareInfo because of the cast below.
                var idx = -1;
                if (e == null || compareObjects == null) return idx;
                if (compareObjects.Count == 0) return idx;
                CompareInfo ci = null;
                for (var i = 0; i < compareObjects.Count; i++)
                {
                    ci = (CompareInfo)compareObjects[i];
                    if (e == ci.EntityLeft)
                    {
                        idx = i;
                        break;
                    }
                    if (e == ci.EntityRight)
                    {
                        idx = i;
                        break;
                    }
                }
                return idx;
            }
            /// <summary>
            /// Dumps to console.
            /// </summary>
            /// <param name="compareInfos">The compare infos.</param>
            /// <param name="caption">The caption.</param>
            /// <param name="indent">The indent.</param>
            /// <param name="leftTree">if set to <c>true</c> [left tree].</param>
            public static void DumpToConsole(IList compareInfos, string caption, int indent, bool leftTree)
            {
                // Prints the caption and a rule, then each entry at the given indent, or "No
                // Differences" for an empty list.
                Console.WriteLine(caption);
                Console.WriteLine("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
                if (compareInfos.Count > 0)
                {
                    foreach (CompareInfo ci in compareInfos)
                    {
                        ci.DumpToConsole(indent, leftTree);
                    }
                }
                else
                {
                    Console.WriteLine("No Differences");
                }
                Console.WriteLine("");
            }
        }

        /// <summary>
        /// Defines a Section in the soob matrix comparison
        /// </summary>
        public class Section
        {
            /// <summary>
            /// Stays an empty array when the constructor gets no entries, so CompareInfos is never
            /// null.
            /// </summary>
            private CompareInfo[] compareInfos = new CompareInfo[0];
            private SectionTypes _sectionType = SectionTypes.None;
            private string sectionTitleLeft = "";
            private string sectionTitleRight = "";
            /// <summary>
            /// Initializes a new instance of the <see cref="Section"/> class.
            /// </summary>
            /// <param name="sectionType">Type of the section.</param>
            /// <param name="leftMatrix">The left matrix.</param>
            /// <param name="rightMatrix">The right matrix.</param>
            /// <param name="compareInfos">The compare infos.</param>
            public Section(SectionTypes sectionType, SoobMatrix leftMatrix, SoobMatrix rightMatrix, IList compareInfos)
            {
                // Each section type picks a localized title template; None and any unlisted value
                // leave the title empty.
                string section = "";
                BowTieCaseFile lbtcf = leftMatrix.OwningBowTieCaseFile;
                BowTieCaseFile rbtcf = rightMatrix.OwningBowTieCaseFile;
                switch(sectionType)
                {
                    case SectionTypes.SoobCategories:
                        section = LocalizedStrings.SoobMatrixComparer_DifferencesInDefinedSoobCategoryM;
                        break;
                    case SectionTypes.MatrixLinkedOperations:
                        section = LocalizedStrings.SoobMatrixComparer_DifferencesInMatrixLinkedOperationM;
                        break;
                    case SectionTypes.MatrixAssociatedHazards:
                        section = LocalizedStrings.SoobMatrixComparer_DifferencesInMatrixOperationMAssociatedHazardM;
                        break;
                    case SectionTypes.MatrixAssociatedThreatsAndConsequences:
                        section = LocalizedStrings.SoobMatrixComparer_DifferencesInMatrixOperationMAssociatedThreatMOrConsequenceM;
                        break;
                    case SectionTypes.OperationDefinitions:
                        section = LocalizedStrings.SoobMatrixComparer_DifferencesInOperationMLinkedEntities;
                        break;
                    case SectionTypes.Soobvalues:
                        section = LocalizedStrings.SoobMatrixComparer_DifferencesInSoobValueM;
                        break;
                    default:
                        break;
                }
                // Both titles are passed through ToTerm of the left matrix's case file.
                sectionTitleLeft = lbtcf.ToTerm(section);
                sectionTitleRight = lbtcf.ToTerm(section);
                _sectionType = sectionType;
                // The list's entries are copied into a new array; the CompareInfo objects
                // themselves are shared with the caller.
                if (compareInfos.Count > 0)
                {
                    this.compareInfos = new CompareInfo[compareInfos.Count];
                    compareInfos.CopyTo(this.compareInfos, 0);
                }
                // Dumps the same entries twice, first in the left view and then in the right view.
                CompareInfo.DumpToConsole(compareInfos, SectionTitleLeft + " - " + LocalizedStrings.SoobMatrixComparer_Left, 0, true);
                CompareInfo.DumpToConsole(compareInfos, SectionTitleRight + " - " + LocalizedStrings.SoobMatrixComparer_Right, 0, false);
            }
            /// <summary>
            /// Gets the compare infos.
            /// </summary>
            /// <value>
            /// The compare infos.
            /// </value>
            public CompareInfo[] CompareInfos { get { return compareInfos; } }
            /// <summary>
            /// Gets the type of the section.
            /// </summary>
            /// <value>
            /// The type of the section.
            /// </value>
            public SectionTypes SectionType { get { return _sectionType; } }
            /// <summary>
            /// Gets the section title left.
            /// </summary>
            /// <value>
            /// The section title left.
            /// </value>
            public string SectionTitleLeft { get { return sectionTitleLeft; } }
            /// <summary>
            /// Gets the section title right.
            /// </summary>
            /// <value>
            /// The section title right.
            /// </value>
            public string SectionTitleRight { get { return sectionTitleRight; } }
            /// <summary>
            /// the section types
            /// </summary>
            public enum SectionTypes
            {
                /// <summary>
                /// The none
                /// </summary>
                None,
                /// <summary>
                /// The soob categories
                /// </summary>
                SoobCategories,
                /// <summary>
                /// The matrix linked operations
                /// </summary>
                MatrixLinkedOperations,
                /// <summary>
                /// The matrix associated hazards
                /// </summary>
                MatrixAssociatedHazards,
                /// <summary>
                /// The matrix associated threats and consequences
                /// </summary>
                MatrixAssociatedThreatsAndConsequences,
                /// <summary>
                /// The operation definitions
                /// </summary>
                OperationDefinitions,
                /// <summary>
                /// The soobvalues
                /// </summary>
                Soobvalues
            };
        }

        /// <summary>
        /// Two-level lookup from a soob value's X entity to a table from its Y entity to the value.
        /// FindValue reads it in that order, so in this comparer's lookups X is the operation
        /// column and Y the row entity.
        /// </summary>
        private class SoobValueIndex
        {
            private SoobMatrix current_BowTieCaseFile;
            private Hashtable hashtb = new Hashtable();

            public SoobValueIndex() { }

            /// <summary>
            /// Gets or sets the matrix whose soob values are indexed.
            /// </summary>
            /// <value>
            /// The indexed matrix.
            /// </value>
            public SoobMatrix Matrix
            {
                get { return current_BowTieCaseFile; }
                set
                {
                    // Setting the matrix rebuilds the index immediately.
                    current_BowTieCaseFile = value;
                    updateHashTbl();
                }
            }
            private void updateHashTbl()
            {
                // A null matrix returns before Clear, so any existing entries are kept.
                if (current_BowTieCaseFile == null) return;
                hashtb.Clear();
                foreach (SoobValue sv in current_BowTieCaseFile.SoobValues)
                {
                    // Values missing either axis are not indexed and so can never be found.
                    if (sv.X == null || sv.Y == null) continue;
                    Hashtable childHash;
                    if (hashtb.ContainsKey(sv.X))
                    {
                        childHash = (Hashtable)hashtb[sv.X];
                    }
                    else
                    {
                        childHash = new Hashtable();
                        hashtb.Add(sv.X, childHash);
                    }
                    // A later value with the same X and Y replaces the earlier one, so the last
                    // such value in SoobValues wins.
                    if (!childHash.ContainsKey(sv.Y))
                    {
                        childHash.Add(sv.Y, sv);
                    }
                    else childHash[sv.Y] = sv;
                }
            }

            /// <summary>
            /// Finds the soob value for the given column and row.
            /// </summary>
            /// <param name="axis"></param>
            /// <param name="ord"></param>
            /// <returns></returns>
            public SoobValue FindValue(Entity axis, Entity ord)
            {
                SoobValue ret = null;
                // Null keys and absent pairs both return null, which CompareSoobValues treats as a
                // missing value on that side.
                if (axis == null || ord == null) return ret;
                if (hashtb.ContainsKey(axis))
                {
                    Hashtable childHash = (Hashtable)hashtb[axis];
                    if (childHash.ContainsKey(ord))
                    {
                        ret = (SoobValue)childHash[ord];
                    }
                }
                return ret;
            }
        }
    }
}
