/*
 * Keeps a single shared list of suggested extra information to show on diagram entities, and tells
 * listeners through SuggestionsAvailable when suggestions are pending. Callers add suggestions
 * either directly or as a target type plus link types, property names and user data keys. Each
 * suggestion is kept only if it is valid, not already pending, not already displayed, and matches
 * a possible extra info of the current file. Notification is held back while a CommandManager
 * transaction is open and raised when the transaction ends. UpdateDisplayOptions applies chosen
 * suggestions by appending matching extra infos to the file's display options, and a separate
 * event proposes turning on action display.
 */
using System;
using System.Collections.Generic;


namespace Tordaza.BowTieXP.Data.UI
{
    public class DisplayOptionsAutoAdapter
    {
        private DisplayOptionsAutoAdapter()
        {
            LongFormat = true;
            // The constructor runs once, from the static field initializer, so these handlers are
            // subscribed once for the life of the process. The flag they maintain lets
            // AddSuggestions defer notification until the whole transaction has finished.
            CommandManager.Inst.TransactionBegun += delegate(object sender2, EventArgs e2)
                { transactionOpen = true; };
            CommandManager.Inst.TransactionEnded += delegate(object sender2, EventArgs e2)
            {
                transactionOpen = false;
                // Suggestions added during the transaction did not raise the event, so it is
                // raised here if any are pending. RaiseSuggestionsAvailable checks the count again
                // and also checks Enabled and subscribers.
                if (GetSuggestionsForUpdatingDisplay().Length != 0)
                    RaiseSuggestionsAvailable();
            };


        }


