using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Brings entities and shared settings (risk matrices, tree-view tool tips and filter profiles, type and
    /// property descriptions, display options profiles) from another case file into the open one. Every change
    /// is recorded with an undo command, so that the caller's transaction undoes the whole import.
    /// </summary>
    public sealed class BowTieCaseFileImporter
    {
        public enum ImportStatus
        {
            Imported,
            Skipped,
            Failed,
        }

        /// <summary>
        /// The outcome for one entity: Requested is false for an entity the user did not pick himself.
        /// Errors holds the values, links and lookups that could not be placed (null when there are none).
        /// </summary>
        public sealed class ImportedEntityTag
        {
            public ImportedEntityTag(Entity source, bool requested, ImportStatus status, string[] errors)
            {
                Source = source;
                Requested = requested;
                Status = status;
                Errors = errors;
            }

            public Entity Source { get; private set; }

            public bool Requested { get; private set; }

            public ImportStatus Status { get; private set; }

            public string[] Errors { get; private set; }
        }

        public delegate void ProgressDelegate(string message);

        private static readonly BowTieCaseFileImporter inst = new BowTieCaseFileImporter();

        private BowTieCaseFileImporter()
        {
        }

        public static BowTieCaseFileImporter Inst
        {
            get { return inst; }
        }

        /// <summary>
        /// Copies each entity (with its owned children, values and user data) into the target: under the
        /// entity's parent when the target holds it (same Guid), else in the target's top-level list of its
        /// type. An entity the target already holds (same Guid) is skipped. Linked entities are found in the
        /// target by Guid or text; with addMissingLinkedEntities a missing one is created there.
        /// </summary>
        public ImportedEntityTag[] Import(BowTieCaseFile source, BowTieCaseFile target, ArrayList entities, ProgressDelegate progress, bool addMissingLinkedEntities)
        {
            List<ImportedEntityTag> results = new List<ImportedEntityTag>();
            foreach (Entity entity in entities)
            {
                if (progress != null) progress(entity.GetTypeDescription() + " " + entity.Text);

                if (BowTieCaseFile.GetEntityFromGuid(target, entity.Guid) != null)
                {
                    results.Add(new ImportedEntityTag(entity, true, ImportStatus.Skipped, null));
                    continue;
                }

                // An entity given together with one of its ancestors comes along with that ancestor's children.
                if (entity.GetParentsUntilTrue(parent => false, false).Any(entities.Contains))
                {
                    results.Add(new ImportedEntityTag(entity, true, ImportStatus.Imported, null));
                    continue;
                }

                IBowTieList list = GetTargetList(target, entity);
                if (list == null)
                {
                    string error = string.Format("{0} '{1}' has no place in this case file", entity.GetTypeDescription(), entity.Text);
                    results.Add(new ImportedEntityTag(entity, true, ImportStatus.Failed, new string[] { error }));
                    continue;
                }

                List<string> errors = new List<string>();
                OrderedDictionary<ClipEntity, IBowTieList> clips = new OrderedDictionary<ClipEntity, IBowTieList>();
                clips.Add(new ClipEntity(entity, true), list);
                OrderedDictionary<Entity, IBowTieList> created = ClipEntity.InstantiateMultiple(
                    clips, true, true, addMissingLinkedEntities, true, true, false, errors, null);
                foreach (Entity newEntity in created.OrderedKeys)
                {
                    // The copy keeps the source's Guid, so importing the same entity again skips it.
                    newEntity.SetGuid(entity.Guid);
                    list.Add(newEntity);
                    CommandManager.Inst.AddCommand(new InsertEntityCommand(list, list.IndexOf(newEntity), newEntity));
                }
                results.Add(new ImportedEntityTag(entity, true, ImportStatus.Imported, errors.Count > 0 ? errors.ToArray() : null));
            }
            return results.ToArray();
        }

        private static IBowTieList GetTargetList(BowTieCaseFile target, Entity entity)
        {
            Type type = entity.GetType();
            if (entity.Parent != null)
            {
                Entity targetParent = BowTieCaseFile.GetEntityFromGuid(target, entity.Parent.Guid);
                if (targetParent != null)
                {
                    EntityChildCollectionInfo info = targetParent.GetNonLinkedChildCollectionInfos()
                        .FirstOrDefault(i => i.CollectionItemType.IsAssignableFrom(type));
                    if (info != null) return info.Collection;
                }
            }
            return target.GetTopLevelCollectionForType(type);
        }

        /// <summary>
        /// Gives the target's risk matrices the source's data; false when they were the same already.
        /// </summary>
        public bool ImportRiskMatrices(BowTieCaseFile source, BowTieCaseFile target)
        {
            RiskMatrixData[] from = GetRiskMatrices(source);
            RiskMatrixData[] to = GetRiskMatrices(target);
            bool changed = false;
            for (int i = 0; i < to.Length; i++)
            {
                if (from[i] == null || to[i] == null || ReferenceEquals(from[i], to[i])) continue;
                RiskMatrixData original = to[i].Clone();
                to[i].RestoreData(from[i].Clone());
                CommandManager.Inst.AddCommand(new EditMatrixCommand(to[i], original, to[i].Clone()));
                to[i].OnMatrixChanged();
                changed = true;
            }
            return changed;
        }

        private static RiskMatrixData[] GetRiskMatrices(BowTieCaseFile file)
        {
            return new RiskMatrixData[] {
                file.RiskMatrix1, file.RiskMatrix2, file.RiskMatrix3, file.RiskMatrix4,
                file.RiskMatrix5, file.RiskMatrix6, file.RiskMatrix7, file.RiskMatrix8 };
        }

        /// <summary>
        /// Adds the source's tool tips, replacing the target's tool tip for the same type and property;
        /// false when the source has none.
        /// </summary>
        public bool ImportTreeViewToolTips(BowTieCaseFile source, BowTieCaseFile target)
        {
            if (source.TreeViewToolTipItems.Count == 0) return false;
            List<TreeViewToolTipItem> items = target.TreeViewToolTipItems
                .Where(t => !source.TreeViewToolTipItems.Any(s => s.EntityType == t.EntityType && s.PropertyName == t.PropertyName))
                .ToList();
            foreach (TreeViewToolTipItem item in source.TreeViewToolTipItems)
                items.Add((TreeViewToolTipItem)item.Clone());
            CommandManager.Inst.AddCommand(new EditTreeViewToolTipItemsCommand(target, target.TreeViewToolTipItems.ToArray(), items.ToArray()));
            target.TreeViewToolTipItems.Clear();
            target.TreeViewToolTipItems.AddRange(items);
            return true;
        }

        /// <summary>
        /// Adds copies of the source's filter profiles whose names the target does not have yet; false when
        /// there were none.
        /// </summary>
        public bool ImportTreeViewFilterProfiles(BowTieCaseFile source, BowTieCaseFile target)
        {
            List<TreeViewFilterProfile> profiles = target.TreeViewFilterProfiles.ToList();
            bool changed = false;
            foreach (TreeViewFilterProfile profile in source.TreeViewFilterProfiles)
            {
                if (profiles.Any(p => p.Name == profile.Name)) continue;
                profiles.Add((TreeViewFilterProfile)profile.Clone());
                changed = true;
            }
            if (!changed) return false;
            CommandManager.Inst.AddCommand(new EditTreeViewFilterProfilesCommand(target, target.TreeViewFilterProfiles.ToArray(), profiles.ToArray()));
            target.TreeViewFilterProfiles.Clear();
            target.TreeViewFilterProfiles.AddRange(profiles);
            return true;
        }

        /// <summary>
        /// Gives the target's types and properties the source's customized descriptions; false when the
        /// source has none that differ.
        /// </summary>
        public bool ImportTypeAndPropertyDescriptions(BowTieCaseFile source, BowTieCaseFile target)
        {
            EditMultipleDescriptionsCommand command = new EditMultipleDescriptionsCommand(target);
            bool changed = false;
            foreach (TypeDescription from in source.TypeDescriptions)
            {
                TypeDescription to = target.TypeDescriptions.FirstOrDefault(t => t.Type == from.Type);
                if (to == null) continue;
                if (from.HasBeenCustomized)
                {
                    if (to.ActiveDescription != from.ActiveDescription)
                    {
                        command.AddCommand(new EditTypeDescriptionCommand(to, to.ActiveDescription, from.ActiveDescription));
                        to.ActiveDescription = from.ActiveDescription;
                        changed = true;
                    }
                    if (to.ActivePluralDescription != from.ActivePluralDescription)
                    {
                        command.AddCommand(new EditPluralTypeDescriptionCommand(to, to.ActivePluralDescription, from.ActivePluralDescription));
                        to.ActivePluralDescription = from.ActivePluralDescription;
                        changed = true;
                    }
                    if (to.ActiveAbbreviatedDescription != from.ActiveAbbreviatedDescription)
                    {
                        command.AddCommand(new EditAbbreviatedTypeDescriptionCommand(to, to.ActiveAbbreviatedDescription, from.ActiveAbbreviatedDescription));
                        to.ActiveAbbreviatedDescription = from.ActiveAbbreviatedDescription;
                        changed = true;
                    }
                }
                foreach (PropertyDescription fromProperty in from.PropertyDescriptions)
                {
                    if (!fromProperty.HasBeenCustomized) continue;
                    PropertyDescription toProperty = to.GetPropertyDescriptionObject(fromProperty.PropertyName);
                    if (toProperty == null || toProperty.UntranslatedActiveDescription == fromProperty.UntranslatedActiveDescription) continue;
                    command.AddCommand(new EditPropertyDescriptionCommand(toProperty, toProperty.UntranslatedActiveDescription, fromProperty.UntranslatedActiveDescription));
                    toProperty.UntranslatedActiveDescription = fromProperty.UntranslatedActiveDescription;
                    changed = true;
                }
            }
            if (changed) CommandManager.Inst.AddCommand(command);
            return changed;
        }

        /// <summary>
        /// Adds copies of the source's display options profiles whose names the target does not have yet;
        /// false when there were none.
        /// </summary>
        public bool ImportDiagramDisplayOptionsProfiles(BowTieCaseFile source, BowTieCaseFile target)
        {
            bool changed = false;
            foreach (DiagramDisplayOptionsProfile profile in source.DisplayOptionsProfiles)
            {
                if (target.DisplayOptionsProfiles.Any(p => p.Name == profile.Name)) continue;
                DiagramDisplayOptionsProfile copy = (DiagramDisplayOptionsProfile)profile.Clone();
                target.DisplayOptionsProfiles.Add(copy);
                CommandManager.Inst.AddCommand(new AddDisplayOptionsProfileCommand(target, copy, target.DisplayOptionsProfiles.Count - 1));
                changed = true;
            }
            return changed;
        }
    }
}