        /// <summary>
        /// The instance is created eagerly and reached through Inst, and the constructor is
        /// private, so all callers share this one suggestion list and transaction flag.
        /// </summary>
        private static DisplayOptionsAutoAdapter me = new DisplayOptionsAutoAdapter();
        private bool enabled = true;
        private bool transactionOpen = false;
        public BowTieCaseFile CurrentFile { get; set; }
        /// <summary>
        /// Setting this to false empties the pending list. Setting it back to true does not restore
        /// the suggestions, and setting the same value again does nothing.
        /// </summary>
        public bool Enabled
        {
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    if (!enabled)
                        ClearSuggestions();
                }
            }
            get { return enabled; }
        }

        public static DisplayOptionsAutoAdapter Inst
        {
            get { return me; }
        }

        /// <summary>
        /// Only the constructor sets this in the code here, so every extra info added by the update
        /// methods gets the Long format.
        /// </summary>
        private bool LongFormat { get; set; }

        public event EventHandler SuggestionsAvailable;

        /// <summary>
        /// Fires only when the adapter is enabled, someone is subscribed and at least one
        /// suggestion is pending. An empty list raises nothing even when it is called directly.
        /// </summary>
        internal void RaiseSuggestionsAvailable()
        {
            if (Enabled && SuggestionsAvailable != null)
            {
                if (GetSuggestionsForUpdatingDisplay().Length != 0)
                    SuggestionsAvailable(this, new EventArgs());
            }
        }
        /// <summary>
        /// Pending suggestions build up here until ClearSuggestions runs or Enabled is set to
        /// false. Applying them through UpdateDisplayOptions does not remove them.
        /// </summary>
        List<SuggestionForUpdatingDisplayOptions> suggestions = new List<SuggestionForUpdatingDisplayOptions>();
        public SuggestionForUpdatingDisplayOptions[] GetSuggestionsForUpdatingDisplay()
        {

            // Returns an array built from the list, so callers cannot add to or remove from the
            // pending list through it.
            return suggestions.ToArray();
        }

        /// <summary>
        /// Nothing is built unless targetType derives from GraphableEntity and linkTypes has at
        /// least one entry. When linkTypes is empty, the property names and user data keys are
        /// dropped as well.
        /// </summary>
        public void AddSuggestions(Type targetType, List<Type> linkTypes, List<string> propertyNames, List<string> userdataKeys)
        {
            List<SuggestionForUpdatingDisplayOptions> newSuggestions = new List<SuggestionForUpdatingDisplayOptions>();
            if (targetType.IsSubclassOf(typeof(GraphableEntity)))
            {
                if (linkTypes.Count > 0)
                {
                    foreach (var linkType in linkTypes)
                    {
                        SuggestionForUpdatingDisplayOptions info = new SuggestionForUpdatingDisplayOptions();
                        info.TargetEntityType = targetType;
                        // The name is the linked child collection whose item type is exactly
                        // linkType, or an empty string when there is none.
                        info.PropertyName = GetPropertyNameForLinkType( targetType, linkType);
                        info.LinkOrPropertyEntityType = linkType;
                        info.Kind = StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection;
                        newSuggestions.Add(info);

                    }

                    foreach (string propertyName in propertyNames)
                    {
                        SuggestionForUpdatingDisplayOptions info = new SuggestionForUpdatingDisplayOptions();
                        info.TargetEntityType = targetType;
                        info.PropertyName = propertyName;
                        Type prType = GetTypeFromPropertyName( targetType, propertyName);
                        // Properties whose type derives from Entity become lookups that carry that
                        // type. Any other property is a Simple kind and gets no link type here.
                        if (prType.IsSubclassOf(typeof(Entity)))
                        {
                            info.LinkOrPropertyEntityType = prType;
                            info.Kind = StylingPropertyInfo.PropertyKindEnum.PropertyLookUp;
                        }
                        else
                        {
                            info.Kind = StylingPropertyInfo.PropertyKindEnum.Simple;
                        }
                        newSuggestions.Add(info);


                    }

                    foreach (string key in userdataKeys)
                    {
                        SuggestionForUpdatingDisplayOptions info = new SuggestionForUpdatingDisplayOptions();
                        info.TargetEntityType = targetType;
                        info.PropertyName = key;
                        info.Kind = StylingPropertyInfo.PropertyKindEnum.UserDataKey;
                        newSuggestions.Add(info);

                    }




                    // The built list then passes through the same filtering and notification as
                    // directly added suggestions.
                    AddSuggestions(newSuggestions);
                }
            }

        }


        /// <summary>
        /// Scans the editable property infos of the type and returns the PropertyType of the first
        /// one with the same name, or null when none matches.
        /// </summary>
        private Type GetTypeFromPropertyName(Type targetType, string propertyName)
        {
            foreach (EntityPropertyInfo info in Entity.GetEditableEntityPropertyInfosForType(targetType))
            {
                if (info.PropertyName == propertyName)
                    return info.PropertyType;
            }
            return null;
        }

        /// <summary>
        /// The match is exact Type equality, so a collection of a base or derived item type is not
        /// found.
        /// </summary>
        private string GetPropertyNameForLinkType(Type targetType, Type linkType)
        {
            foreach (EntityChildCollectionInfo info in Entity.GetLinkedChildCollectionInfosForType(targetType))
            {
                if (info.CollectionItemType == linkType)
                    return info.PropertyInfo.Name;
            }
            return "";
        }

        /// <summary>
        /// Wraps one suggestion in a list so it goes through the same filter and notification path.
        /// </summary>
        public void AddSuggestion(SuggestionForUpdatingDisplayOptions info)
        {
            List<SuggestionForUpdatingDisplayOptions> newSuggestions = new List<SuggestionForUpdatingDisplayOptions>();
            newSuggestions.Add(info);
            AddSuggestions(newSuggestions);


        }



        /// <summary>
        /// When disabled, incoming suggestions are discarded rather than queued.
        /// </summary>
        public void AddSuggestions(List<SuggestionForUpdatingDisplayOptions> suggestions)
        {
            if (!Enabled)
                return;
            foreach (var suggestion in suggestions)
            {
                // Each accepted suggestion goes into the field before the next is checked. A later
                // equivalent entry in the same batch is therefore rejected as a duplicate.
                if (IsSuggestionApplicable(suggestion))
                    this.suggestions.Add(suggestion);
            }
            // Raises whenever anything is pending, even if this batch added nothing. Inside a
            // transaction the raise waits for the TransactionEnded handler.
            if (!transactionOpen && this.suggestions.Count > 0)
                RaiseSuggestionsAvailable();

        }

        /// <summary>
        /// The checks run in order: validity, duplicates, already displayed, hidden activities,
        /// missing file, and finally a match against the possible extra infos.
        /// </summary>
        private bool IsSuggestionApplicable(SuggestionForUpdatingDisplayOptions info)
        {
            if (!info.IsValid)
                return false;

            foreach (var suggestion in suggestions)
            {
                if (suggestion.IsEquivalent(info))
                    return false;
            }


            //try removing ones to be displayed already:
            if (info.Kind == StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection)
            {
                // Linked collections count as displayed only if the same kind, item type and name
                // are already among the entity type's extra infos.
                if (InDisplayedLinkChildCollection(info.TargetEntityType, info.LinkOrPropertyEntityType, info.PropertyName))
                    return false;
            }
            else if (info.Kind == StylingPropertyInfo.PropertyKindEnum.PropertyLookUp)
            {
                // Lookups count as displayed if the name is used by the color property or by any
                // extra info of that entity type.
                if (InDisplayedColorOrExtraInfo(info.TargetEntityType, info.PropertyName))
                    return false;
            }


            // Activity suggestions are dropped while the file shows no activities state.
            if (info.TargetEntityType == typeof(Activity))
                if (CurrentFile != null)
                    if (CurrentFile.DisplayOptions.ShowActivitiesState == DiagramDisplayOptions.ShowActivitiesStateEnum.None)
                        return false;

            if (CurrentFile == null)
                return false;

            //actually look at the possible extraInfos:
            var possibleExtraInfos = CurrentFile.DisplayOptions.GetAllPossibleExtraInfoPropertiesForType(info.TargetEntityType);

            // The suggestion is accepted if any possible extra info's item type equals its link or
            // property type. Property names are not compared at this step.
            foreach (var possibleExtraInfo in possibleExtraInfos)
            {

                if (possibleExtraInfo.PropertyItemType == info.LinkOrPropertyEntityType)
                    return true;

            }


            return false;



        }

        /// <summary>
        /// Clearing raises no event, so listeners are not told that the list became empty.
        /// </summary>
        public void ClearSuggestions()
        {
            suggestions.Clear();
        }

        /// <summary>
        /// Invalid entries are skipped. Lookup, Simple and UserDataKey kinds are all applied by
        /// name through the same method, while linked collections also match on item type.
        /// </summary>
        public void UpdateDisplayOptions(IList<SuggestionForUpdatingDisplayOptions> suggestions)
        {
            foreach (var suggestion in suggestions)
            {
                SuggestionForUpdatingDisplayOptions info = suggestion;
                if (info.IsValid)
                {
                    switch (info.Kind)
                    {
                        case StylingPropertyInfo.PropertyKindEnum.PropertyLookUp:
                            UpdateSuggestionSimpleProperty(info.TargetEntityType, info.PropertyName);
                            break;
                        case StylingPropertyInfo.PropertyKindEnum.Simple:
                            UpdateSuggestionSimpleProperty(info.TargetEntityType, info.PropertyName);
                            break;
                        case StylingPropertyInfo.PropertyKindEnum.UserDataKey:
                            UpdateSuggestionSimpleProperty(info.TargetEntityType, info.PropertyName);
                            break;
                        case StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection:
                            UpdateSuggestionLinkType(info.TargetEntityType, info.LinkOrPropertyEntityType, info.PropertyName);
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Leaves the options unchanged when there is no file, no type, the type is unlicensed, or
        /// the name is already shown as color or extra info.
        /// </summary>
        private void UpdateSuggestionSimpleProperty(Type entityType, string propertyName)
        {
            if (CurrentFile == null)
                return;

            if (entityType == null)
                return;

            if (!CurrentFile.IsLicensedType(entityType))
                return;

            if (InDisplayedColorOrExtraInfo(entityType, propertyName))
                return;



            List<StylingPropertyInfo> extraInfos = CurrentFile.DisplayOptions.GetAllPossibleExtraInfoPropertiesForType(entityType);

            foreach (var extraInfoInfo in extraInfos)
            {
                StylingPropertyInfo info = extraInfoInfo;
                // Collections are skipped so that a collection sharing the property's name is not
                // added by mistake.
                if (info.PropertyKind == StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection)
                    continue;
                if (info.PropertyName == propertyName)
                {
                    StylingPropertyInfo toAdd = (StylingPropertyInfo)info.Clone();
                    if (LongFormat)
                        toAdd.Format = StylingPropertyInfo.FormatEnum.Long;
                    else
                    {
                        toAdd.Format = StylingPropertyInfo.FormatEnum.Short;
                    }
                   
                    List<StylingPropertyInfo> newExtraInfos = new List<StylingPropertyInfo>();
                    // The new list is the current extra infos plus the one added entry, and it
                    // replaces the stored list. The break means at most one entry is added per
                    // call.
                    var oldExtraInfoList = CurrentFile.DisplayOptions.GetExtraInformationToDisplay(entityType, true);

                    newExtraInfos.AddRange(oldExtraInfoList);
                    newExtraInfos.Add(toAdd);
                    CurrentFile.DisplayOptions.SetExtraInformationToDisplay(entityType, newExtraInfos);
                    break;
                }
            }


        }

        /// <summary>
        /// Reports true when no file is loaded, so the callers treat everything as already
        /// displayed and add nothing.
        /// </summary>
        private bool InDisplayedColorOrExtraInfo(Type entityType, string propertyName)
        {
            if (CurrentFile == null)
                return true;

            var color = CurrentFile.DisplayOptions.GetColorToDisplay(entityType);
            // Only a color that is set is compared by name. An unset color never counts as
            // displaying the property.
            if (color != StylingPropertyInfo.Empty)
                if (color.PropertyName == propertyName)
                {
                    return true;
                }

            var extraInfoList = CurrentFile.DisplayOptions.GetExtraInformationToDisplay(entityType, true);
            foreach (var extraInfo in extraInfoList)
            {
                if (propertyName == extraInfo.PropertyName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The third argument is compared with PropertyName. Only the top-level entries of the
        /// entity type's extra info list are checked.
        /// </summary>
        private bool InDisplayedLinkChildCollection(Type level, Type childType, string linkType)
        {
            if (CurrentFile == null)
                return true;

            var extraInfoList = CurrentFile.DisplayOptions.GetExtraInformationToDisplay(level, true);
            foreach (var extraInfo in extraInfoList)
            {
                //non-recursive way
                if (extraInfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection)
                    if ((extraInfo.PropertyItemType == childType) && (extraInfo.PropertyName == linkType))
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Both the target and the linked type must be licensed, and the target must be a
        /// GraphableEntity. If the same collection is already displayed, nothing happens.
        /// </summary>
        private void UpdateSuggestionLinkType(Type targetType, Type linkType, string collectionType)
        {
            if (CurrentFile == null)
                return;

            if (targetType == null)
                return;

            if (!targetType.IsSubclassOf(typeof(GraphableEntity)))
                return;

            if (!CurrentFile.IsLicensedType(targetType))
                return;

            if (!CurrentFile.IsLicensedType(linkType))
                return;

            if (InDisplayedLinkChildCollection(targetType, linkType, collectionType))
                return;

            foreach (var possibleExtraInfo in CurrentFile.DisplayOptions.GetAllPossibleExtraInfoPropertiesForType(targetType))
            {
                //non-recursive way
                if (possibleExtraInfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection)
                    if ((possibleExtraInfo.PropertyItemType == linkType) && (possibleExtraInfo.PropertyName == collectionType))
                    {
                        // The added entry is the Clone result with its Format set from LongFormat.
                        // It is appended after the existing extra infos in the same way as simple
                        // properties.
                        StylingPropertyInfo toAdd = (StylingPropertyInfo)possibleExtraInfo.Clone();
                        if (LongFormat)
                            toAdd.Format = StylingPropertyInfo.FormatEnum.Long;
                        else
                            toAdd.Format = StylingPropertyInfo.FormatEnum.Short;

                        List<StylingPropertyInfo> newExtraInfos = new List<StylingPropertyInfo>();
                        var oldExtraInfoList = CurrentFile.DisplayOptions.GetExtraInformationToDisplay(targetType, true);
                        newExtraInfos.AddRange(oldExtraInfoList);
                        newExtraInfos.Add(toAdd);
                        CurrentFile.DisplayOptions.SetExtraInformationToDisplay(targetType, newExtraInfos);
                        break;
                    }
            }

        }



        public event EventHandler SuggestShowActions;

        /// <summary>
        /// Raises SuggestShowActions with empty arguments if anyone is subscribed. Enabled is
        /// checked by the caller, not here.
        /// </summary>
        private void FireShowActionsEvent()
        {
            if (SuggestShowActions != null)
            {
                SuggestShowActions(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// CurrentFile must be set before calling. The event fires only when actions are currently
        /// hidden and the adapter is enabled.
        /// </summary>
        public void TriggerShowActionsSuggestion()
        {
            if (Enabled)
            {
                if (CurrentFile.DisplayOptions.ShowActionState == DiagramDisplayOptions.ShowActionStateEnum.None)
                    FireShowActionsEvent();
            }


        }

        /// <summary>
        /// Turns on showing all actions, whether or not the adapter is enabled.
        /// </summary>
        public void SetShowActionsDisplayOption()
        {
            CurrentFile.DisplayOptions.ShowActionState = DiagramDisplayOptions.ShowActionStateEnum.All;
        }


    }
}
